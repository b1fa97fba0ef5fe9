using System;
using UnityEngine;

/// <summary>
/// ホーム画面の小さなバナー。押した・離したことを OnPressFunc で知らせる（ホームはこれで自動
/// スクロールを止め、また動かす）。
/// </summary>
public class SmallBanner : MonoBehaviour
{
	/// <summary>
	/// 押された時 true、離された時 false で呼ばれる
	/// </summary>
	public Action<bool> OnPressFunc { get; set; }

	/// <summary>
	/// NGUI の押下通知
	/// </summary>
	public void OnPress(bool isDown)
	{
		if (OnPressFunc != null)
		{
			OnPressFunc(isDown);
		}
	}
}
