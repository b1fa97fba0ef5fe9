/*
 * Shows an emotion effect over a Live2D model on the UI layer. OnEnable creates an unparented root
 * object and picks a camera that renders the UI layer. Setting EmotionType schedules
 * State_LoadEffect, which Update runs through the m_state delegate. That state instantiates the
 * prefab under the root and moves the root to where the model appears on screen.
 */
using UnityEngine;
using System;

public class EmotionController : MonoBehaviour
{
	// ========== Private変数 =========
	Live2DModel m_l2dModel;
	GameObject m_emotionRoot;		// EmotionをぶらさげるGameObject
	GameObject m_emotion;			// 再生中のエモーション
	
	MstPrincess.EmotionType m_emotionType;
	Camera m_emotionCamera;
	
	bool m_invalidate;
	
	// 汎用ステート用 クラスごとにstate_Init()を用意して使う
	// init>>load>(update)
	Action m_state;

	// ========== プロパティ =========
	public MstPrincess.EmotionType EmotionType
	{
		set
		{
			m_emotionType = value;
			// The load runs on the next Update; because Start overwrites m_state, a type set
			// before Start has run is not loaded.
			m_state = State_LoadEffect;
		}
	}
	
	// ========== メソッド ==========
	void Awake()
	{
	}
	
	void OnEnable()
	{
		m_l2dModel = gameObject.GetComponent<Live2DModel>();
		
		if(m_emotionRoot == null)
		{
			m_emotionRoot = new GameObject("_emotionRoot (" + m_l2dModel.name + ")");
			m_emotionRoot.transform.parent = null;
			m_emotionRoot.transform.localScale = Vector3.one;
			m_emotionRoot.transform.position = Vector3.zero;
		}
		m_emotionRoot.SetActive(true);
		
		Camera[] cameras =  Camera.FindObjectsOfType<Camera>();
		int UIlayer = LayerMask.GetMask("UI");
		
		// Takes the first camera whose culling mask includes the UI layer; without one, the
		// component disables itself.
		m_emotionCamera = Array.Find<Camera>(cameras,
		                                     c => ( (c.cullingMask & UIlayer) != 0));
		
		if(m_emotionCamera == null)
		{
			Debug.LogWarning("エモーション用カメラ(UIレイヤー用カメラ)が無いためエモーションは表示されません。");
			enabled = false;
		}
	}

	void OnDisable()
	{
		if(m_emotionRoot != null)
		{
			m_emotionRoot.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		if(m_emotionRoot != null)
		{
			GameObject.Destroy(m_emotionRoot);
			m_emotionRoot = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		m_state = State_Init;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_state != null)
		{
			m_state();
		}
	}
	
	
	/// <summary>
	/// ステート初期化
	/// </summary>
	void State_Init()
	{
		m_state = null;
	}
	
	void State_LoadEffect()
	{
		ResetEmotion();
		
		int index = (int)m_emotionType;
		// An index of zero or less only clears the current emotion and leaves m_state set, so this
		// state runs again on the next frame.
		if(index <= 0)
		{
			return;
		}
		
		m_emotionRoot.transform.position = Vector3.zero;
		try
		{
			// Index 7 loads ef_emotion_007; a missing prefab makes Instantiate throw, and the
			// catch logs it.
			GameObject original = Resources.Load<GameObject>(string.Format("Common/Princess/emotion/ef_emotion_{0:000}", index));
			m_emotion = UnityEngine.Object.Instantiate(original) as GameObject;
			
		}catch(Exception ex)
		{
			Debug.LogError(ex.Message);
			Debug.LogError("該当エモーションが見つかりませんでした。 index:"+index);
			return;
		}
		
		
		m_emotion.transform.parent = m_emotionRoot.transform;
		m_emotion.transform.localScale = Vector3.one;

		if(m_l2dModel.L2DCamera != null && m_emotionCamera != null)
		{
			// The model's viewport point in its own camera is reused in the UI camera, so the
			// effect sits over the model on screen; the viewport z becomes the distance from the
			// UI camera.
			Vector3 l2dViewPortPos = m_l2dModel.L2DCamera.WorldToViewportPoint(m_l2dModel.transform.position);
			Debug.Log("l2dViewPortPos: " + l2dViewPortPos);
			m_emotionRoot.transform.position = m_emotionCamera.ViewportToWorldPoint( l2dViewPortPos );
		}
		
		m_state = null;
	}
	
	public void ResetEmotion()
	{
		if(m_emotion != null)
		{
			GameObject.Destroy(m_emotion);
			m_emotion = null;
		}
	}
}
