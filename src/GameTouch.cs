using UnityEngine;

/// <summary>
/// 画面のタッチ。指（Input のタッチ 0）の段階（押した・離した・押している）と、
/// 指の下のオブジェクト（UICamera.hoveredObject）を各画面が問い合わせる。
/// </summary>
public class GameTouch : MonoBehaviour
{
	/// <summary>
	/// 問い合わせに使うボタン（値は TouchInfo.PHASE と同じ）
	/// </summary>
	public enum BUTTON
	{
		LEFT = (int)TouchInfo.PHASE.BEGAN,
		RIGHT = (int)TouchInfo.PHASE.ENDED,
	}

	/// <summary>
	/// タッチの種類
	/// </summary>
	public enum TYPE
	{
		/// <summary>どこかに触れて離した</summary>
		MENU_TOUCH,
	}

	/// <summary>
	/// TouchStart からこの秒数を過ぎると、はじきではなく押しっぱなしの操作になる
	/// </summary>
	public const float FLICK_TIME = 0.3f;

	/// <summary>
	/// はじきと見なす指の移動量（画面座標）
	/// </summary>
	private const float FLICK_DISTANCE = 20f;

	private static bool s_flickMode;
	private static float s_flickTime;
	private static Vector2 s_flickFrom;

	private static GameObject s_target
	{
		get { return Input.touchCount > 0 ? UICamera.hoveredObject : null; }
	}

	private static Vector3 s_inputPosition
	{
		get { return Input.mousePosition; }
	}

	/// <summary>
	/// 今のフレームのタッチの段階が phase（TouchInfo.PHASE の値）か
	/// </summary>
	private static bool IsPhase(int phase)
	{
		if (Input.touchCount == 0)
		{
			return false;
		}
		TouchPhase now = Input.GetTouch(0).phase;
		if (phase == (int)TouchInfo.PHASE.MOVED)
		{
			return true;
		}
		if (phase == (int)TouchInfo.PHASE.BEGAN)
		{
			return now == TouchPhase.Began;
		}
		return now == TouchPhase.Ended || now == TouchPhase.Canceled;
	}

	private static bool IsTouching(GameObject obj)
	{
		if (obj == null || s_target == null)
		{
			return false;
		}
		return s_target == obj || s_target.transform.IsChildOf(obj.transform) || obj.transform.IsChildOf(s_target.transform);
	}

	#region 問い合わせ

	/// <summary>
	/// タッチの段階（TouchInfo.PHASE の値）
	/// </summary>
	public static bool GetTouch(int phase)
	{
		return IsPhase(phase);
	}

	public static bool GetTouch(BUTTON button)
	{
		return IsPhase((int)button);
	}

	/// <summary>
	/// 触れて離した
	/// </summary>
	public static bool GetTouch(TYPE type)
	{
		return IsPhase((int)TouchInfo.PHASE.ENDED);
	}

	/// <summary>
	/// 触れて離した（対象の種類は問わない）
	/// </summary>
	public static bool GetTouch(COLLIDER_GROUP group)
	{
		return IsPhase((int)TouchInfo.PHASE.ENDED);
	}

	/// <summary>
	/// タッチの段階が mode（0 押した、1 離した、2 触れている）なら、タッチ位置を pos に入れて true
	/// </summary>
	public static bool GetTouchPos(ref Vector3 pos, int mode)
	{
		if (!IsPhase(mode))
		{
			return false;
		}
		pos = s_inputPosition;
		return true;
	}

	/// <summary>
	/// 離したタッチの、触れたオブジェクトのワールド座標。何にも触れていなければ false。
	/// </summary>
	public static bool GetTouchworldPos(ref Vector3 pos, COLLIDER_GROUP group)
	{
		if (!IsPhase((int)TouchInfo.PHASE.ENDED) || s_target == null)
		{
			return false;
		}
		pos = s_target.transform.position;
		return true;
	}

	/// <summary>
	/// 画面上のタッチ位置を、触れたオブジェクトのワールド座標に置き換える（触れていなければそのまま）
	/// </summary>
	public static void ChangeTouchworldPos(ref Vector3 pos)
	{
		if (s_target != null)
		{
			pos = s_target.transform.position;
		}
	}

	/// <summary>
	/// 触れたオブジェクトのタグが tag か
	/// </summary>
	public static bool GetTouchTagSort(Camera camera, string tag, COLLIDER_GROUP group)
	{
		return IsPhase((int)TouchInfo.PHASE.MOVED) && s_target != null && s_target.CompareTag(tag);
	}

	/// <summary>
	/// obj（またはその子）が押された
	/// </summary>
	public static bool ObjectTouch(GameObject obj, COLLIDER_GROUP group)
	{
		return IsPhase((int)TouchInfo.PHASE.BEGAN) && IsTouching(obj);
	}

	/// <summary>
	/// obj（またはその子）のタッチの段階が phase
	/// </summary>
	public static bool ObjectTouch(GameObject obj, int phase)
	{
		return IsPhase(phase) && IsTouching(obj);
	}

	/// <summary>
	/// カメラを指定した ObjectTouch
	/// </summary>
	public static bool ObjectTouchCameraSet(Camera camera, GameObject obj, int phase)
	{
		return ObjectTouch(obj, phase);
	}

	/// <summary>
	/// タッチ位置（画面座標）
	/// </summary>
	public static Vector3 InputPosition
	{
		get { return s_inputPosition; }
	}

	#endregion

	#region はじき

	/// <summary>
	/// はじきの判定を始める
	/// </summary>
	public static void TouchStart()
	{
		s_flickMode = true;
		s_flickTime = Time.time;
		s_flickFrom = Input.mousePosition;
	}

	/// <summary>
	/// はじきの判定をやめる
	/// </summary>
	public static void TouchEnd()
	{
		s_flickMode = false;
	}

	/// <summary>
	/// はじきの判定中か（FLICK_TIME を過ぎるか離すと false）
	/// </summary>
	public static bool FlickMode
	{
		get { return s_flickMode && Time.time - s_flickTime <= FLICK_TIME && Input.touchCount > 0; }
	}

	/// <summary>
	/// FLICK_TIME のうちに指を動かして離したら、触れたオブジェクトのワールド座標から
	/// 動いた向き（画面の x を x、y を z）へ進めた点を pos に入れて true
	/// </summary>
	public static bool Flick(ref Vector3 pos)
	{
		if (!FlickMode || !IsPhase((int)TouchInfo.PHASE.ENDED))
		{
			return false;
		}
		Vector2 moved = (Vector2)Input.mousePosition - s_flickFrom;
		if (moved.magnitude < FLICK_DISTANCE)
		{
			return false;
		}
		s_flickMode = false;
		pos = (s_target != null ? s_target.transform.position : Vector3.zero) + new Vector3(moved.x, 0f, moved.y);
		return true;
	}

	#endregion
}
