/*
 * Keeps an NGUI UIRoot at a fixed design height, raising that height when the screen is relatively
 * taller than the manualWidth×manualHeight design, and scales extra target objects by the aspect
 * mismatch. Update recomputes only when the screen size changes. OnGUI can paint black bars
 * outside the design area. Both paths read the UIRoot and camera that Awake caches.
 */
using UnityEngine;

/// <summary>
/// The component also runs in the editor, so the UIRoot is adjusted while editing.
/// </summary>
[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour {

	#region Public Fields

	/// <summary>
	/// 指定の解像度比率に設定する(実験的)
	/// 端末サイズによる描画位置のずれを補正
	/// </summary>
	public int manualWidth = 1136;  //	推奨画面解像度 1136x640
	/// <summary>
	/// 指定の解像度比率に設定する(実験的)
	/// 端末サイズによる描画位置のずれを補正
	/// </summary>
	public int manualHeight = 640;

	/// <summary>
	/// 期待する解像度を超えてる場合、余白が出てしまうのでその部分を黒く塗りつぶす表示をしない
	/// </summary>
	public bool dontShowBlind = true;

	/// <summary>
	/// スケーリング対象となるGameObject配列
	/// </summary>
	public GameObject[] scalingTargets;

	/// <summary>
	/// UIRootが使用するカメラ
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// UIRootのスケーリング倍率(読み取り専用)
	/// </summary>
	[HideInInspector] public float scalingFactor;

	/// <summary>
	/// Screen pixels per unit of UIRoot height; it is 1 when no UIRoot is cached.
	/// </summary>
	public float ratio {
		get { 
			if ( !uiRoot_ ) {
				return 1.0f;
			}
			return (float)Screen.height / (float)uiRoot_.manualHeight;
		}
	}
	#endregion

	private GUIStyle m_fadeTextureStyle;
	private Texture2D m_fadeTexture;

	/// <summary>
	/// These hold the last screen size seen. Both start at 0, so the first Update with a real
	/// screen size always adjusts.
	/// </summary>
	private int cachedScreenHight;
	private int cachedScreenWidth;

	private UIRoot uiRoot_;

	void Awake () {
		uiRoot_ = GetComponent<UIRoot>();

		uiCamera = GameObjectUtil.GetCameraForLayer(uiRoot_.gameObject.layer);

		// A 1×1 black texture, stretched as the GUIStyle background, fills the bars.
		m_fadeTexture = new Texture2D( 1, 1 );
		m_fadeTexture.SetPixel( 0, 0, Color.black );
		m_fadeTexture.Apply();
		
		m_fadeTextureStyle = new GUIStyle();
		m_fadeTextureStyle.normal.background = m_fadeTexture;
	}
	
	//====================================================================================================
	// 統合
	//====================================================================================================

	void Update() {
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) 
		{
			return;
		}

		if (cachedScreenHight == Screen.height && cachedScreenWidth == Screen.width) 
		{
			return;
		}

		cachedScreenHight = Screen.height;
		cachedScreenWidth = Screen.width;
		AdjustRootHeight();
	}

	/// <summary>
	/// 期待する解像度を超える部分を黒く塗りつぶす
	/// </summary>
	void OnGUI() {
		if ( uiCamera == null ) {
			return;
		}
		if ( dontShowBlind ) {
			return;
		}

		//	期待解像度となる場合は塗りつぶししない
		if ( Screen.height == manualHeight && Screen.width == manualWidth ) {
			return;
		}

		//	GUIをUIより手前にする
		GUI.depth = -1000;
		
		// The design area's corners, shifted 10 units left, are mapped through the UIRoot
		// transform and the UI camera into screen points that place the bars.
		Vector3 upperTarget = new Vector3( ( manualWidth / 2 * -1 ) - 10, manualHeight / 2, 0 );
		Vector3 pointUC = uiRoot_.transform.TransformPoint( upperTarget );
		Vector3 upperPointSC = uiCamera.WorldToScreenPoint( pointUC );
		GUI.Label( new Rect( upperPointSC.x, upperPointSC.y + 1.0f, Screen.width + 20, Screen.height / 2 ), m_fadeTexture, m_fadeTextureStyle );

        Vector3 downTarget = new Vector3((manualWidth / 2 * -1) - 10, (manualHeight / 2) * -1, 0);
        Vector3 pointDC = uiRoot_.transform.TransformPoint(downTarget);
        Vector3 downPointSC = uiCamera.WorldToScreenPoint(pointDC);
        GUI.Label(new Rect(downPointSC.x, downPointSC.y - 1.0f, Screen.width + 20, ((Screen.height / 2) * -1)), m_fadeTexture, m_fadeTextureStyle);
    }

	/// <summary>
	/// UIRootの値を調整する
	/// </summary>
	private void AdjustRootHeight() {
		int target = manualHeight;

		// This is the screen aspect relative to the design. For a 960×640 screen,
		// (640×1136)/(960×640) ≈ 1.183, so the target becomes (int)(640×1.183) = 757. A relatively
		// wider screen gives a rate at or below 1 and keeps 640.
		float rate = ( Screen.height * manualWidth ) / (float)( Screen.width * manualHeight );
		if ( rate > 1.0f ) {
			target = (int)( target * rate );
		}

		// Each property is written only when it differs, which avoids reassigning UIRoot values on
		// every adjustment.
		if ( uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize ) {
			uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
		}
		if ( uiRoot_.manualHeight != target ) {
			uiRoot_.manualHeight = target;
		}
		if ( uiRoot_.minimumHeight > 1 ) {
			uiRoot_.minimumHeight = 1;
		}
		if ( uiRoot_.maximumHeight < int.MaxValue ) {
			uiRoot_.maximumHeight = int.MaxValue;
		}

		//	UIRoot以外のスケーリング
		if ( this.scalingTargets != null ) {
			float UIHeight      = (float)manualHeight;
			float UIWidth       = (float)manualWidth;
			float screenHeight  = (float)Screen.height;
			float screenWidth   = (float)Screen.width;
			// This is the design aspect divided by the screen aspect. For a 960×640 screen,
			// (640/1136)/(640/960) ≈ 0.845, which shrinks the targets in x and y while z stays 1.
			this.scalingFactor  = ( UIHeight / UIWidth ) / ( screenHeight / screenWidth );

            Debug.Log("scaling factor: " + scalingFactor);

			Vector3 scaling = new Vector3( scalingFactor, scalingFactor, 1.0f );
			foreach ( GameObject go in this.scalingTargets ) {
				go.transform.localScale = scaling;

				// Particle systems under the target get the same factor through GameObjectUtil.
				GameObjectUtil.SetParticleScale( go, scalingFactor );
			}
		}
	}
}
