using UnityEngine;

/// <summary>
/// 画面のタッチ。1フレームごとにタッチの段階（押した・離した・押している）を持ち、
/// 各画面がそれを問い合わせる。この実行環境では画面に触れないので、プレイヤーから
/// "send GameTouch Tap [オブジェクトのパス]" でタップを送る。タップは次のフレームで押され、
/// その次のフレームで離される。パスを付けるとそのオブジェクトに触れたことになる。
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

	private const int PHASE_NONE = -1;

	private static GameTouch s_instance;

	private static int s_phase = PHASE_NONE;
	private static GameObject s_target;
	private static Vector3 s_inputPosition;
	private static bool s_flickMode;
	private static float s_flickTime;

	private bool m_tapRequested;
	private GameObject m_tapTarget;

	/// <summary>
	/// タッチを受け取るオブジェクト "GameTouch"（最初の問い合わせで作られ、シーンをまたいで残る）
	/// </summary>
	private static GameTouch Instance
	{
		get
		{
			if (s_instance == null)
			{
				var obj = new GameObject("GameTouch");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<GameTouch>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// プレイヤーからのタップ。path は触れたオブジェクト（空なら何も無いところ）。
	/// </summary>
	public void Tap(string path)
	{
		m_tapRequested = true;
		m_tapTarget = string.IsNullOrEmpty(path) ? null : GameObject.Find(path);
	}

	public void Tap()
	{
		Tap(null);
	}

	void Update()
	{
		if (m_tapRequested)
		{
			m_tapRequested = false;
			s_target = m_tapTarget;
			s_inputPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			s_phase = (int)TouchInfo.PHASE.BEGAN;
		}
		else if (s_phase == (int)TouchInfo.PHASE.BEGAN)
		{
			s_phase = (int)TouchInfo.PHASE.ENDED;
			s_flickMode = false;
		}
		else if (s_phase == (int)TouchInfo.PHASE.ENDED)
		{
			s_phase = PHASE_NONE;
			s_target = null;
		}

		if (s_flickMode)
		{
			s_flickTime += Time.deltaTime;
			if (s_flickTime > FLICK_TIME)
			{
				s_flickMode = false;
			}
		}
	}

	/// <summary>
	/// 今のフレームのタッチの段階が phase（TouchInfo.PHASE の値）か
	/// </summary>
	private static bool IsPhase(int phase)
	{
		var touch = Instance;
		if (phase == (int)TouchInfo.PHASE.MOVED)
		{
			return s_phase != PHASE_NONE;
		}
		return s_phase == phase;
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
		var touch = Instance;
		s_flickMode = true;
		s_flickTime = 0f;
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
		get { return s_flickMode; }
	}

	/// <summary>
	/// はじいたら向きを pos に入れて true。タップには動きが無いので、ここでは はじきにならない。
	/// </summary>
	public static bool Flick(ref Vector3 pos)
	{
		return false;
	}

	#endregion
}
