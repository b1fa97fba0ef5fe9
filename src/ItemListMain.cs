/*
 * Lists the player's items on a paged grid and switches between two display modes, each a DispMode
 * entry with its own title, button text, list loader and switch animation. Start picks the first
 * mode from the scene parameter and sets a state function that Update runs each frame. Each state
 * clears itself so it runs once, and a loader's callback sets the next state. Loaders give the
 * list to CommonListController, which draws pages through DrawItemList. Mode switches and item use
 * lock the UI until their animation or dialogs finish, then reload the list.
 */
using Belrador.System.API;
using RSG;
using UnityEngine;
using System.Linq;

public class ItemListMain : BelradorUIMain
{
	/// <summary>
	/// Default page size, copied into the serialized m_itemsPerPage, which the inspector can
	/// override.
	/// </summary>
	private const int ITEMS_PER_PAGE = 6;

	/// <summary>
	/// Settings for one display mode: the texts shown, the loader, the mode to switch to and the
	/// animation that performs the switch.
	/// </summary>
	private class DispMode
	{
		public string Title;
		public string ButtonLabel;
		/// <summary>
		/// Called with the state to run once the list has loaded. Null leaves no state running
		/// afterwards.
		/// </summary>
		public System.Action<System.Action> GetListFunc;
		/// <summary>
		/// Only the NormalItem entry sets this. The Evolution entry keeps the enum default of 0,
		/// which is NormalItem, so switching from Evolution returns to NormalItem.
		/// </summary>
		public DispModeEnum DestDispMode;
		public System.Action ChangeAction;
	}

	private enum DispModeEnum
	{
		NormalItem,		//!< 通常アイテム
		Evolution,		//!< 進化素材
	}
	/// <summary>
	/// Filled in Awake, so the entries exist before Start looks up the first mode.
	/// </summary>
	private System.Collections.Generic.Dictionary<DispModeEnum, DispMode> m_dispModeSettings;

	[SerializeField, AssertNotNull]
	private UIRect m_window = null;

	/// @brief アイテム表示用プレハブ
	[AssertNotNull, SerializeField]
	private GameObject m_itemFramePrefab = null;

	/// @brief アイテム所持数キャプション
	[AssertNotNull, SerializeField]
	private UILabel m_itemCountCaption = null;
	/// @brief アイテム数表示
	[AssertNotNull, SerializeField]
	private UILabel m_itemCount = null;

	/// @brief ページ表記
	[SerializeField, AssertNotNull]
	private UILabel m_pageLabel = null;
	/// @brief 前ページへ戻るボタン
	[SerializeField, AssertNotNull]
	private UIButton m_prevButton = null;
	/// @brief 次ページを読み込むボタン
	[SerializeField, AssertNotNull]
	private UIButton m_nextButton = null;
	/// @brief アイテム一覧グリッド
	[SerializeField, AssertNotNull]
	private UIGrid m_grid = null;

	[AssertNotNull, SerializeField]
	private UILabel m_title = null;
	[AssertNotNull, SerializeField]
	private UIButton m_titleButton =  null;
	[SerializeField, AssertNotNull]
	private UILabel m_titleButtonLabel = null;

	[SerializeField, AssertNotNull]
	private TweenPosition m_tweenTitleSlideOutL = null;
	[AssertNotNull, SerializeField]
	private TweenPosition m_tweenTitleSlideInL = null;

	/// <summary>
	/// Read only when the list controller is built in Awake, so later changes do not alter the page
	/// size.
	/// </summary>
	[SerializeField]
	private int m_itemsPerPage = ITEMS_PER_PAGE;

	/// @brief リスト管理オブジェクト
	private CommonListController<IListItem> m_listController;

	/// @brief 現在の処理ステート
	private System.Action m_currentState = null;

	/// <summary>
	/// Only the normal item loader sets this. IsInitialized reports it.
	/// </summary>
	private bool m_initialized;

	private DispMode m_currentDispMode;

	/// アイテム一覧の左スライドアウト用トゥイーン
	private GameObject m_tweenSlideOutLeft;
	/// アイテム一覧の左スライドイン用トゥイーン
	private GameObject m_tweenSlideInLeft;


	/// @copydoc BelradorUIMain::Awake()
	protected override void Awake()
	{
		base.Awake();

		// The controller takes over the page buttons and the grid, and splits the list into pages
		// of m_itemsPerPage.
		m_listController = new CommonListController<IListItem>(
			m_prevButton, m_nextButton,
			m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;

		// Both tweens are based on the window's resting position and shifted by the panel width.
		// With the window at x=0 and a width of 960, slide-out moves it from 0 to -960 and
		// slide-in moves it from 960 to 0.
		Vector3 windowFrom = m_window.transform.localPosition;
		var panel = GetComponent<UIPanel>();
		m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
		var sol = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
		sol.from = Vector3.zero + windowFrom;
		sol.to = sol.from - new Vector3(panel.width, 0f);
		m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
		var sil = m_tweenSlideInLeft.GetComponent<TweenPosition>();
		sil.to = Vector3.zero + windowFrom;
		sil.from = sil.to + new Vector3(panel.width, 0f);

		m_dispModeSettings = new System.Collections.Generic.Dictionary<DispModeEnum, DispMode>
		{
			{ DispModeEnum.NormalItem, new DispMode
				{
					Title = "アイテム一覧",
					ButtonLabel = "進化素材一覧へ",
					DestDispMode = DispModeEnum.Evolution,
					GetListFunc = GetItemList_Impl,
					ChangeAction = () => {
						   // Locking first makes OnDispModeChange ignore presses until UnlockUI
						   // runs at the end of the window chain. The title tweens run alongside
						   // and do not affect the unlock.
						   LockUI();
						   TweenManager.PlayTween(m_window.gameObject, m_tweenSlideOutLeft, true, false, () => {
							   // Swaps the mode and schedules the reload while the window is off
							   // screen.
							   PrepareModeChange ();
							   m_itemCountCaption.gameObject.SetActive (false);
							   TweenManager.PlayTween (m_window.gameObject, m_tweenSlideInLeft, true, false, () => {
								   UnlockUI();
								}, isOffsetTweening: false);
						   }, isOffsetTweening: false);
						   TweenManager.PlayTween(m_title.gameObject, m_tweenTitleSlideOutL, true, false, () => {
							   PrepareTitleChange();
							   TweenManager.PlayTween(m_title.gameObject, m_tweenTitleSlideInL, true);
						   });
					   }
				} },
			{ DispModeEnum.Evolution, new DispMode
				{
					Title = "進化素材一覧",
					ButtonLabel = "アイテム一覧へ",
					GetListFunc = GetEvoItemList_Impl,
					ChangeAction = () => {
						LockUI();
						// Mirrors the normal-item switch: the slide-in source plays first and the
						// slide-out source second, both with false as the third argument, and the
						// count caption is shown again.
						TweenManager.PlayTween(m_window.gameObject, m_tweenSlideInLeft, false, false, () => {
							PrepareModeChange ();
							m_itemCountCaption.gameObject.SetActive (true);
							TweenManager.PlayTween (m_window.gameObject, m_tweenSlideOutLeft, false, false, () => {
								UnlockUI();
							}, isOffsetTweening: false);
						}, isOffsetTweening: false);
						TweenManager.PlayTween(m_title.gameObject, m_tweenTitleSlideInL, false, false, () => 
						{
							PrepareTitleChange ();
							TweenManager.PlayTween(m_title.gameObject, m_tweenTitleSlideOutL, false);
						});
					}
				} }
		};
	}

	/// @copydoc BelradorUIMain::Start()
    protected override System.Collections.IEnumerator Start()
	{
		yield return StartCoroutine (base.Start ());

		var action = CommonUIMain.CurrentParameter as string;
		// Only the string "Evolution" opens evolution mode. Null, any other string or a non-string
		// parameter opens normal items.
		if (action != null && "Evolution" == action) {
			m_currentDispMode = m_dispModeSettings [DispModeEnum.Evolution];
		} else {
			m_currentDispMode = m_dispModeSettings [DispModeEnum.NormalItem];
		}
		m_title.text = m_currentDispMode.Title;
		m_titleButtonLabel.text = m_currentDispMode.ButtonLabel;

		// ステート関数の設定
		m_currentState = State_Initialize;
	}

	private void Update()
	{
		// States reset m_currentState before doing work, so each one runs for a single frame
		// unless a callback sets it again.
		if (null != m_currentState)
		{
			m_currentState();
		}
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	//! @brief UIをロックの共通処理
	private void LockUI()
	{
		// IsLocked also serves as the busy flag that OnDispModeChange checks.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		m_listController.IsLocked = true;
	}

	//! @brief UIロック解除の共通処理
	private void UnlockUI()
	{
		ShowCommonUI();
		m_listController.IsLocked = false;		
	}

	protected override bool IsInitialized 
	{
		get {return m_initialized;}
	}

	public void OnDispModeChange()
	{
		// A press during a switch or an item use is dropped.
		if (m_listController.IsLocked)
		{
			return;
		} 
		m_currentDispMode.ChangeAction();
	}

	private void PrepareModeChange()
	{
		// The mode must change before the reload state runs, because GetItemList calls the current
		// mode's loader on the next Update.
		m_currentDispMode = m_dispModeSettings [m_currentDispMode.DestDispMode];

		GameObjectUtil.ClearGrid (m_grid);

		m_currentState = State_ReloadItemList;
	}

	private void PrepareTitleChange()
	{
		m_title.text = m_currentDispMode.Title;
		m_titleButtonLabel.text = m_currentDispMode.ButtonLabel;
	}

	//! @brief 最初の状態
	private void State_Initialize()
	{
		m_currentState = null;

		// The first load passes State_WaitUserData, so the common UI is shown once after the
		// initial list arrives.
		GetItemList(State_WaitUserData);
	}

	private void State_ReloadItemList()
	{
		m_currentState = null;

		// Passes null, so no state follows the reload. The caller that scheduled the reload
		// handles unlocking.
		GetItemList(null);
	}

	private void State_WaitUserData()
	{
		m_currentState = null;

		ShowCommonUI();
	}

	private void ShowCommonUI()
	{
		CommonUIMain.Instance.ShowCommonUI(false, true, true, false);
	}

	private void GetItemList(System.Action nextState)
	{
		m_currentDispMode.GetListFunc(nextState);
	}

	private void GetItemList_Impl(System.Action nextState)
	{
		// アイテム一覧の取得
		DataManager.Instance.GetItemList(
		(Belrador.System.API.ItemListResponse.ItemInfo[] itemInfo) => 
		{
			var items = itemInfo.ToItems();
			var itemListInfos = CreateItemListInfo( items );
			m_initialized = true;

			// Shows the number of distinct entries, not the total. For three items where two share
			// a code, this shows "2".
			m_itemCount.text = string.Format("{0}", itemListInfos.Length);		

			// 表示アイテム一覧の設定
			m_listController.Initialize(itemListInfos, DrawItemList);

			// Set after Initialize so the next state follows the list setup.
			m_currentState = nextState;
		},
		// アイテム一覧の取得に失敗したらホームに戻る
		() => 
		{
			CommonUIMain.GotoNextScene("Home");
		});     

	}

	private void GetEvoItemList_Impl(System.Action nextState)
	{
		// アイテム一覧の取得
		DataManager.Instance.GetEvolveMaterialList(
			(evoMaterials) => 
			{
				// Evolution mode always shows a count of 0.
				m_itemCount.text = "0";
				var itemListInfos = CreateEvoItemListInfo(evoMaterials);

				// 表示アイテム一覧の設定
				m_listController.Initialize(itemListInfos, DrawItemList);

				m_currentState = nextState;
			},
			// アイテム一覧の取得に失敗したらホームに戻る
			() => 
			{
				CommonUIMain.GotoNextScene("Home");
			});          
	}



	//! @brief アイテム表示
    System.Collections.IEnumerator DrawItemList(int page, IListItem[] pageItems)
    {
        // Drops any state still pending when drawing begins.
        m_currentState = null;

        // エラー回避
        yield return null;

        // アイテム一覧のクリア
		GameObjectUtil.ClearGrid (m_grid);

        // アイテムの一覧
        foreach (var item in pageItems)
        {
            // アイテムの生成
            var go = Instantiate(m_itemFramePrefab) as GameObject;

			// グリッドへ追加
			m_grid.AddChild(go.transform);
            go.transform.localScale = Vector3.one;

            // アイテムの設定
            var itemFrame = go.GetComponent<ItemFrameController>();
            itemFrame.Item = item;
			itemFrame.FrameType = ItemFrameController.FrameTypeEnum.ItemBox;
			// Each entry's submit button leads to UseItem with that entry's frame.
			itemFrame.OnSubmit = UseItem;
			itemFrame.SubmitButtonText = "使用する";

            // エラー回避
            yield return null;
        }

		// 座標調整
		m_grid.Reposition();

        // ページ表記
        m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
    }

	private void UseItem(ItemFrameController target)
	{
		var targetItem = target.Item as ItemInventory;
		var usable = targetItem.Item.MstItem.CreateUsableItem();

		// Every path after this unlocks: the not-usable dialog, the No button, a server failure,
		// or the after-use callback.
		LockUI();
		// 自身を使用できない場合
		if (!usable.CanUse)
		{
			usable.ShowNotUsableDialog(gameObject, UnlockUI);
			return;
		}
		// アイテム使用の確認
		YesNoDialog.Open(gameObject, 
			"アイテム使用",
			 "{0} を使用します。\nよろしいですか？".FormatWith(targetItem.Item.MstItem.Name),
			() =>
			{
				// アイテムの使用
				Server.Instance.ItemsUseItem( targetItem.Item.MstItemCode,
				(Belrador.System.API.ItemsUseItemResponse res) =>
				{
					// 使用後の処理
					usable.AfterUseItem(res, () => {
						UnlockUI();
						// A successful use reloads the list with the current mode's loader, so
						// counts reflect the item just used.
						m_currentState = State_ReloadItemList;
					});
				},
				() =>
				{
					UnlockUI();
				});
			},
			UnlockUI);
	}

	private IListItem[] CreateItemListInfo(Item[] items)
	{
		// Groups items by MstItemCode. Each entry starts at 0 and is incremented once per item, so
		// the codes A, A, B give A a count of 2 and B a count of 1.
		var dic = new System.Collections.Generic.Dictionary<string, IListItem>();
		foreach (var item in items)
		{
			if (!dic.ContainsKey(item.MstItemCode))
			{
				dic.Add(item.MstItemCode, new ItemInventory(item, 0));
			}

			var announce = dic[item.MstItemCode];
			++announce.Count;
		}

		return dic.Values.ToArray();
	}

	private IListItem[] CreateEvoItemListInfo(EvolveMaterial[] ownedMaterials)
	{
		// Sorts a copy in ascending order of MstEvolveMaterialCode, so the caller's array keeps
		// its order.
		var owned = new System.Collections.Generic.List<EvolveMaterial>(ownedMaterials);
		owned.Sort((EvolveMaterial a, EvolveMaterial b) => {
			return a.MstEvolveMaterialCode.CompareTo(b.MstEvolveMaterialCode);
		});
	
		var ret = owned.ConvertAll<IListItem>(evo => new EvoMaterialInventory(evo)).ToArray();

		return ret;
	}



}
