/*
 * Runs a dress-up screen in which the princess's hair style, dress and six accessory slots are
 * edited on a Live2D model and then saved to the server. A small state machine drives it:
 * InitialDisplay sets State_InitPrincess, Update runs m_currentState each frame, and each state
 * either hands off to the next state or clears it to stop. Three EquippedItems snapshots are
 * shared across the class: the current edit, the state at entry (used to detect unsaved changes),
 * and the master defaults found among owned items. Items must be assigned before InitialDisplay,
 * because the default snapshot and every list filter read m_ownedItems. m_exclusive is locked at
 * init and released once a page of items has been drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Belrador.System.API;
using Belrador.System.Exception;

/// <summary>
/// ドレスアップ画面
/// </summary>
[DefaultInactive]
public class DressupPanelMain : BelradorUIPanel
{
    private const string BUTTON_NORMAL = "PartsButton_N";
    private const string BUTTON_SELECT = "PartsButton_P";

    /// <summary>
    /// Page size handed to CommonListController in Awake; it is read only there, so changing it
    /// later has no effect on paging.
    /// </summary>
    [SerializeField, AssertNotNull]
    private int m_itemsPerPage;

    /// <summary>
    /// Used as the swipe area for page flicks in the list controller.
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIRect m_window;
    [SerializeField, AssertNotNull]
    private UIButton m_hairButton;
    /// <summary>
    /// Each tab has a normal and a pressed button; State_UpdateButtonState shows exactly one of
    /// each pair, and both buttons call the same handler.
    /// </summary>
    [SerializeField, AssertNotNull]
    private UIButton m_hairButtonPressed;
    [SerializeField, AssertNotNull]
    private UIButton m_dressButton;
    [SerializeField, AssertNotNull]
    private UIButton m_dressButtonPressed;
    [SerializeField, AssertNotNull]
    private UIButton m_accessoryButton;
    [SerializeField, AssertNotNull]
    private UIButton m_accessoryButtonPressed;
    [SerializeField, AssertNotNull]
    private L2DPrincessController m_princess;
    [SerializeField, AssertNotNull]
    private UIButton m_prevButton;
    [SerializeField, AssertNotNull]
    private UIButton m_nextButton;
    [SerializeField, AssertNotNull]
    private UIScrollView m_scrollView;
    [SerializeField, AssertNotNull]
    private UIGrid m_itemGrid;
    [SerializeField, AssertNotNull]
    private UILabel m_pageLabel;
    [SerializeField, AssertNotNull]
    private GameObject m_itemPrefab;

    /// <summary>
    /// Shown by OnClick_Default before the current outfit is replaced with the default one.
    /// </summary>
    [SerializeField, AssertNotNull]
    private YesNoDialog m_confirmDefault;

    /// <summary>
    /// Returned through ConfirmDialog, so the base panel uses it when IsNeedConfirm reports unsaved
    /// changes.
    /// </summary>
    [SerializeField, AssertNotNull]
    private YesNoDialog m_confirmDiscardChanges;

    // 排他制御
    private ExclusiveAction m_exclusive = new ExclusiveAction();

    // 初期編成中のアイテム
    private EquippedItems m_initialEquipped;

    // 装備中のアイテム
    private EquippedItems m_equippedItems;

    // デフォルトのアイテム
    private EquippedItems m_defaultEquipped;

    // リスト
    private CommonListController<Item> m_listController;


    /// <summary>
    /// Reset to false by State_InitPrincess and set to true only in the save response callback, so
    /// readers can tell whether this visit reached the server.
    /// </summary>
    public bool IsSaved
    {
        get;
        set;
    }

    /// <summary>
    /// Reset to 0 at init and filled from the save response; it stays 0 when the player leaves
    /// without changes.
    /// </summary>
    public int CoordinationDiff
    {
        get;
        set;
    }
    
    /// <summary>
    /// Wires the dialogs, the pager and the tab buttons once per component lifetime; the state
    /// machine does the list setup later.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_confirmDefault.ParentPanel = this;
        m_confirmDiscardChanges.ParentPanel = this;

        m_listController = new CommonListController<Item>(
            m_prevButton,
            m_nextButton,
            m_itemGrid,
            m_itemsPerPage);

        // Limits swipe paging to the window area rather than the whole screen.
        m_listController.SwipeAreaRect = m_window;


        // Tab clicks are wrapped by m_exclusive, the same object locked during init and unlocked
        // after a page is drawn. The pressed button also calls the handler, so clicking the active
        // tab reloads its list.
        EventDelegate.Set(m_hairButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Hair));
        EventDelegate.Set(m_hairButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Hair));

        EventDelegate.Set(m_dressButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Dress));
        EventDelegate.Set(m_dressButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Dress));

        EventDelegate.Set(m_accessoryButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Accessory));
        EventDelegate.Set(m_accessoryButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Accessory));
    }

    /// <summary>
    /// Drives the state machine. Handlers only set m_currentState, so the real work runs on the
    /// next frame, and a state that leaves itself unchanged runs again each frame.
    /// </summary>
    private void Update()
    {
        // ステートに応じた処理
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    private void OnDisable()
    {
        // Releases the list controller's handlers when the panel is disabled; the list is built
        // again through its Initialize call in the list states.
        m_listController.DetachEventHandler();
    }

    private void DoConfirmDefault()
    {
    }

    /// <summary>
    /// UIシステムのロック
    /// </summary>
    private void LockUI()
    {
        // Used while a yes/no dialog is open: it stops paging and hides the footer and status bar
        // so only the dialog takes input.
        m_listController.IsLocked = true;
        CommonUIMain.Instance.HideCommonUI(hideFooter: true, hideStatus: true);
    }

    /// <summary>
    /// UIシステムのロック解除
    /// </summary>
    private void UnlockUI()
    {
        // Restores the footer and back button but keeps the status bar and system menu hidden,
        // then re-enables paging.
        CommonUIMain.Instance.ShowCommonUI(showFooter: true, showStatus: false, showBackButton: true, showSysMenuButton: false);
        m_listController.IsLocked = false;
    }

    #region ■ State ■
    /// <summary>
    /// 初期化
    /// </summary>
    private void State_InitPrincess()
    {
        // 排他制御
        m_exclusive.Lock();

        // 状態を初期化
        IsSaved = false;
        // Snapshots are rebuilt below, so a second InitialDisplay starts a fresh editing session.
        CoordinationDiff = 0;

        // プリンセスオブジェクトを取得。
        var princess = DataManager.Instance.User.Princess;

        // On a missing princess the method returns with m_currentState unchanged, so it runs again
        // on the next frame until princess data exists, and m_equippedItems stays null until then.
        if (princess == null)
        {
            // Princessがいないのはあり得ないけどさすがにexceptionは危険？
            return;
        }
        // 着脱中のデータ
        m_equippedItems = new EquippedItems(princess);
        // 着脱中のデータ（初期）
        m_initialEquipped = new EquippedItems(m_equippedItems);

        // 着脱中のデータ（所持品からデフォルト）
        m_defaultEquipped = new EquippedItems(princess, m_ownedItems);

        // ステートの変更
        m_currentState = State_UpdateButtonState;
    }

    /// <summary>
    /// ボタンの状態更新
    /// </summary>
    private void State_UpdateButtonState()
    {
        // m_currentDressupType starts as HairStyle, the enum's first value, so the first pass
        // after init shows the hair tab. For example, after OnClick_Dress this shows the pressed
        // dress button and the normal hair and accessory buttons.
        switch (m_currentDressupType)
        {
            case DressupType.HairStyle:
                m_hairButton.gameObject.SetActive(false);
                m_hairButtonPressed.gameObject.SetActive(true);
                m_dressButton.gameObject.SetActive(true);
                m_dressButtonPressed.gameObject.SetActive(false);
                m_accessoryButton.gameObject.SetActive(true);
                m_accessoryButtonPressed.gameObject.SetActive(false);

                // The list itself is built on the following frame by State_ShowHairList.
                m_currentState = State_ShowHairList;

                break;

            case DressupType.Dress:
                m_hairButton.gameObject.SetActive(true);
                m_hairButtonPressed.gameObject.SetActive(false);
                m_dressButton.gameObject.SetActive(false);
                m_dressButtonPressed.gameObject.SetActive(true);
                m_accessoryButton.gameObject.SetActive(true);
                m_accessoryButtonPressed.gameObject.SetActive(false);

                m_currentState = State_ShowDressList;
                break;

            case DressupType.Accessory:
                m_hairButton.gameObject.SetActive(true);
                m_hairButtonPressed.gameObject.SetActive(false);
                m_dressButton.gameObject.SetActive(true);
                m_dressButtonPressed.gameObject.SetActive(false);
                m_accessoryButton.gameObject.SetActive(false);
                m_accessoryButtonPressed.gameObject.SetActive(true);

                m_currentState = State_ShowAccessoryCategory;
                break;

            // Unlocks first so that throwing on an unknown type does not leave the tab buttons
            // blocked.
            default:
                m_exclusive.Unlock();
                throw new ApplicationError("対応していないドレスアップ種別:" + m_currentDressupType);
        }
    }

    /// <summary>
    /// 髪一覧表示
    /// </summary>
    private void State_ShowHairList()
    {
        // Cleared first so the list is initialized only once; ShowItemList later unlocks
        // m_exclusive after the page is drawn.
        m_currentState = null;

        var list = GetHairList();

        // Hair, dress and the category list have no fixed clear button; only the accessory slot
        // lists set one.
        m_listController.FixedItem = null;
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// ドレス一覧表示
    /// </summary>
    private void State_ShowDressList()
    {
        m_currentState = null;

        var list = GetDressList();

        m_listController.FixedItem = null;
        m_listController.Initialize(list, ShowItemList);
    }


    /// <summary>
    /// アクセサリカテゴリ表示
    /// </summary>
    private void State_ShowAccessoryCategory()
    {
        m_currentState = null;

        var list = GetAccessoryCategoryList();

        m_listController.FixedItem = null;
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ（リセットボタン）の作成
    /// </summary>
    /// <param name="clearFunc">クリアの処理</param>
    /// <returns></returns>
    private AccessoryCategory CreateClearButton(Action clearFunc)
    {
        // Builds a pseudo-item from AccessoryCategory. Because OnItemSelect treats category items
        // only by calling OnClickFunc, a click on it marks nothing selected, writes no equipment
        // history and plays no sound.
        return new AccessoryCategory(
            "はずす",
            "CLEAR",
            () =>
            {
                // The slot is emptied before the code list is rebuilt, so the rebuilt list no
                // longer contains that slot's code.
                clearFunc();

                var codeList = m_equippedItems.GetAccessoryList();

                // All accessory codes are sent together, not just the cleared slot, and the model
                // is then reloaded to show the change.
                m_princess.Live2DModel.SetAccessories(codeList);
                m_princess.Live2DModel.ReloadModel();
            }
        );
    }
    
    /// <summary>
    /// アクセサリ：カチューシャ一覧表示
    /// </summary>
    private void State_ShowAccessoryHeadband()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Headband);

        // Each accessory slot list follows this same pattern: a pinned clear button that resets
        // only its own slot, with owned items of that type listed after it.
        m_listController.FixedItem = CreateClearButton(() =>
        {
            m_equippedItems.Headband = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ：髪飾り一覧表示
    /// </summary>
    private void State_ShowAccessoryHairband()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Hairband);

        m_listController.FixedItem = CreateClearButton(() =>
        {
            m_equippedItems.Hairband = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ：めがね一覧表示
    /// </summary>
    private void State_ShowAccessoryGlasses()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Glasses);

        m_listController.FixedItem = CreateClearButton(() =>
        {
            m_equippedItems.Glasses = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ：イアリング一覧表示
    /// </summary>
    private void State_ShowAccessoryEarring()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Earring);

        m_listController.FixedItem = CreateClearButton(() =>
        {
            m_equippedItems.Earring = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ：ネックレス一覧表示
    /// </summary>
    private void State_ShowAccessoryNecklace()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Necklace);

        m_listController.FixedItem = CreateClearButton(() =>
        {
            m_equippedItems.Necklace = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// アクセサリ：ブローチ一覧表示
    /// </summary>
    private void State_ShowAccessoryBroach()
    {
        m_currentState = null;

        var list = GetAccessoryList(MstItem.AccessoryTypeEnum.Broach);

        m_listController.FixedItem = CreateClearButton(() =>
        {
            // The property is spelled Brooch while the enum value is Broach; both refer to the
            // same slot here.
            m_equippedItems.Brooch = Item.NULL_ITEM;
        });
        m_listController.Initialize(list, ShowItemList);
    }

    /// <summary>
    /// 選択中アイテム更新
    /// </summary>
    private void State_ShowSelected()
    {
        // Refreshes the selection marks on the frames already in the grid without rebuilding them,
        // then releases the exclusive lock.
        m_currentState = null;

        foreach (Transform child in m_itemGrid.GetChildList())
        {
            var frame = child.gameObject.GetComponent<ButtonFrameController>();

            // カテゴリーではなくアイテム
            if (frame.Item.GetType() != typeof(AccessoryCategory))
            {
                // Matching is by item code through EquippedItems.Contains, so any owned item whose
                // code is equipped shows as selected.
                frame.IsSelected = m_equippedItems.Contains(frame.Item);
            }
        }

        m_exclusive.Unlock();
    }
    #endregion


    /// <summary>
    /// Called by CommonListController for each page it shows. It yields one frame after clearing
    /// and one after each instance, so a page of 6 items takes 7 frames before the grid is
    /// repositioned.
    /// </summary>
    private IEnumerator ShowItemList(int page, Item[] pageItems)
    {
        GameObjectUtil.ClearGrid(m_itemGrid);

        // Waits a frame after ClearGrid before adding the new children to the grid.
        yield return null;
        foreach (var item in pageItems)
        {
            var instance = Instantiate(m_itemPrefab) as GameObject;
            var frame = instance.GetComponent<ButtonFrameController>();
            frame.Item = item;
            m_itemGrid.AddChild(instance.transform);
            // Position and scale are reset after AddChild so the prefab sits at the grid's own
            // scale before Reposition lays it out.
            instance.transform.localPosition = Vector2.zero;
            instance.transform.localScale = Vector2.one;

            // カテゴリーでないアイテムは、選択されているか判断する。
            if (item.GetType() != typeof(AccessoryCategory))
            {
                // Category and clear-button entries never carry a selected mark.
                frame.IsSelected = m_equippedItems.Contains(item);
            }

            // 選択時のイベント
            frame.OnItemSelect = OnItemSelect;

            yield return null;
        }
        m_itemGrid.Reposition();
        // Shows the current page over the last page, for example "2/5".
        m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
        // Releases the lock taken for the tab change, so another tab click is accepted only once
        // this page is fully drawn.
        m_exclusive.Unlock();
    }

    /// <summary>
    /// アイテム選択時の処理
    /// </summary>
    /// <param name="frame"></param>
    private void OnItemSelect(ButtonFrameController frame)
    {
        // Handles both real items and category entries; only real items change the outfit, write
        // history and play the select sound.
        var item = frame.Item;

        Debug.Log(item.MstItem.Name);

        // 選択中を全部外す
        ClearSelection();

        // アクセサリカテゴリ以外の場合
        if (item.GetType() != typeof (AccessoryCategory))
        {
            // 選択したアイテムだけ選択状態にする
            frame.IsSelected = true;
        }

        // アクセサリカテゴリの場合
        if (item is AccessoryCategory)
        {
            // カテゴリーの選択処理
            (item as AccessoryCategory).OnClickFunc();
        }
        else
        {
            // アクセサリーかどうか
            if (item.MstItem.ItemType == 4)
            {
                // アクセサリの着脱
                switch (item.MstItem.AccessoryType)
                {
                    // Maps the master AccessoryType value onto one of the six slots; the slot is
                    // set first, and the model is then given the full accessory list.
                    case 1:
                        m_equippedItems.Earring = item;
                        break;
                    case 2:
                        m_equippedItems.Necklace = item;
                        break;
                    case 3:
                        m_equippedItems.Hairband = item;
                        break;
                    case 4:
                        m_equippedItems.Glasses = item;
                        break;
                    case 5:
                        m_equippedItems.Headband = item;
                        break;
                    case 6:
                        m_equippedItems.Brooch = item;
                        break;
                    default:
                        // An unmapped accessory type throws before the model or history is
                        // touched.
                        throw new NotSupportedException();
                }

                // The list is rebuilt from every slot, so an accessory in one slot replaces only
                // that slot's code.
                var codeList = m_equippedItems.GetAccessoryList();

                Debug.Log("*** codes: " + codeList.ToArray().ToStrings().Join(","));


                m_princess.Live2DModel.SetAccessories(codeList);
                m_princess.Live2DModel.ReloadModel();
            }
            else if (item.MstItem.ItemType == 5)
            {
                // The PartsType values 1 and 2 here are the same ones GetHairList and GetDressList
                // filter on, so items from those lists always reach one of these two branches.
                if (item.MstItem.PartsType == 1)
                {
                    // 髪型
                    m_princess.Live2DModel.SetHairStyle(item.MstItemCode);
                    m_princess.Live2DModel.ReloadModel();

                    m_equippedItems.HairStyle = item;
                }
                else if (item.MstItem.PartsType == 2)
                {
                    // ドレス
                    m_princess.Live2DModel.SetDress(item.MstItemCode);
                    m_princess.Live2DModel.ReloadModel();

                    m_equippedItems.Dress = item;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            else
            {
                // Any other ItemType throws, so history and sound below run only for items that
                // were applied.
                throw new NotSupportedException();
            }

            //着用ログ用
            EquipmentHistory.AddEquipped(item.MstItemCode);

            // アイテム選択音
            SoundManager.Instance.PlaySE("SE_020");
        }
    }

    /// <summary>
    /// 選択中を全解除
    /// </summary>
    private void ClearSelection()
    {
        // Clears every frame in the current grid, including category entries, before the chosen
        // item alone is marked.
        foreach (Transform child in m_itemGrid.GetChildList())
        {
            var frame = child.gameObject.GetComponent<ButtonFrameController>();

            frame.IsSelected = false;
        }
    }


    private Item[] GetHairList()
    {
        Debug.Log("GetHairList");
        // Filters owned items by PartsType 1; with no Items assigned the array is empty and the
        // page shows no entries.
        return Array.FindAll(m_ownedItems, delegate(Item item)
        {
            return item.MstItem.PartsType == 1;
        });
    }

    private Item[] GetDressList()
    {
        return Array.FindAll(m_ownedItems, delegate(Item item)
        {
            return item.MstItem.PartsType == 2;
        });
    }

    /// <summary>
    /// Tag for the back-button behaviors pushed when a subcategory is opened; tab, default and save
    /// clicks remove them by this tag.
    /// </summary>
    private const string TAG_CATEGORY = "category";

    private Item[] GetAccessoryCategoryList()
    {
        // Back from a slot list returns to the category list by repeating the Accessory tab path;
        // the cancel argument is not used.
        Action<Action> backButtonFunc = (Action cancel) =>
        {
            m_currentDressupType = DressupType.Accessory;
            m_currentState = State_UpdateButtonState;
        };

        var items = new List<Item>();
        // Six category entries in a fixed order. Each pushes the back behavior and then schedules
        // its slot list for the next frame.
        items.Add(new AccessoryCategory("イヤリング", "CATE_EARRING",
            () =>
            {
                Debug.Log("*** earring");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);

                m_currentState = State_ShowAccessoryEarring;
            }
            ));

        items.Add(new AccessoryCategory("ネックレス", "CATE_NECKLACE",
            () =>
            {
                Debug.Log("*** necklace");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
                m_currentState = State_ShowAccessoryNecklace;
            }
            ));

        items.Add(new AccessoryCategory("髪飾り", "CATE_HAIRBAND",
            () =>
            {
                Debug.Log("*** hairband");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
                m_currentState = State_ShowAccessoryHairband;
            }
            ));
        
        items.Add(new AccessoryCategory("メガネ", "CATE_GLASSES",
            () =>
            {
                Debug.Log("*** glasse");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
                m_currentState = State_ShowAccessoryGlasses;
            }
            ));
        
        items.Add(new AccessoryCategory("カチューシャ", "CATE_HEADBAND",
            () =>
            {
                Debug.Log("*** headband");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
                m_currentState = State_ShowAccessoryHeadband;
            }
            ));
        
        items.Add(new AccessoryCategory("ブローチ", "CATE_BROOCH",
            () =>
            {
                Debug.Log("*** broach");
                CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
                m_currentState = State_ShowAccessoryBroach;
            }
            ));

        return items.ToArray();
    }

    private Item[] GetAccessoryList(MstItem.AccessoryTypeEnum type)
    {
        // Compares the item's integer AccessoryType with the enum value cast to int, so both must
        // share the same numbering.
        return Array.FindAll(m_ownedItems, delegate (Item item)
        {
            return item.MstItem.AccessoryType == (int) type;
        });
    }

    /// <summary>
    /// Starts as an empty array so that the filters and FindItemByCode work before Items is
    /// assigned.
    /// </summary>
    private Item[] m_ownedItems = new Item[0];

    /// <summary>
    /// Write-only; assigning it does not refresh a list already on screen, so it must be set before
    /// InitialDisplay.
    /// </summary>
    public Item[] Items
    {
        set
        {
            m_ownedItems = value;
        }
    }

    /// <summary>
    /// Only schedules init; the work happens on the next Update while the panel is active.
    /// </summary>
    public void InitialDisplay()
    {
        m_currentState = State_InitPrincess;
    }

    // ドレスアップ種別
    enum DressupType
    {
        /// <summary>
        /// HairStyle is value 0 and therefore the starting tab.
        /// </summary>
        HairStyle,
        Dress,
        Accessory,
    }

    // カレント種別
    private DressupType m_currentDressupType;

    // ステート
    private Action m_currentState;

    #region event
    public void OnClick_Hair()
    {
        // Drops any back behavior pushed by a category, so back no longer returns to a category
        // list after the tab changes.
        CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);

        m_currentDressupType = DressupType.HairStyle;
        m_currentState = State_UpdateButtonState;
    }

    public void OnClick_Dress()
    {
        CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);

        m_currentDressupType = DressupType.Dress;
        m_currentState = State_UpdateButtonState;
    }

    public void OnClick_Accessory()
    {
        CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);

        m_currentDressupType = DressupType.Accessory;
        m_currentState = State_UpdateButtonState;
    }

    public void OnClick_Default()
    {
        CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);

        // Nothing happens, and no dialog is shown, when the outfit already matches the default.
        if (m_equippedItems.IsChanged(m_defaultEquipped))
        {
            // 初期化します。よろしいですか？ （「はい/いいえ」ダイアログ表示）
            m_confirmDefault.SetYesClicked(new EventDelegate.Callback(() =>
            {
                // A copy is made so later edits never change m_defaultEquipped, which keeps
                // Default reusable.
                m_equippedItems = new EquippedItems(m_defaultEquipped);

                // プリンセスにセット
                m_princess.Live2DModel.SetAccessories(m_equippedItems.GetAccessoryList());
                m_princess.Live2DModel.SetHairStyle(m_equippedItems.HairStyle.MstItemCode);
                m_princess.Live2DModel.SetDress(m_equippedItems.Dress.MstItemCode);
                // プリンセスへ反映
                m_princess.Live2DModel.ReloadModel();

                // Rebuilds the current tab's list so the selection marks match the default outfit.
                m_currentState = State_UpdateButtonState;

                UnlockUI();
            }));

            m_confirmDefault.SetNoClicked(new EventDelegate.Callback(() =>
            {
                UnlockUI();
            }));

            // Both dialog callbacks call UnlockUI, so the UI is locked for exactly as long as the
            // dialog is open.
            LockUI();
            m_confirmDefault.Show(null);
        }
    }

    public void OnClick_Save()
    {
        CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);

        // 変更があったかのチェック
        if (m_equippedItems.IsChanged(m_initialEquipped))
        {
            // 送る
            var req = new PrincessEquipment();
            // Empty slots are left unset in the request instead of being sent as NULL_ITEM ids.
            if (m_equippedItems.Earring != Item.NULL_ITEM)
            {
                req.Earing = m_equippedItems.Earring.Id;
            }
            if (m_equippedItems.Necklace != Item.NULL_ITEM)
            {
                req.Necklace = m_equippedItems.Necklace.Id;
            }
            if (m_equippedItems.Hairband != Item.NULL_ITEM)
            {
                req.Hairband = m_equippedItems.Hairband.Id;
            }
            if (m_equippedItems.Glasses != Item.NULL_ITEM)
            {
                req.Glasses = m_equippedItems.Glasses.Id;
            }
            if (m_equippedItems.Headband != Item.NULL_ITEM)
            {
                req.Headband = m_equippedItems.Headband.Id;
            }
            if (m_equippedItems.Brooch != Item.NULL_ITEM)
            {
                req.Broach = m_equippedItems.Brooch.Id;
            }
            if (m_equippedItems.HairStyle != Item.NULL_ITEM)
            {
                req.Hairstyle = m_equippedItems.HairStyle.Id;
            }
            if (m_equippedItems.Dress != Item.NULL_ITEM)
            {
                req.Dress = m_equippedItems.Dress.Id;
            }

            // ooparts は変わらない
            req.Oparts = DataManager.Instance.User.Princess.Ooparts.ItemId;

            Server.Instance.PrincessesEquip(req,
                delegate (PrincessesEquipResponse res)
                {
                    Debug.Log("res : " + res);

                    IsSaved = true;
                    CoordinationDiff = res.Data.CoordinationDiff;

                    // Replacing the entry snapshot makes IsNeedConfirm return false, so
                    // ExecuteBack leaves without the discard prompt.
                    m_initialEquipped = new EquippedItems(m_equippedItems);

                    CommonUIMain.Instance.ExecuteBack();
                }
            );
            }
            else
            {
                //ドレスアップの変更がなかったら何もせずに戻る
                CommonUIMain.Instance.ExecuteBack();
            }

    }
    #endregion

    public override bool IsNeedConfirm()
    {
        // Overridden so the base panel asks for confirmation only when the outfit differs from the
        // one at entry or after the last save.
        return m_equippedItems.IsChanged(m_initialEquipped);
    }

    public override YesNoDialog ConfirmDialog
    {
        get { return m_confirmDiscardChanges; }
    }
    
    public override void BeforeConfirm()
    {
        // Locks the UI while the discard dialog from ConfirmDialog is shown; AfterConfirm undoes
        // it.
        LockUI();
    }

    public override void AfterConfirm()
    {
        UnlockUI();
    }

    /// <summary>
    /// Restores only the Live2D model from the entry snapshot; m_equippedItems is replaced the next
    /// time State_InitPrincess runs.
    /// </summary>
    public override void DiscardChanges()
    {
        DebugCommon.Trace("init: " + m_initialEquipped);
        var model = m_princess.Live2DModel;
        model.SetAccessories(m_initialEquipped.GetAccessoryList());
        model.SetHairStyle(m_initialEquipped.HairStyle.MstItemCode);
        model.SetDress(m_initialEquipped.Dress.MstItemCode);
        model.ReloadModel();
    }

    /// <summary>
    /// アイテム着脱の保持
    /// </summary>
    private class EquippedItems
    {
        /// <summary>
        /// Every slot starts as Item.NULL_ITEM, so Contains, GetAccessoryList and IsChanged read
        /// MstItemCode without checking for null.
        /// </summary>
        public Item Earring = Item.NULL_ITEM;

        public Item Necklace = Item.NULL_ITEM;

        public Item Hairband = Item.NULL_ITEM;

        public Item Glasses = Item.NULL_ITEM;

        public Item Headband = Item.NULL_ITEM;

        public Item Brooch = Item.NULL_ITEM;

        public Item Dress = Item.NULL_ITEM;

        public Item HairStyle = Item.NULL_ITEM;

        /// <summary>
        /// プリンセス情報から生成
        /// </summary>
        /// <param name="pri"></param>
        public EquippedItems(Princess pri)
        {
            // A slot the princess has empty keeps NULL_ITEM; a filled slot is converted with
            // ToItem.
            if (pri.Earing != null)
            {
                Earring = pri.Earing.ToItem();
            }

            if (pri.Necklace != null)
            {
                Necklace = pri.Necklace.ToItem();
            }

            if (pri.Hairband != null)
            {
                Hairband = pri.Hairband.ToItem();
            }

            if (pri.Glasses != null)
            {
                Glasses = pri.Glasses.ToItem();
            }

            if (pri.Headband != null)
            {
                Headband = pri.Headband.ToItem();
            }

            if (pri.Broach != null)
            {
                Brooch = pri.Broach.ToItem();
            }

            if (pri.Dress != null)
            {
                Dress = pri.Dress.ToItem();
            }

            if (pri.Hairstyle != null)
            {
                HairStyle = pri.Hairstyle.ToItem();
            }
        }

        /// <summary>
        /// Equippeditemsから生成
        /// </summary>
        public EquippedItems(EquippedItems source)
        {
            // Copies slot references, so snapshots share Item objects, but assigning a slot in one
            // snapshot never changes another.
            Earring = source.Earring;
            Necklace = source.Necklace;
            Hairband = source.Hairband;
            Glasses = source.Glasses;
            Headband = source.Headband;
            Brooch = source.Brooch;
            Dress = source.Dress;
            HairStyle = source.HairStyle;
        }

        /// <summary>
        /// プリンセス情報と所持品から生成（デフォルト用）
        /// </summary>
        /// <param name="princess"></param>
        /// <param name="ownedItems"></param>
        public EquippedItems(Princess princess, Item[] ownedItems)
        {
            // Takes the master defaults for this princess and looks each one up among the owned
            // items by its item code.
            MstPrincess m = princess.MstPrincess;

            if (m.DefaultEarring != null)
            {
                Earring = ownedItems.FindItemByCode(m.DefaultEarring.MstItemCode);
            }

            if (m.DefaultNecklace != null)
            {
                Necklace = ownedItems.FindItemByCode(m.DefaultNecklace.MstItemCode);
            }

            if (m.DefaultHairband != null)
            {
                Hairband = ownedItems.FindItemByCode(m.DefaultHairband.MstItemCode);
            }

            if (m.DefaultGlasses != null)
            {
                Glasses = ownedItems.FindItemByCode(m.DefaultGlasses.MstItemCode);
            }

            if (m.DefaultHeadband != null)
            {
                Headband = ownedItems.FindItemByCode(m.DefaultHeadband.MstItemCode);
            }

            if (m.DefaultBroach != null)
            {
                Brooch = ownedItems.FindItemByCode(m.DefaultBroach.MstItemCode);
            }

            if (m.DefaultDress != null)
            {
                Dress = ownedItems.FindItemByCode(m.DefaultDress.MstItemCode);
            }

            if (m.DefaultHairStyle != null)
            {
                HairStyle = ownedItems.FindItemByCode(m.DefaultHairStyle.MstItemCode);
            }
        }

        /// <summary>
        /// アクセサリの着脱コードリストを取得
        /// </summary>
        /// <returns></returns>
        public List<string> GetAccessoryList()
        {
            // The codes go in a fixed order: earring, necklace, hairband, glasses, headband,
            // brooch. Dress and hair are not included because they are set on the model
            // separately.
            var lst = new List<string>();

            lst.Add(Earring.MstItemCode);
            lst.Add(Necklace.MstItemCode);
            lst.Add(Hairband.MstItemCode);
            lst.Add(Glasses.MstItemCode);
            lst.Add(Headband.MstItemCode);
            lst.Add(Brooch.MstItemCode);

            // Null codes from empty slots are dropped; for example, with only the necklace and
            // brooch filled the list holds two codes.
            return lst.FindAll(s => s != null);
        }

        /// <summary>
        /// アイテムが装備に含まれるかどうか
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(Item item)
        {
            // An item without a code never counts as equipped, so it cannot match an empty slot
            // through an equal code.
            if (string.IsNullOrEmpty(item.MstItemCode))
            {
                return false;
            }

            // Matches by code, not by reference, so any owned item sharing an equipped code counts
            // as equipped in any slot.
            if (Earring.MstItemCode == item.MstItemCode) return true;
            if (Necklace.MstItemCode == item.MstItemCode) return true;
            if (Hairband.MstItemCode == item.MstItemCode) return true;
            if (Glasses.MstItemCode == item.MstItemCode) return true;
            if (Headband.MstItemCode == item.MstItemCode) return true;
            if (Brooch.MstItemCode == item.MstItemCode) return true;
            if (Dress.MstItemCode == item.MstItemCode) return true;
            if (HairStyle.MstItemCode == item.MstItemCode) return true;

            return false;
        }

        /// <summary>
        /// Checks the slots in turn and returns true at the first one that differs by NotEqual; it
        /// is used for the save, the default and the discard checks.
        /// </summary>
        public bool IsChanged(EquippedItems source)
        {
            DebugCommon.Trace("this : " + this);
            DebugCommon.Trace("source : " + source);

            if (Earring.NotEqual(source.Earring)) return true;
            if (Necklace.NotEqual(source.Necklace)) return true;
            if (Hairband.NotEqual(source.Hairband)) return true;
            if (Glasses.NotEqual(source.Glasses)) return true;
            if (Headband.NotEqual(source.Headband)) return true;
            if (Brooch.NotEqual(source.Brooch)) return true;
            if (Dress.NotEqual(source.Dress)) return true;
            if (HairStyle.NotEqual(source.HairStyle)) return true;

            return false;
        }

        public override string ToString()
        {
            // Read by the DebugCommon.Trace calls in IsChanged and DiscardChanges to log whole
            // snapshots.
            return string.Format("[EquippedItems: Earring={0}, Necklace={1}, Hairband={2}, Glasses={3}, Headband={4}, Broach={5}, Dress={6}, HairStyle={7}]",
                                 Earring, Necklace, Hairband, Glasses, Headband, Brooch, Dress, HairStyle);
        }
    }
}
