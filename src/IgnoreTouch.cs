/*
 * Waits until the scene's L2DPrincessController has a Live2DModel, then registers this widget with
 * it to be ignored; OnPress keeps IsPressed in step with the press.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// バトルマスクが下にあるので、LiveViewと違ってダイレクトにタッチを無効にしてやらないと
/// 上のEventControllerが指を持って行ってしまう。
/// タッチ拾わなくてもいいdesk.
/// </summary>
public class IgnoreTouch : MonoBehaviour {

	public bool IsPressed{ get; set;}
	
	IEnumerator Start()
	{
		L2DPrincessController l2dPrincess = GameObject.FindObjectOfType<L2DPrincessController>();
		while(l2dPrincess.Live2DModel == null)
		{
			yield return null;
		}
		l2dPrincess.Live2DModel.RegisterIgnoreWidget(this);
	}
	
	void OnPress(bool isDown)
	{
		IsPressed = isDown;
	}
}
