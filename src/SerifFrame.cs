using System;
using UnityEngine;

/// <summary>
/// セリフ枠。話し手の名前とセリフを出し、枠がタップされたら（OnClick）セリフの終わりのコールバックを呼ぶ。
/// スキップボタン（OnSkip）で SetSkipFunc の処理を呼ぶ。
/// タッチ層は枠の外のタップも受け止める層で、EnableTouchLayer で出し入れする。
/// </summary>
public class SerifFrame : MonoBehaviour
{
	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private UILabel m_serifLabel;

	[SerializeField]
	private TouchLayer m_touchLayer;

	private Action m_onFinished;
	private Action m_skipFunc;
	private bool m_touchLayerInFrame = true;

	/// <summary>
	/// セリフを出す。枠がタップされたら onFinished を1回呼ぶ。
	/// </summary>
	public void PutSerif(string name, string serif, Action onFinished = null)
	{
		m_nameLabel.text = name;
		m_serifLabel.text = serif;
		m_onFinished = onFinished;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// セリフを止める（終わりのコールバックは呼ばない）
	/// </summary>
	public void StopSerif()
	{
		m_onFinished = null;
	}

	/// <summary>
	/// 名前とセリフを消す
	/// </summary>
	public void ClearSerif()
	{
		m_onFinished = null;
		m_nameLabel.text = string.Empty;
		m_serifLabel.text = string.Empty;
	}

	/// <summary>
	/// スキップボタンで呼ぶ処理
	/// </summary>
	public void SetSkipFunc(Action skipFunc)
	{
		m_skipFunc = skipFunc;
	}

	/// <summary>
	/// 枠をトゥイーンで出す（true）・隠す（false）。終わったら callback。
	/// </summary>
	public void ToggleTween(bool show, Action callback = null)
	{
		TweenManager.PlayTween(gameObject, show, !show, callback);
	}

	/// <summary>
	/// タッチ層を出すか
	/// </summary>
	public bool EnableTouchLayer
	{
		get { return m_touchLayer.gameObject.activeSelf; }
		set { m_touchLayer.gameObject.SetActive(value); }
	}

	/// <summary>
	/// タッチ層を枠の中だけにするか（false なら画面全体）
	/// </summary>
	public bool TouchLayerInFrame
	{
		get { return m_touchLayerInFrame; }
		set { m_touchLayerInFrame = value; }
	}

	/// <summary>
	/// 枠がタップされた。セリフの終わりのコールバックを呼ぶ。
	/// </summary>
	public void OnClick()
	{
		var onFinished = m_onFinished;
		m_onFinished = null;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// スキップボタンが押された
	/// </summary>
	public void OnSkip()
	{
		if (m_skipFunc != null)
		{
			m_skipFunc();
		}
	}
}
