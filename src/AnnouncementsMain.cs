using UnityEngine;

/// <summary>
/// お知らせ画面。お知らせ一覧のページ（ServerInfo.URLs.Announcement）を出す。アプリ起動時
/// （パラメータ "ApplicationStart"）に来た場合は閉じるとホームへ、それ以外は元の画面へ戻る。
/// </summary>
public class AnnouncementsMain : BelradorUIMain
{
	/// <summary>
	/// シーン名
	/// </summary>
	public static readonly string SceneName = "Announcements";

	/// <summary>
	/// アプリ起動時に渡されるパラメータ
	/// </summary>
	public const string PARAM_APPLICATION_START = "ApplicationStart";

	[SerializeField]
	private WebViewController m_webView;

	private bool m_isApplicationStart;

	protected override void Awake()
	{
		base.Awake();
		// The parameter is read once here; it belongs to the transition that opened this scene.
		m_isApplicationStart = (CommonUIMain.CurrentParameter as string) == PARAM_APPLICATION_START;
		m_webView.m_url = ServerInfo.URLs.Announcement;
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClose()
	{
		if (m_isApplicationStart)
		{
			CommonUIMain.GotoNextScene(CommonUIMain.SCENE_HOME, true);
		}
		else
		{
			CommonUI.OnBackButtonClicked();
		}
	}
}
