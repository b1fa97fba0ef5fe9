/*
 * Drives a UI character. It finds its motion and its MainData/Touch child, plays InitialMotion
 * once its camera is known, turns touches on the touch object into press begin and end callbacks,
 * and can swap the weapon model.
 */
using UnityEngine;
using System.Collections;

public class UICharacterMain : MonoBehaviour 
{
	// ========= 型宣言 =========

	// プレイヤーとキャラモデルの状態
	enum State : int {
		NotPressed,			// 押されていない
		PressBegin,			// 押しはじめ
		PressContinue,		// 押してる
		PressEnd,			// 押すのをやめた
	};

	// ========= Public変数 =========
	public UICharacterMotion.MOTION InitialMotion;

	// ========= Private変数 =========
	private UICharacterMotion m_motion = null;
	private Camera m_camera = null;
	private GameObject m_touchObj = null;
	/// <summary>
	/// Receives true when a press begins and false when it ends.
	/// </summary>
	private System.Action<bool> m_onPressFunc;
	private State m_currentState;

	/// <summary>
	/// プロパティ
	/// </summary>
	public System.Action<bool> OnPressFunc{
		set{
			m_onPressFunc = value;
		}
	}
	
	// ========= メソッド =========
	void Awake()
	{
		Debug.Log(name);
		m_motion = GetComponentInChildren<UICharacterMotion>();
		Transform trans = this.transform.FindChild("MainData/Touch");
		if(trans != null)
		{
			m_touchObj = trans.gameObject;
		}
	}
	
	/// <summary>
	/// Under a BelradorUI, the camera lookup and the first motion wait until CommonUIMain reports the
	/// scene as loaded.
	/// </summary>
	IEnumerator Start()
	{
		if (HasUIBaseClass())
		{
			while (!CommonUIMain.IsSceneLoaded)
			{
				yield return null;
			}
		}

		int layer = gameObject.layer;
		// This camera, the one that draws this object's layer, is what Update uses to test touches
		// on the touch object.
		m_camera = GameObjectUtil.GetCameraForLayer(LayerMask.LayerToName(layer));

		if(m_motion != null)
		{
			m_motion.MotionPlay((int)InitialMotion);
		}
	}

	void Update()
	{
		// Acts on the state left by the previous frame, so callbacks lag the touch by one frame.
		// For example, frame 1 sees BEGAN and sets PressBegin, and frame 2 calls back true. If
		// nothing is touched then, the state becomes PressEnd, and frame 3 calls back false and
		// returns to NotPressed.
		switch( m_currentState )
		{
		case State.NotPressed: 
			// 何もしない
			break;
		case State.PressBegin:
			if(m_onPressFunc != null)
			{
				m_onPressFunc(true);
			}
			// PressBegin終了
			break;
		case State.PressContinue:
			// 何もしない
			break;
		case State.PressEnd:
			if(m_onPressFunc != null)
			{
				m_onPressFunc(false);
			}
			// PressEnd終了
			m_currentState = State.NotPressed;
			break;
		}
		// Without a camera or touch object, any active press is ended below.
		if(m_camera != null && m_touchObj != null)
		{
			if (GameTouch.ObjectTouchCameraSet(m_camera, m_touchObj, (int)TouchInfo.PHASE.BEGAN))
			{
				// 押された瞬間を記憶
				m_currentState = State.PressBegin;
				return;
			}
			if (GameTouch.ObjectTouchCameraSet(m_camera, m_touchObj, (int)TouchInfo.PHASE.MOVED))
			{
				// おされている時
				m_currentState = State.PressContinue;
				return;
			}
			if (GameTouch.ObjectTouchCameraSet(m_camera, m_touchObj, (int)TouchInfo.PHASE.ENDED))
			{
				// 離された瞬間
				m_currentState = State.PressEnd;
				return;
			}
		}
		if(m_currentState == State.PressBegin || m_currentState == State.PressContinue)
		{
			// 指が外に出た判定(これもおそらくComponetにとりたい判定)
			m_currentState = State.PressEnd;
		}
	}

	/// <summary>
	/// Indices 0, 1 and 2 here and in the next two methods match MOTION.STANDBY, KNEE and VICTORY.
	/// </summary>
	public void SetMotionStandby()
	{
		if(m_motion != null)
		{
			m_motion.MotionPlay(0);
		}
	}

	public void SetMotionKnee()
	{
		if(m_motion != null)
		{
			m_motion.MotionPlay(1);
		}
	}

	public void SetMotionVictory()
	{
		if(m_motion != null)
		{
			m_motion.MotionPlay(2);
		}
	}

	public void ChangeWeapon(string weaponCode)
	{
		// An unknown code leaves the current weapon in place.
		MstItem item = MstItem.FindByCode(weaponCode);
		if(item == null)
		{
			return;
		}

		GameObject weapon = PersistentAssetLoader.GetWeapon(item.BundleName);

		GameObject main = transform.FindChild("MainData").FindChild("Weapon").gameObject;
		if(main == null)
		{
			return;
		}

		// Only a child named WeaponDefault is removed; the new weapon goes on layer BackGround
		// with a zero local pose under MainData/Weapon.
		Transform defaultWeapon = main.transform.FindChild("WeaponDefault");
		if(defaultWeapon != null)
		{
			DestroyObject(defaultWeapon.gameObject);
		}

		weapon.gameObject.SetLayerRecursively("BackGround");
		weapon.transform.parent = main.transform;

		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = Vector3.zero;
		weapon.transform.localScale = Vector3.one;
	}

	private bool HasUIBaseClass()
	{
		BelradorUI rootBelrador = gameObject.GetComponentInParent<BelradorUI>();
		return rootBelrador != null;
	}
}
