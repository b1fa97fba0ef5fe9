/*
 * Starts the crystal shop scene: it waits for the shared base Start coroutine, then hands control
 * to the BattleShop assigned in the inspector.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// クリスタルショップ（"Crystalshop"）。一覧と購入はバトル中と同じ BattleShop が受け持ち、
/// 画面が始まったら年齢確認から始める。戻るは共通UIの戻るボタン（遷移元へ）。
/// </summary>
public class CrystalShopMain : BelradorUIMain
{
	static public readonly string SceneName = "Crystalshop";

	[SerializeField]
	private BattleShop m_shop;

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// 購入チェック、年齢確認、一覧の順に始める
		m_shop.SetStart();
	}
}
