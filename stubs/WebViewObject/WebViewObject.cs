// Stand-in for unity-webview's WebViewObject: there is no browser here, so the page it is given is logged.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	/// <summary>The last URL given to LoadURL.</summary>
	public string Url { get; private set; }

	public bool Visible { get; private set; }

	/// <summary>
	/// callback would receive the messages a page sends to the app; no page runs here, so none come.
	/// </summary>
	public void Init(Action<string> callback = null)
	{
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject.LoadURL: " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visible)
	{
		Visible = visible;
	}
}
