using System.Collections;
using UnityEngine;

/// <summary>
/// WebView画面.
/// </summary>
public class RankingWebView : BelradorUIMain
{
    /// <summary>
    /// 作品概要htmlのファイル名.
    /// </summary>
    public const string noticeHtmlName = "_R_event.html";

    /// <summary>
    /// ランキング結果htmlのファイル名.
    /// </summary>
    public const string resultHtmlName = "_Ranking.html";

    /// <summary>
    /// シーン名.
    /// </summary>
    public static readonly string SceneName = "RankingWebView";

    /// <summary>
    /// WebViewで表示するURL.
    /// </summary>
    private static string webUrl;

    /// <summary>
    /// 概要欄を見たかどうかのフラグ.
    /// </summary>
    private static bool isWatched;

    /// <summary>
    /// WebViews.
    /// </summary>
    [SerializeField]
    private WebViewController m_webView;

    /// <summary>
    /// 下側のバー.
    /// </summary>
    [SerializeField]
    private UISprite m_bottomBar;

    /// <summary>
    /// 下側の余白.
    /// </summary>
    [SerializeField]
    private UIWidget m_bottomMargin;

    /// <summary>
    /// UIの描画座標解釈用カメラ.
    /// </summary>
    private Camera m_uiCamera;

    /// <summary>
    /// WebViewで表示するURL.
    /// </summary>
    public static string WebUrl
    {
        get
        {
            return webUrl;
        }

        set
        {
            webUrl = value;
        }
    }

    /// <summary>
    /// イベント概要かどうかのフラグ.
    /// </summary>
    public static bool IsWatched
    {
        get
        {
            return isWatched;
        }
    }

    /// <summary>
    /// awake時の処理.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.m_uiCamera = GameObjectUtil.GetCameraForObject(this.m_bottomBar.gameObject);
        // The URL must be set in WebUrl before the scene loads; Awake copies it once.
        this.m_webView.m_url = webUrl;
    }

    /// <summary>
    /// start時の処理.
    /// </summary>
    /// <returns>nullの場合・・・処理終了</returns>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // WebViewより上に来るように下マージンを調整
        Vector3 top = m_uiCamera.WorldToScreenPoint(m_bottomMargin.worldCorners[1]);
        m_webView.bottomMargin = (int)top.y;
    }

    /// <summary>
    /// x ボタンタップ処理.
    /// </summary>
    public void OnClose()
    {
        // Only the notice page sets the watched flag and returns to the ranking quest list; any
        // other page uses the normal back action.
        if (this.m_webView.m_url.EndsWith(noticeHtmlName))
        {
            isWatched = true;
            CommonUIMain.GotoNextScene("Quest", false, "Ranking");
        }
        else
        {
            CommonUI.OnBackButtonClicked();
        }   
    }
}
