/*
 * Controls one stamp square: its item icon, its stamp sprite and a cover sprite that can hide the
 * square. The stamp is shown either at once or by playing its tweens, and each time it gets a
 * random tilt.
 */
using UnityEngine;
using System;

// スタンプに関するコントローラ
// スタンプマスのオブジェクトに取り付けて使用する。

public class StampController : MonoBehaviour {

	/// <summary>スタンプマスのアイテムテクスチャ</summary>
	[SerializeField]
	private UITexture m_itemTexture;

	/// <summary>貼られるスタンプ</summary>
	[SerializeField]
	private UISprite m_stamp;

	/// <summary>一時的に隠しておくスタンプマスの隠し色</summary>
	[SerializeField]
	private UISprite m_cover;

	/// <summary>スタンプ貼り付け演出で使用するトゥイーン</summary>
	private UITweener[] m_tweeners;

	/// <summary>ランダム取得を行うためのランダマイザ</summary>
	private System.Random m_random = new System.Random();


	// Use this for initialization
	void Start () {
	}

	/// <summary>アイテムテクスチャ</summary>
	public UITexture ItemTexture
	{
		get{ return m_itemTexture; }
	}

	/// <summary>
	/// スタンプを外す
	/// </summary>
	public void ClearStamp()
	{
		// Deactivates the stamp only if it is currently active.
		if (NGUITools.GetActive(m_stamp.gameObject)){
			NGUITools.SetActive(m_stamp.gameObject, false);
		}
	}

	/// <summary>隠しマスの状態を取得</summary>
	public bool Covered
	{
		get { return m_cover.gameObject.activeSelf; }
		set { m_cover.gameObject.SetActive(value); }
	}

	/// <summary>
	/// スタンプを貼る
	/// </summary>
	public void PutStamp()
	{
		if (!NGUITools.GetActive(m_stamp.gameObject)) {
			NGUITools.SetActive(m_stamp.gameObject, true);
		}
		// Next(-15, 15) excludes its upper bound, so the tilt is between -15 and 14 degrees.
		// Rotate adds to the current rotation, so repeated calls accumulate.
		var angle = m_random.Next(-15, 15);
		m_stamp.gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, angle));
	}

	/// <summary>
	/// スタンプを貼るアニメーションを再生する
	/// </summary>
	public void PutStampWithAnimation(EventDelegate.Callback callback)
	{
		if (!NGUITools.GetActive(m_stamp.gameObject)) {
			NGUITools.SetActive(m_stamp.gameObject, true);
		}
		var angle = m_random.Next(-15, 15);
		m_stamp.gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, angle));


		// Only the first UITweener on the stamp receives the finish callback, although all of them
		// play. The stamp must therefore carry at least one tweener.
		m_tweeners = m_stamp.GetComponents<UITweener>();
		m_tweeners[0].SetOnFinished(callback);
		foreach (var tweener in m_tweeners) {
			tweener.PlayForward();
		}
	}
}
