using System;
using UnityEngine;


/// <summary>
/// プリンセス選択時の画像オブジェクト
/// </summary>
public class PrincessImage : MonoBehaviour
{
	/// <summary> プレイヤーが見る用カメラ </summary>
	[SerializeField]
	private Camera m_camera;
		 
	/// <summary>
	/// カバー用テクスチャ
	/// </summary>
	private Texture2D m_cover;

	/// <summary>
	/// タッチしたか判定するためのオブジェクト
	/// </summary>
	private GameObject m_touch;

	/// <summary>
	/// プリンセスの音素材
	/// </summary>
	private SoundEffect m_se;


	/// <summary>
	/// プリンセスのコード
	/// </summary>
	public string PrincessCode;

	/// <summary>
	/// カメラの位置から何mの距離で白やけし始めるか
	/// </summary>
	private float m_minFadeDistance = 12.0f;

	/// <summary>
	/// カメラの位置から何mの距離で完全に白やけするか
	/// </summary>
	private float m_maxFadeDistance = 20.0f;

	//==============================
	//
	// MonoBehaviour
	//
	//==============================

	// Use this for initialization
	private void Awake()
	{
		DebugCommon.Trace(m_camera != null);

		// A child named "Touch" is required; without it, Awake throws.
		m_touch = transform.FindChild("Touch").gameObject;

		m_se = gameObject.GetComponentInChildren<SoundEffect>();
	}

	// Use this for initialization
	private void Start()
	{
		
	}

	// Update is called once per frame
	private void Update()
	{
		m_camera.transform.forward.Normalize();
		// The image turns to face the same way as the camera, so it always shows its front to the
		// player.
		transform.LookAt(transform.position +  m_camera.transform.rotation * Vector3.forward, m_camera.transform.rotation * Vector3.up);


		HandleFading();
	}

	//==================================
	//
	//public
	//
	//==================================

	/// <summary>
	/// タッチしたかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsTouch()
	{
		if (GameTouch.ObjectTouchCameraSet(m_camera, m_touch, 1))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 音を鳴らしたいとき用
	/// </summary>
	public void PlaySE()
	{
		if (m_se != null)
		{
			m_se.PlaySE();
		}
	}

	//==================================
	//
	//private
	//
	//==================================

	/// <summary>
	/// プレイヤーから画像が見えなくなるようにするための色変更
	/// </summary>
	private void HandleFading()
	{
		float range = m_maxFadeDistance - m_minFadeDistance; // 遠いほどあかりをなくす
		float intensity;
		// The distance is compared directly against the fade limits.
		float distance = (this.transform.position - m_camera.transform.position).magnitude;

		// Below the start limit the image is full white, and above the end limit it is black.
		if (distance < m_minFadeDistance)
		{
			this.renderer.material.color = Color.white;
			return;
		}
		else if (distance > m_maxFadeDistance)
		{
			this.renderer.material.color = Color.black;
			return;
		}

		// For example, with limits 12 and 20, a value of 16 gives an intensity of 0.5, a mid grey.
		intensity = (distance - m_minFadeDistance) / range;
		intensity = Mathf.Min(intensity, 1.0f); // 最大値は１なのでそれ以上はなし

		Color newColor = Color.white * (1.0f - intensity); // 白から指定の明るさ分減らした色
		// Multiplying by the colour scales alpha as well, so alpha is set back to fully opaque.
		newColor.a = 1.0f;

		this.renderer.material.color = newColor;
	}
}
