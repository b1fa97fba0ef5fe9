/*
 * Shows and hides a popup through TweenManager tweens: Show activates the object, starts the show
 * tween and raises the popup to the top.
 */
using UnityEngine;
using System;

public class BelradorUIPopup : BelradorUI
{

	/// <summary>
	/// ポップアップを表示
	/// </summary>
	/// <param name="callback">ポップアップを表示した後に呼ばれるコールバック</param>
	public void Show (Action callback = null)
	{
		gameObject.SetActive (true);

		Action a = callback;
		TweenManager.PlayTween (gameObject, true, false, a);
		NGUIUtility.MoveToTop(gameObject);
	}

	/// <summary>
	/// ポップアップを非表示
	/// </summary>
	/// <param name="callback">ポップアップを非表示にした後に呼ばれるコールバック</param>
	public void Hide (Action callback = null, bool isDestroy = false)
	{
		// When the hide tween completes: deactivate first, then run the callback, then destroy if
		// isDestroy is set, so the callback still has the object.
		Action a = () => {
			gameObject.SetActive (false);
			if (null != callback) {
				callback ();
			}
			if(isDestroy)
			{
				GameObject.Destroy(this.gameObject);
			}
		};

		TweenManager.PlayTween (this.gameObject, false, false, a);
	}
}
