/*
 * Stages tutorial scenes: SetData puts the listed units on a separate layer and pauses them, dims
 * the stage lights and swaps the main camera for two tutorial cameras, and ReturnData undoes each
 * of those steps. Between the two calls, the hand and cursor markers can be shown, the cursor
 * polled for touches and the tutorial cameras scrolled forward.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class BattleTutorial : MonoBehaviour
{
	[SerializeField]
	private GameObject m_StageCamera;

	[SerializeField]
	private GameObject m_CharaCamera;

	[SerializeField]
	private GameObject m_Hand;

	[SerializeField]
	private GameObject m_Cursor;

	private StageMain m_Stage;
	/// <summary>
	/// Main camera cached by SetData so ReturnData can reactivate it after it was disabled.
	/// </summary>
	private GameObject m_MainCamera;

	/// <summary>
	/// Non-null units from the last SetData; ReturnData restores exactly these.
	/// </summary>
	private List<UnitMain> m_LightUpUnit = new List<UnitMain>();

	/// <summary>
	/// 初期化
	/// </summary>
	public void SetData(UnitMain[] lightUp, StageMain stage)
	{
		// ライトアップユニットの登録
		m_LightUpUnit.Clear();
		foreach(UnitMain u in lightUp)
		{
			if(null == u)
			{
				continue;
			}
			m_LightUpUnit.Add(u);
		}

		m_Stage = stage;
		// ライトアップユニットの設定を変更
		for(int i = 0; i < m_LightUpUnit.Count; i++)
		{
			// レイヤーを変更する
			SpriteRenderer[] objs = m_LightUpUnit[i].transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var o in objs)
			{
				o.gameObject.layer = 15;
			}

			// 停止させる
			m_LightUpUnit[i].Pause();
		}

		// メインカメラを停止させる
		m_MainCamera = Camera.main.gameObject;
		m_MainCamera.SetActive(false);

		// ステージライトの設定を変更
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light l in lights)
		{
			// ReturnData adds the same 0.4 back, so the two calls must be paired; a second SetData
			// without ReturnData dims again.
			l.intensity -= 0.4f;
		}

		// チュートリアルカメラを有効化
		m_StageCamera.SetActive(true);
		m_CharaCamera.SetActive(true);

		// カメラの位置を同期させる
		m_StageCamera.transform.localPosition = new Vector3(m_Stage.GetCameraPos(), m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
		// The character camera takes the stage camera's y and z, so both cameras share one
		// position.
		m_CharaCamera.transform.localPosition = new Vector3(m_Stage.GetCameraPos(), m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
	}

	/// <summary>
	/// データを戻す
	/// </summary>
	public void ReturnData()
	{
		// ライトアップユニットの設定を戻す
		for(int i = 0; i < m_LightUpUnit.Count; i++)
		{
			// レイヤーを戻す
			SpriteRenderer[] objs = m_LightUpUnit[i].transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var o in objs)
			{
				// Sets layer 8 regardless of the layer a renderer had before SetData.
				o.gameObject.layer = 8;
			}

			// 動作を再開させる
			m_LightUpUnit[i].PauseRelese();
		}

		// カメラの位置（スクロール位置）を戻す
		m_Stage.SetCameraPos(m_StageCamera.transform.localPosition.x);

		// メインカメラを再開させる
		m_MainCamera.SetActive(true);

		// ステージライトの設定を戻す
		Light[] lights = m_Stage.GetComponentsInChildren<Light>();
		foreach(Light l in lights)
		{
			l.intensity += 0.4f;
		}

		// チュートリアルカメラを無効化
		m_StageCamera.SetActive(false);
		m_CharaCamera.SetActive(false);
		m_Hand.SetActive(false);
		m_Cursor.SetActive(false);
	}

	/// <summary>
	/// 手の表示
	/// </summary>
	public void DispHand(Vector3 pos, int motion_no)
	{
		m_Hand.transform.localPosition = pos;
		m_Hand.SetActive(true);
		m_Hand.GetComponentInChildren<Motion>().MotionPlay(motion_no);
	}

	public void DispOffHand()
	{
		m_Hand.SetActive(false);
	}

	/// <summary>
	/// カーソル表示
	/// </summary>
	public void DispCursor(Vector3 pos)
	{
		m_Cursor.transform.localPosition = pos;
		m_Cursor.SetActive(true);
	}

	public void DispOffCursor()
	{
		m_Cursor.SetActive(false);
	}

	/// <summary>
	/// カーソルタッチ確認
	/// </summary>
	public bool GetTouchCursor()
	{
		if(GameTouch.ObjectTouch(m_Cursor, 1))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// カメラスクロール指示
	/// </summary>
	public void CameraScroll(float x)
	{
		// Scrolls forward only: at x 5, a request for 3 is ignored while 7 moves both cameras.
		if(x < m_StageCamera.transform.localPosition.x)
		{
			return;
		}

		m_StageCamera.transform.localPosition = new Vector3(x, m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
		m_CharaCamera.transform.localPosition = new Vector3(x, m_StageCamera.transform.localPosition.y, m_StageCamera.transform.localPosition.z);
	}
}
