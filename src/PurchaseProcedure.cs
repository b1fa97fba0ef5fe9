using System;
using System.Linq;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;
using Soomla.Store;

/// <summary>
/// クリスタル購入の手続き。年齢確認、購入前確認（/shops/prepare_payment）、ストアでの支払い、
/// 支払い後の検証（/shops/after_payment）の順に進め、結果を shopMain に知らせる。
/// クリスタルはストアが支払い済みと答え、サーバが検証した時だけ付与される。
/// 途中で終わった手続きは端末に残り、次の CheckPurchaseStatus で再開か取り消しを選ばせる。
/// </summary>
public class PurchaseProcedure : MonoBehaviour
{
	/// <summary>
	/// 端末に残した手続きの段階
	/// </summary>
	private enum PendingState
	{
		None = 0,
		/// <summary>
		/// 支払いを始めたが、ストアの答えが無い
		/// </summary>
		Paying = 1,
		/// <summary>
		/// 支払い済みで、サーバの検証が済んでいない
		/// </summary>
		Paid = 2,
	}

	private static AppConfig<int> s_pendingState = new AppConfig<int>(
		"PurchaseProcedure.PendingState", (int)PendingState.None, "購入手続きの段階");

	private static AppConfig<string> s_pendingShopCode = new AppConfig<string>(
		"PurchaseProcedure.PendingShopCode", string.Empty, "購入中のショップコード");

	/// <summary>
	/// 支払いに付けた識別子。The store hands it back with the payment, and it goes to the server
	/// as the purchase token.
	/// </summary>
	private static AppConfig<string> s_pendingPayload = new AppConfig<string>(
		"PurchaseProcedure.PendingPayload", string.Empty, "購入中の識別子");

	private IShopMainUI m_shopMain;

	private bool m_isBusy;

	private bool m_isAgeSelected;

	private MstShop.AgeRange m_age;

	/// <summary>
	/// 結果を受け取る画面
	/// </summary>
	public IShopMainUI shopMain
	{
		get { return m_shopMain; }
		set { m_shopMain = value; }
	}

	/// <summary>
	/// 手続きの途中（サーバ・ストアの答え待ち、または利用者の選択待ち）か
	/// </summary>
	public bool IsBusy
	{
		get { return m_isBusy; }
	}

	/// <summary>
	/// 前回の手続きが残っていないか調べる。A payment without the store's answer asks the screen
	/// to resume or cancel it (OnPurchaseFailure), a paid one without validation asks to validate
	/// now or later (OnValidationFailure); the procedure stays busy until the screen chooses.
	/// </summary>
	public void CheckPurchaseStatus()
	{
		m_isBusy = true;
		switch ((PendingState)s_pendingState.Value)
		{
			case PendingState.Paying:
				m_shopMain.OnPurchaseFailure();
				break;
			case PendingState.Paid:
				m_shopMain.OnValidationFailure();
				break;
			default:
				m_isBusy = false;
				m_shopMain.OnStatusCheckSucceeded();
				break;
		}
	}

	/// <summary>
	/// 年齢確認を出す。Without a store to pay at, the screen is told purchases are not allowed
	/// and onCancel runs instead.
	/// </summary>
	public void ShowAgeVerification(Action onFinished, Action onCancel)
	{
		if (!Gamemain.IsSoomlaInitialized)
		{
			m_shopMain.OnPurchaseNotAllowed();
			if (onCancel != null)
			{
				onCancel();
			}
			return;
		}

		var age = AgeVerification.Open(gameObject);
		age.OnAgeSelect = (MstShop.AgeRange range) =>
		{
			m_age = range;
			m_isAgeSelected = true;
			if (onFinished != null)
			{
				onFinished();
			}
		};
	}

	/// <summary>
	/// クリスタルの商品一覧を取る（表示順）。A failed request gives an empty list.
	/// </summary>
	public void LoadShopItems(Action<ShopItem[]> callback)
	{
		Server.Instance.ShopsList(
			(ShopsListResponse res) =>
			{
				callback(res.Data.FilterCrystals().OrderBySortOrder().ToArray());
			},
			() =>
			{
				callback(new ShopItem[0]);
			});
	}

	/// <summary>
	/// 商品を買う。The server first checks the monthly limit for the chosen age; over it, the
	/// server's message is shown and nothing is paid. Needs the age chosen in ShowAgeVerification.
	/// </summary>
	public void Purchase(ShopItem item)
	{
		if (m_isBusy)
		{
			return;
		}
		if (!m_isAgeSelected)
		{
			Debug.LogWarning("*** PurchaseProcedure: age not verified");
			return;
		}

		m_isBusy = true;
		Server.Instance.ShopsPreparePayment(item.Code, (int)m_age,
			(ShopsPreparePaymentResponse res) =>
			{
				s_pendingShopCode.Value = item.Code;
				s_pendingPayload.Value = Guid.NewGuid().ToString("N");
				s_pendingState.Value = (int)PendingState.Paying;
				StartPayment();
			},
			(string message, int errorCode) =>
			{
				OkDialog.Open(gameObject, "クリスタルショップ", message, () =>
				{
					m_isBusy = false;
				});
			},
			() =>
			{
				m_isBusy = false;
			});
	}

	/// <summary>
	/// 残っている商品の支払いをストアで行う（始める・再開する）。Paid goes on to the validation;
	/// unpaid drops the procedure and tells the screen the payment was cancelled.
	/// </summary>
	public void StartPayment()
	{
		m_isBusy = true;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		SoomlaStore.BuyMarketItem(s_pendingShopCode.Value, s_pendingPayload.Value);
	}

	private void OnMarketPurchase(string productId, string payload)
	{
		if (productId != s_pendingShopCode.Value || payload != s_pendingPayload.Value)
		{
			// Not the payment this procedure asked for; its own answer is still to come.
			return;
		}
		RemoveStoreHandlers();
		s_pendingState.Value = (int)PendingState.Paid;
		StartValidation();
	}

	private void OnMarketPurchaseCancelled(string productId)
	{
		if (productId != s_pendingShopCode.Value)
		{
			return;
		}
		RemoveStoreHandlers();
		ClearPending();
		m_isBusy = false;
		m_shopMain.OnPaymentCancelled();
	}

	private void RemoveStoreHandlers()
	{
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
	}

	/// <summary>
	/// 残っている支払いを取り消す
	/// </summary>
	public void AbortPayment()
	{
		ClearPending();
		m_isBusy = false;
	}

	/// <summary>
	/// 支払い済みの購入をサーバに検証させる。Only a paid purchase is sent; the crystals are the
	/// server's to give. A failed request leaves it pending and asks the screen again.
	/// </summary>
	public void StartValidation()
	{
		if ((PendingState)s_pendingState.Value != PendingState.Paid)
		{
			m_isBusy = false;
			return;
		}

		m_isBusy = true;
		Server.Instance.ShopsAfterPayment(s_pendingShopCode.Value, s_pendingPayload.Value, null, string.Empty,
			(ShopsAfterPaymentResponse res) =>
			{
				ClearPending();
				m_isBusy = false;
				m_shopMain.OnPurchaseSucceeded();
			},
			() =>
			{
				m_isBusy = false;
				m_shopMain.OnValidationFailure();
			});
	}

	/// <summary>
	/// 検証をあとにする。The paid purchase stays on the device for the next CheckPurchaseStatus.
	/// </summary>
	public void PendingPurchase()
	{
		m_isBusy = false;
	}

	/// <summary>
	/// 利用規約を開く
	/// </summary>
	public void OpenPolicy()
	{
		Application.OpenURL(ServerInfo.URLs.Policy);
	}

	/// <summary>
	/// 特定商取引法に基づく表示を開く
	/// </summary>
	public void OpenTransactionAct()
	{
		Application.OpenURL(ServerInfo.URLs.SpecificRule);
	}

	/// <summary>
	/// 資金決済法に基づく表示を開く
	/// </summary>
	public void OpenFundsTransferAct()
	{
		Application.OpenURL(ServerInfo.URLs.Settlement);
	}

	private static void ClearPending()
	{
		s_pendingState.Value = (int)PendingState.None;
		s_pendingShopCode.Value = string.Empty;
		s_pendingPayload.Value = string.Empty;
	}

	void OnDestroy()
	{
		RemoveStoreHandlers();
	}
}
