/*
 * Sets up an NGUI root for a subscene. Awake runs the inherited null-field checks, then adds a
 * UIRootScale for a 1136x640 target when the UIRoot has none. The class also holds one callback
 * run on destruction, builds black blind textures, and can deactivate SDUnit, Live2DModel and
 * detail objects, later reactivating exactly those.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NGUI の root を作成するスクリプト。NGUI を使った画面遷移の Subscene に配置する。
/// 解像度 1136 x 640 が、Scene Root のオブジェクトにセットされる。
/// </summary>
public class BelradorUI : BelradorBehaviour
{
    protected const int TARGET_HEIGHT = 640;
    protected const int TARGET_WIDTH = 1136;

    UIRoot m_root;
    UIRootScale m_rootScale;

    UITexture m_topBlind;
    UITexture m_bottomBlind;

    List<GameObject> m_hiddenObject = new List<GameObject>();

    [SerializeField]
    private GameObject[] scalingTargets;

    /// <summary>
    /// UIの下に表示されるオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] DetailObject;

    public bool dontShowBlind = false;

    protected override void Awake()
    {
        base.Awake();

        // GetUIRoot is virtual, and the default needs a UIRoot on this same object. If a
        // UIRootScale already exists, none of these settings are applied and m_rootScale stays
        // null.
        m_root = GetUIRoot();
        if( m_root.gameObject.GetComponent<UIRootScale> () == null )
        {
            m_rootScale = m_root.gameObject.AddComponent<UIRootScale>();
            m_rootScale.manualHeight = TARGET_HEIGHT;
            m_rootScale.manualWidth = TARGET_WIDTH;
            m_rootScale.scalingTargets = scalingTargets;
            // dontShowBlind is read only here, so changing it after Awake does not reach the scale
            // component.
            m_rootScale.dontShowBlind = dontShowBlind;
        }
    }

    private System.Action m_onDestroyFunc;
    // Scene 終了時に呼ばれる
    private void OnDestroy()
    {
        if( m_onDestroyFunc != null )
        {
            m_onDestroyFunc();
        }
    }

    public void SetOnDestroyFunc( System.Action func )
    {
        // Only one callback is kept, so a second call replaces the first.
        m_onDestroyFunc = func;
    }

    private UITexture CreateBlind( string name )
    {
        GameObject blindObj = new GameObject( name );
        UITexture blind = blindObj.AddComponent<UITexture>();

        // A 2x2 texture filled black and sized to 1156x320 serves as the blind image.
        Texture2D tex = new Texture2D( 2, 2 );
        for( int i = 0; i < 2; ++i )
        {
            for( int j = 0; j < 2; ++j )
            {
                tex.SetPixel( i, j, Color.black );
            }
        }
        tex.Apply();

        blind.mainTexture = tex;
        blind.width = 1156;
        blind.height = 320;
        blind.gameObject.transform.parent = m_root.transform;
        blind.gameObject.transform.localScale = Vector3.one;

        int uiLayer =  LayerMask.NameToLayer( "UesrInterface" );
        blind.gameObject.layer = uiLayer;

        return blind;

    }
    protected virtual UIRoot GetUIRoot()
    {
        return gameObject.GetComponent<UIRoot>();
    }

    /// <summary>
    /// ゲーム・ミニゲームでSDUnitの表示非表示を切り替える機能が追加されたため
    /// 必要なくなったような気がするので使われていない機能だが残しておく
    /// </summary>
    public void HideNonGUIObjects()
    {
        // Clearing first means that a second call before RestoreHiddenObjects forgets the objects
        // hidden by the first one. Only objects active now are recorded, so restoring does not
        // switch on objects that were already off.
        m_hiddenObject.Clear();

        SDUnit[] sdUnits = gameObject.GetComponentsInChildren<SDUnit>();
        foreach( SDUnit unit in sdUnits )
        {
            if( NGUITools.GetActive( unit.gameObject ) == true )
            {
                m_hiddenObject.Add( unit.gameObject );
                NGUITools.SetActive( unit.gameObject, false );
            }
        }

        Live2DModel[] live2dObjs = gameObject.GetComponentsInChildren<Live2DModel>();
        foreach( Live2DModel obj in live2dObjs )
        {
            if( NGUITools.GetActive( obj.gameObject ) == true )
            {
                m_hiddenObject.Add( obj.gameObject );
                NGUITools.SetActive( obj.gameObject, false );
            }
        }

        // 街タイトルで必要
        if( DetailObject != null )
        {
            foreach( GameObject obj in DetailObject )
            {
                if( NGUITools.GetActive( obj.gameObject ) == true )
                {
                    m_hiddenObject.Add( obj.gameObject );
                    NGUITools.SetActive( obj.gameObject, false );
                }
            }
        }
    }

    public void RestoreHiddenObjects()
    {
        foreach( GameObject obj in m_hiddenObject )
        {
            NGUITools.SetActive( obj, true );
        }
        m_hiddenObject.Clear();
    }

}
