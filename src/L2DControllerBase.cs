/*
 * Base for components that host a Live2D model supplied by the subclass through GetLive2DModel.
 * Start waits for the user and princess data and, unless manualLoading is set, runs the load
 * coroutine. That coroutine replaces any previous model, waits for the new one to initialize,
 * applies visibility, accessories and outfit, then sets the initialized flag. Afterwards Update
 * pushes IsVisible to the model, and the emotion methods go to the EmotionController on the
 * model's object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class L2DControllerBase : MonoBehaviour
{
	/// <summary>
	/// 絶対に使ってください。 PrincessがNULLの場合などがある。
	/// </summary>
	/// <value>The l2 d model.</value>
	public Live2DModel Live2DModel{get{return m_live2DModel;}}

	/// <summary>
	/// タッチ通知イベント。
	/// </summary>
	public System.Action<MstPrincessWord.TouchPartEnum> OnTouch{set{m_live2DModel.OnTouch = value;}}
	
	/// <summary>
	/// タッチ通知イベントを送るか否か
	/// </summary>
	public bool TouchEnabled
	{
		// Forwards to the model, so a model must be loaded before this is read or written.
		get { return m_live2DModel.TouchEnabled; }
		set { m_live2DModel.TouchEnabled = value; }
	}
	
	protected Live2DModel m_live2DModel; /**<L2Dモデルコンポーネント*/
	
	EmotionController m_emotionController;

	bool m_initialized;

	/// <summary>
	/// Initializeされているかどうか。
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized {
		get { return m_initialized; }
	}

	// 手動ロード
	public bool manualLoading;

	// 表示隠し
	public bool IsVisible = true;
	
	public bool preventReloadUser;
    public string LayerName;

    Princess m_princess; 	/**<一応キャッシュする*/


    protected abstract GameObject GetLive2DModel();
	
	/// <summary>
	/// Outside a BelradorUIMain, the user is reloaded unless preventReloadUser is set. Either way,
	/// loading waits for User and its Princess.
	/// </summary>
	IEnumerator Start()
	{
		var main = this.gameObject.GetComponentInParent<BelradorUIMain>();
		
		if(main == null && !preventReloadUser)
		{
			// userが空だったらロードする
			DataManager.Instance.ReloadUser(delegate(User u)
			{
				Debug.Log("User recoaded!");
			});
		}
		
		// データローディングが終わってから作る
		while(DataManager.Instance.User == null)
		{
			yield return null;
		}
		// プリンセスを作る
		while( (m_princess = DataManager.Instance.User.Princess) == null )
		{
			yield return null;
		}
		
		// プロジェクトで個別ロードさせたいときはchild側でインスペクタから設定。
		if(manualLoading == false)
		{
			// ロード
			yield return StartCoroutine(this.LoadL2DModelAsync_Coroutine());
		}
	}

    void Update()
    {
        // Skipped until a load has finished, and again after UnloadL2DModel clears the flag.
        if (!m_initialized)
            return;

		if(m_live2DModel == null)
		{
			return;
		}

		
		if(IsVisible != m_live2DModel.IsVisible)
		{
			m_live2DModel.IsVisible = IsVisible;
		}
    }
	
	/// <summary>
	/// モデルのロード
	/// </summary>
	public void LoadL2DModel(Action callback = null)
	{
		this.StartCoroutine(LoadL2DModelAsync_Coroutine(callback));
	}
	
	/// <summary>
	/// モデルのアンロード
	/// </summary>
	public void UnloadL2DModel()
	{
		if (m_live2DModel != null && m_live2DModel.gameObject != null ) {
			DestroyObject (m_live2DModel.gameObject);
		}
		m_initialized = false;
	}
	
	/// <summary>
	/// モデルをロードする
	/// </summary>
	IEnumerator LoadL2DModelAsync_Coroutine(Action callback = null)
	{
		// The new instance is requested before the old model is destroyed; it is then reparented
		// under this controller with zero local offset and unit scale.
		GameObject instance = GetLive2DModel();

		//前回のiLive2DModelを削除
		if (m_live2DModel != null) 
		{
			DestroyObject (m_live2DModel.gameObject);
		}
		
		GameObject go = instance;
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		m_live2DModel = go.GetComponent<Live2DModel> ();
        m_live2DModel.SetLayer(LayerName);

		// Initializeが終わるまで待つ
		while(m_live2DModel.IsInitialized == false)
		{
			yield return null;
		}
		
		m_live2DModel.IsVisible = IsVisible;
		
		//アクセサリーと着せかえの設定
		if (DataManager.Instance.User != null && DataManager.Instance.User.Princess != null)
		{
			m_princess = DataManager.Instance.User.Princess;
		}
		this.SetAccessories();
		this.SetBodyParts();

		m_initialized = true;

		// The callback runs only after the parts are applied and the flag is set.
		if(callback != null)
		{
			callback();
		}
	}
	
	/// <summary>
	/// Collects the item codes of worn accessories in a fixed order, from earring to brooch, and
	/// skips empty slots; the model gets an empty list when none are worn.
	/// </summary>
	private void SetAccessories()
	{
		var accessories = new List<string>();
		
		// 耳飾
		if (m_princess.Earing != null)
		{
			accessories.Add(m_princess.Earing.MstItemCode);
		}
		
		// ネックレス
		if (m_princess.Necklace != null)
		{
			accessories.Add(m_princess.Necklace.MstItemCode);
		}
		
		// ヘアバンド
		if (m_princess.Hairband != null)
		{
			accessories.Add(m_princess.Hairband.MstItemCode);
		}
		
		// メガネ
		if (m_princess.Glasses != null)
		{
			accessories.Add(m_princess.Glasses.MstItemCode);
		}
		
		// 髪飾り
		if (m_princess.Headband != null)
		{
			accessories.Add(m_princess.Headband.MstItemCode);
		}
		
		// ブローチ
		if (m_princess.Broach != null)
		{
			accessories.Add(m_princess.Broach.MstItemCode);
		}
		
		// 設定
		m_live2DModel.SetAccessories(accessories);


	}
	
	/// <summary>
    /// 着せかえ着用アイテムのアイテムコードをモデルに設定する
	/// </summary>
    private void SetBodyParts()
	{
		// HAIR STYLE
        if (m_princess.Hairstyle != null)
		{
			// An empty hairstyle or dress slot is passed as null rather than skipped, so a removed
			// item is also sent to the model.
			m_live2DModel.SetHairStyle( m_princess.Hairstyle.MstItemCode );
        }
        else
        {
            m_live2DModel.SetHairStyle(null);
        }
      
		// DRESS
		if (m_princess.Dress != null)
		{
			m_live2DModel.SetDress( m_princess.Dress.MstItemCode);
        }else
        {
            m_live2DModel.SetDress( null);
        }
	}
	
	/// <summary>
	/// Looked up lazily on the model's object and cached; this needs a loaded model.
	/// </summary>
	EmotionController EmotionController {
		get{
			if(m_emotionController == null)
			{
				m_emotionController = Live2DModel.gameObject.GetComponent<EmotionController>();
			}
			return m_emotionController;
		}
	}
	
	public void SetEmotion(int index)
	{
		// Clears the shown effect at once; setting the type loads the new one on a later frame.
		EmotionController.ResetEmotion();
		EmotionController.EmotionType = (MstPrincess.EmotionType)index;
	}
	
	public void ResetEmotion()
	{
		EmotionController.ResetEmotion();
	}
}
