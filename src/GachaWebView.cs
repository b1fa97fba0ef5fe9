using Belrador.System;
using UnityEngine;

/// <summary>
/// ガチャの確率表示（Webページ）の画面。開く前に weburl に表示するページを入れておく。
/// </summary>
public class GachaWebView : BelradorUIMain
{
	/// <summary>
	/// シーン名
	/// </summary>
	public static readonly string SceneName = "GachaWebView";

	/// <summary>
	/// 表示するページ（ServerInfo.URLs のガチャ詳細ページ）
	/// </summary>
	public static AppConfig<string> weburl;

	[SerializeField]
	private WebViewController m_webView;

	protected override void Awake()
	{
		base.Awake();
		// The URL must be set in weburl before the scene loads; Awake copies it once.
		m_webView.m_url = (weburl != null) ? weburl.Value : string.Empty;
	}

	/// <summary>
	/// x ボタン: 前の画面に戻る
	/// </summary>
	public void OnClose()
	{
		CommonUI.OnBackButtonClicked();
	}
}
