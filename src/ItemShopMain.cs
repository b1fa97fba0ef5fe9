/*
 * Shows shop products on a paged grid and handles their purchase. Update runs a state function
 * that first waits for user data with a princess, then loads owned princess items, then loads the
 * shop list. The list is filtered and sorted, owned products are marked sold out, and
 * CommonListController draws each page through ShowItemList. A purchase checks sale and discount
 * expiry against the list's fetch time, then the crystal balance, then asks for confirmation
 * before calling the server. The UI stays locked while any dialog is open.
 */
using Belrador.System.API;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;


public class ItemShopMain : BelradorUIMain
{
	/// @brief ウィンドウ
	[SerializeField]
	private UIRect m_window = null;
	/// @brief 商品表示用プレハブ
	[SerializeField]
	private GameObject m_itemPrefab = null;

	/// @brief 現在のページ表記
	[SerializeField]
	private UILabel m_pageLabel = null;
	/// @brief 前ページへ戻るボタン
	[SerializeField]
	private UIButton m_prevButton = null;
	/// @brief 次ページを読み込むボタン
	[SerializeField]
	private UIButton m_nextButton = null;
	/// @brief スクロールビュー
	[SerializeField]
	private UIScrollView m_scrollView = null;
	/// @brief 商品一覧グリッド
	[SerializeField]
	private UIGrid m_grid = null;
	/// @brief 購入確認ダイアログ
	[SerializeField]
	private YesNoDialog m_purchaseDialog = null;

	/// <summary>
	/// Read only when the controller is built in Awake.
	/// </summary>
	[SerializeField]
	private int m_itemsPerPage = 6;

	/// @brief リスト管理オブジェクト
	private CommonListController<ShopItem> m_listController;

	/// @brief 購入確認用メッセージのフォーマット
	private string m_purchaseDialogFormat;

	/// @brief 現在の処理ステート
	private System.Action m_currentState = null;
    /// @brief 商品一覧の取得日時
    private System.DateTime m_listDateTime;

	/// @brief ユーザー情報
	private User m_user;
	/// @brief 所持プリンセスアイテム一覧
	private PrincessesStorehouseResponse.PrincessItemInfo[] m_ownedItems;


	/// @copydoc BelradorUIMain::Awake()
	protected override void Awake()
	{
		base.Awake();

		// Captured before any purchase overwrites Description. Its {0} placeholder receives the
		// product name each time.
		m_purchaseDialogFormat = m_purchaseDialog.Description;

		m_listController = new CommonListController<ShopItem>(
			m_prevButton, m_nextButton,
			m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;
	}

	/// @copydoc BelradorUIMain::Start()
	protected override System.Collections.IEnumerator Start()
	{
		yield return StartCoroutine (base.Start ());

		// ステート関数の設定
		m_currentState = State_LoadUserInfo;
	}

	private void Update()
	{
		if (null != m_currentState)
		{
			m_currentState();
		}
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	private void State_LoadUserInfo()
	{
		// ユーザー情報の取得
		if (CommonUI.UserData == null) return;
		if (CommonUI.UserData.Princess == null) return;

		m_user = CommonUI.UserData;
		// Cleared before the request, so the storehouse is requested only once.
		m_currentState = null;

		// 所持アイテム一覧の取得
		DataManager.Instance.GetPrincessStorehouse(
			items =>
			{
				m_ownedItems = items;
				// Owned items are stored before the next state runs, so the sold-out check can use
				// them.
				m_currentState = State_LoadShopItems;
			});
	}

	private void State_LoadShopItems()
	{
		var user = CommonUI.UserData;
		var princessCode = user.Princess.MstPrincessCode;
		// 商品一覧の取得
		Server.Instance.ShopsList(
			// 取得正常時
			res =>
			{
				m_listDateTime = ServerDate.Now;
				var shopItems = res.Data
					.FilterItems()
					.FilterByPrincess(princessCode)
					.OrderBySortOrder()
					.ToArray();

				// 既に所持しているアイテムなら
				var disabledItems = shopItems
					.Where(
						shopItem => m_ownedItems.Any(
							owned => owned.MstItemCode == shopItem.MstItemCode))
					.ToArray();
				// 販売できない扱いにする
				foreach (var item in disabledItems) item.SoldOut = true;
				 
				// 商品一覧の設定
				m_listController.Initialize(shopItems, ShowItemList);
				CommonUIMain.Instance.ShowCommonUI(false, true, true, false);

				// クリスタル商店から戻った時は、中断した購入をもう一度（一度だけ）
				if (CommonUIMain.CurrentParameter is System.Action<BelradorUIMain>)
				{
					(CommonUIMain.CurrentParameter as System.Action<BelradorUIMain>)(this);
					// Cleared so a later reload does not repeat the resumed purchase.
					CommonUIMain.CurrentParameter = null;
				}
			},
			// 商品一覧の取得失敗時
			() =>
			{
				CommonUIMain.GotoNextScene("Home");
			});

		// Cleared right after the request is sent, so it goes out once even before the response
		// arrives.
		m_currentState = null;
    }

	private System.Collections.IEnumerator ShowItemList(int page, ShopItem[] pageItems)
	{
		// アイテム一覧のクリア
		GameObjectUtil.ClearGrid(m_grid);

        // エラー回避
        yield return null;

		// アイテムの一覧
		foreach (var item in pageItems)
		{
			// アイテム表示物体の生成
			var instance = Instantiate(m_itemPrefab) as GameObject;

			// グリッドへ追加
			m_grid.AddChild( instance.transform);
			// Resets scale, keeping entries at normal size when added to the grid.
			instance.transform.localScale = Vector3.one;

			var row = instance.GetComponent<ItemFrameController>();

			row.Item = item;
			row.FrameType = ItemFrameController.FrameTypeEnum.ItemShop;
			row.OnSubmit = OnPurchase;

			// エラー回避
			yield return null;
		}

		// 座標調整
		m_grid.Reposition();
		// スクロールポジションのリセット
		m_scrollView.ResetPosition();

		// ページ表記
		m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
 	}

	//! @brief UIをロックの共通処理
	private void LockUI()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		m_listController.IsLocked = true;
	}

	//! @brief UIロック解除の共通処理
	private void UnlockUI()
	{
		CommonUIMain.Instance.ShowCommonUI(false, true, true, false);
		m_listController.IsLocked = false;		
	}

	/// @brief 購入ボタンを押したときの処理
    /// @param[in] itemFrame 操作対象アイテムのフレーム
	private void OnPurchase(ItemFrameController itemFrame)
	{
		var shopItem = itemFrame.Item as ShopItem;

		var system = ServerDate.Now;
		// Catches a sale that ended after the list was fetched but at or before now. With the list
		// loaded at 10:00, a sale ending at 10:05 and the press at 10:06, the list is reloaded
		// instead of buying.
		if (m_listDateTime < shopItem.SaleEndDate && shopItem.SaleEndDate <= system) {
			LockUI();
			OkDialog.Open(gameObject,
				"アイテム購入",
				"選択したアイテムの販売期限が過ぎています。\n一覧を再度読み込みます。",
				() => {
                    UnlockUI();
                    m_currentState = State_LoadShopItems;
			    });
			return;
		}
		if (m_listDateTime < shopItem.DiscountSaleEndDate && shopItem.DiscountSaleEndDate <= system) {
			LockUI();
			OkDialog.Open(gameObject,
				"アイテム購入",
                "選択したアイテムの割引期限が過ぎています。\n一覧を再度読み込みます。",
				() => {
					UnlockUI();
                    m_currentState = State_LoadShopItems;
				});
			return;
		}

		// When crystals are short, the crystal shop gets a callback. On return it calls OnPurchase
		// again with the same frame on the returned screen, and the cast guards against a screen
		// of another type.
		if (m_user.Crystal < shopItem.Price) {
			LockUI();
			YesNoDialog.Open(gameObject,
			"クリスタル不足",
				"クリスタルが足りません。\nクリスタルを購入しますか？",
				// はいを押したらクリスタル商店へ
			() =>
			{
					UnlockUI();
					CommonUIMain.GotoNextScene("Crystalshop", afterBack: self => {
                    var itemShopMain = self as ItemShopMain;
                    if ( itemShopMain == null ) return;
                    itemShopMain.OnPurchase(itemFrame);
				});
			},
			() =>
			{
				UnlockUI();
			});
			return;
		}

		// 購入確認の表示
		m_purchaseDialog.Description = string.Format(m_purchaseDialogFormat, shopItem.Name);
		m_purchaseDialog.SetYesClicked(() =>
		{
			// 購入用API
			Server.Instance.ShopsPurchase(shopItem.Code,
				// 購入後の処理
				(ShopsPurchaseResponse res) =>
				{
                    Debug.Log("*** 購入完了: " + shopItem.Code);
					// ユーザー情報の更新
					CommonUI.ReloadUserStatus((user) =>
					{
						var reloaded = itemFrame.Item as ShopItem;
						// 原則一つしか買えないものなら販売終了扱いにする
						if (reloaded.MstItem.IsSingularItem) {
							reloaded.SoldOut = true;
							itemFrame.Item = reloaded;
						}
						UnlockUI();
					});
				});
		}, false);
		// キャンセルの場合
		m_purchaseDialog.SetNoClicked(() =>
		{
			UnlockUI();
		}, false);

		// Locked before the dialog shows. The Yes path unlocks after the user status reloads, and
		// the No path unlocks at once.
		LockUI();
		// 購入確認画面の表示
		m_purchaseDialog.Show();
	}
}
