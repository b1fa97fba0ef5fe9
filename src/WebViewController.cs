using UnityEngine;

/// <summary>
/// 画面の一部に Web ページを出す。m_url のページを、下端から bottomMargin（ピクセル）空けて表示する。
/// この実行環境ではページは描かず、WebViewObject を置いて URL と余白を持つだけ。
/// </summary>
public class WebViewController : MonoBehaviour
{
	/// <summary>
	/// 表示するページ
	/// </summary>
	public string m_url;

	/// <summary>
	/// 画面下端からの余白（ピクセル）
	/// </summary>
	public int bottomMargin;

	private WebViewObject m_webView;

	void Start()
	{
		m_webView = gameObject.AddComponent<WebViewObject>();
		Debug.Log("*** WebView: " + m_url);
	}

	void OnDestroy()
	{
		if (m_webView != null)
		{
			Destroy(m_webView);
		}
	}
}
