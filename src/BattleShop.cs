/*
 * Runs the in-battle crystal shop as a state machine: Update calls the delegate in m_state each
 * frame. SetStart clears the grid and starts the purchase status check. The shop then waits until
 * the procedure is not busy, shows the age check once, and on success loads the items into frames.
 * As the procedure's UI target it answers purchase outcomes with dialogs, and OnEnd stops the
 * states and returns to the pause screen.
 */
using UnityEngine;
using System;

public class BattleShop : MonoBehaviour, IShopMainUI
{
	[SerializeField]
	private BattleUIPause m_BattleUIPause;

	[SerializeField]
	private PurchaseProcedure m_purchaseProc;

	[SerializeField]
	private GameObject m_CrystalFrame;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UIScrollView m_View;

	[SerializeField]
	private GameObject[] m_IgnoreObj;

	/// <summary>
	/// Step Update runs each frame; null means idle.
	/// </summary>
	private Action m_state;

	/// <summary>
	/// Set only once the age check passes; the three policy buttons ignore taps until then.
	/// </summary>
	private bool m_isAgeVerifyFinished;

	void Awake()
	{
		// Routes the procedure's callbacks to the handlers below.
		m_purchaseProc.shopMain = this;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// ステートがnullでは無い場合、ステートを処理
		if(null != m_state)
		{
			m_state();
		}
	}

	/// <summary>
	/// ショップアイテムを取得する.
	/// </summary>
	private void LoadShopItems()
	{
		DebugCommon.Trace("=== LoadShopItems");

		// 他のオブジェクトを無効にする
		foreach(GameObject obj in m_IgnoreObj)
		{
			obj.SetActive(false);
		}

		// Items arrive through the callback, which rebuilds the grid and turns the hidden objects
		// back on; the state is cleared right after the request so this method runs once.
		m_purchaseProc.LoadShopItems((ShopItem[] crystals) =>
		{
			// グリッドをクリア
			GameObjectUtil.ClearGrid(m_Grid);

			// クリスタルアイテムの場合
			foreach(ShopItem goods in crystals)
			{
				// Instantiate copies the template's active state, so the clone is activated
				// explicitly, and its scale is reset after reparenting under the grid.
				var frame = Instantiate(m_CrystalFrame) as GameObject;
				frame.SetActive(true);
				m_Grid.AddChild(frame.transform);
				frame.transform.localScale = Vector3.one;

				var f = frame.GetComponent<BattleCrystalShopFrame>();
				f.SetItem(m_purchaseProc, goods);
			}

			m_Grid.Reposition();

			// 無効にしたオブジェクトを有効にする
			foreach(GameObject obj in m_IgnoreObj)
			{
				obj.SetActive(true);
			}

			// スクロールビューを更新
			m_View.UpdateScrollbars();
			// Resets scroll to the first item.
			m_View.SetDragAmount(0.0f, 0.0f, false);
		});


		// ステートを忘れる
		m_state = null;
	}

	/// <summary>
	/// 購入チェック完了を待つ状態
	/// </summary>
	private void State_WaitForPurchaseCheck()
	{
		// 購入進行中は何もしない
		if(m_purchaseProc.IsBusy)
		{
			return;
		}

		// シーンを完全に読み込みし終えたら、年齢確認画面を出す
		m_state = State_AgeVerification;
	}

	/// <summary>
	/// Clears the state first so the dialog opens once; the success callback arms LoadShopItems for
	/// the next Update, and declining leaves the shop through OnEnd.
	/// </summary>
	private void State_AgeVerification()
	{
		// ステートをリセットする
		m_state = null;

		// 年齢確認画面を表示する
		m_purchaseProc.ShowAgeVerification(() => 
		{
			// 年齢確認が終わった
			m_isAgeVerifyFinished = true;

			// ショップ商品を読み込む状態にする
			m_state = LoadShopItems;
		},
		() => 
		{
			// 退場する
			OnEnd();
		});
	}

	#region IShopMainUI interface
	/// <summary>
	/// 購入失敗時の処理.
	/// </summary>
	public void OnPurchaseFailure()
	{
		YesNoDialog.Open(gameObject,
		                 "クリスタルショップ",
		                 "前回のクリスタル購入が完了していません、\n購入処理を再開しますか？",
		                 "再開する",
		                 "購入キャンセル",
		                 () =>
		                 {
			m_purchaseProc.StartPayment();
		},
		() =>
		{
			m_purchaseProc.AbortPayment();
		});
	}

	/// <summary>
	/// 検証処理失敗時の処理.
	/// </summary>
	public void OnValidationFailure()
	{
		YesNoDialog.Open(gameObject,
		                 "クリスタルショップ",
		                 "前回のクリスタル購入によるクリスタル付与が完了していません、\nクリスタル付与を再開しますか？",
		                 "再開する",
		                 "あとで",
		                 () =>
		                 {
			m_purchaseProc.StartValidation();
		},
		() =>
		{
			// Choosing later leaves the purchase pending rather than aborting it.
			m_purchaseProc.PendingPurchase();
		});
	}

	/// <summary>
	/// 購入が完了した場合の処理.
	/// </summary>
	public void OnPurchaseSucceeded()
	{
		// After the player confirms, the user data is reloaded; both reload callbacks are empty,
		// so its outcome is not handled here.
		OkDialog.Open(gameObject,
		              "クリスタルショップ",
		              "クリスタルの購入が完了しました。",
		              () =>
		{
			// ユーザー情報を更新する
			DataManager.Instance.ReloadUser((User user) =>
            {
            }, () => 
            {
            }, false);
		});
	}

	/// <summary>
	/// ユーザによる支払いキャンセルが発生した場合の処理.
	/// </summary>
	public void OnPaymentCancelled()
	{
		OkDialog.Open(gameObject, "クリスタルショップ", "クリスタルの購入はキャンセルされました。", null);
	}

	/// <summary>
	/// 未決済取引の状態復元が成功した場合の処理.
	/// </summary>
	public void OnStatusCheckSucceeded()
	{
	}

	/// <summary>
	/// アプリ内購入が許可されていない場合の処理.
	/// </summary>
	public void OnPurchaseNotAllowed()
	{
	}
	#endregion


	/// <summary>
	/// 警告パネルタップ時の処理.
	/// </summary>
	public void OnPolicy()
	{
		if (!m_isAgeVerifyFinished)
		{
			return;
		}

		m_purchaseProc.OpenPolicy();
	}

	/// <summary>
	/// 特定商取引法ボタンタップ時の処理.
	/// </summary>
	public void OnTransactionAct()
	{
		if (!m_isAgeVerifyFinished)
		{
			return;
		}

		m_purchaseProc.OpenTransactionAct();
	}

	/// <summary>
	/// 資金決済法ボタンタップ時の処理.
	/// </summary>
	public void OnFundsTransferAct()
	{
		if (!m_isAgeVerifyFinished)
		{
			return;
		}

		m_purchaseProc.OpenFundsTransferAct();
	}

	/// <summary>
	/// スタート処理
	/// </summary>
	public void SetStart()
	{
		gameObject.SetActive(true);

		// クリア
		foreach(Transform child in m_Grid.GetChildList())
		{
			// Destroy takes effect at frame end, so children are detached first to keep the grid
			// from counting them in the meantime.
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}

		// 年齢確認中フラグをクリアする
		m_isAgeVerifyFinished = false;

		// 購入チェック開始
		m_purchaseProc.CheckPurchaseStatus();

		// 購入チェック完了を待つ状態にする
		m_state = State_WaitForPurchaseCheck;
	}

	/// <summary>
	/// 動作の終了通知
	/// </summary>
	public void OnEnd()
	{
		// ステートを無効にする
		m_state = null;

		gameObject.SetActive(false);
		m_BattleUIPause.gameObject.SetActive(true);
	}
}
