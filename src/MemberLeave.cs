/*
 * Builds a paged, sorted grid of the units that may be retired: those in no party, not protected
 * and not the reinforcement unit. The player can mark up to SELECT_MAX of them, and the chosen IDs
 * are sent to the server. Update runs m_state once; that step loads units and then parties through
 * chained promises and calls SortDispUnitIcon. Page turns and sort changes restart the
 * DispUnitIcon coroutine, which rebuilds the icons frame by frame and re-attaches selection marks.
 * Selections are kept by unit ID in m_SelectID, so they survive page changes, and GetSaleGold
 * recomputes the gold total after every change.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RSG;

/// <summary>
/// 団員退団画面制御クラス
/// </summary>
public class MemberLeave : BelradorUIMain {

    /** 1ページで表示する数 */
    private const int UNIT_DISP_MAX = 56;

    /** 選択出来る数 */
    private const int SELECT_MAX = 30;

    [SerializeField]
    private UIGrid m_Grid;          // 団員表示グリッド
    [SerializeField]
    private UILabel m_UnitListMax;  // 所持団員表示ラベル
    [SerializeField]
    private UILabel m_SelectNumber; // 選択数表示ラベル
    [SerializeField]
    private GameObject m_SelectionObj;  // 選択表示オブジェクト
    [SerializeField]
    private UILabel m_PageLabel;    // ページ表示
    [SerializeField]
    private UILabel m_SortLabel;    // ソート表示
    [SerializeField]
    private UIScrollView m_View;    // スクロールビュー
    [SerializeField]
    private GameObject m_LeftArrow; // 左矢印
    [SerializeField]
    private GameObject m_RightArrow;    // 右矢印
    [SerializeField]
    private UILabel m_SaleNumber;   // 選択した団員の売却ゴールド

	/// <summary>
	/// Update calls this each frame while it is non-null; StateInitialize sets it back to null, so
	/// the load runs once per assignment.
	/// </summary>
	private Action m_state;
	private List<Unit> m_DispUnit = new List<Unit>();
    private List<Unit> m_UnitList = new List<Unit>();
    /// <summary>
    /// A 0 entry marks a free slot; slot i pairs with the mark object at the same index in
    /// m_InstnceObj.
    /// </summary>
    private int[] m_SelectID = new int[SELECT_MAX];	// 選択した団員のUnitID
    /// <summary>
    /// Marks are parented to icons, so destroying an icon takes its mark with it; DispUnitIcon
    /// recreates the marks for the page on display.
    /// </summary>
    private GameObject[] m_InstnceObj = new GameObject[SELECT_MAX];	// 生成した団員に選択出来るマークオブジェクト
    private int m_Page;         // 現在のページ
    private int m_PageMax;      // ページ最大数
    private int m_Select;       // 選択している数
    private IEnumerator m_coroutine;    // ソートで使用しているコルーチン

    protected override void Awake() {
        base.Awake();
    }
   
	//----------------------------------
	// 更新
	void Update () {
        if( m_state != null ) {
            m_state();
        }
	}
    
    /// <summary>
    /// 開始
    /// </summary>
    protected override IEnumerator Start()
    {
		yield return StartCoroutine( base.Start() );
		
		// Deferring the load to Update means it starts only after base.Start has finished.
		m_state = this.StateInitialize;
    }
	
	void StateInitialize(){
		//----------------------------------
		// 団員リスト取得
		DataManager.Instance.GetUnitsWithWeaponList().Then(unitList => {
			// Cleared inside the callback, so a reload from DialogSellEnd rebuilds the list from
			// scratch.
			m_UnitList.Clear();
			//----------------------------------
			// 全部隊データ取得
			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties => {
				// For each unit, scan every party's members; the inner break and this flag stop at
				// the first party that holds the unit.
				for(int i = 0; i < unitList.Length; i++) {
					bool existParty = false;                    // 部隊に入っているかフラグ
					for(int j = 0; j < parties.Length; j++) {
						var memberList = parties[j].GetMember();
						foreach(var member in memberList) {
							if(member == null) {
								continue;
							}
							// 部隊メンバーにいたら登録しない
							if(unitList[i].ID == member.ID) {
								existParty = true;
								break;
							}
						}
						// 部隊メンバーに入っていたら
						// 次のリストに移る
						if(existParty) {
							break;
						}
					}

					// どの部隊にも入っておらず
					if(!existParty && !unitList[i].IsProtected &&
						unitList[i].ID != DataManager.Instance.User.ReinforcementUnitId) {
						// 保護指定されていない、助っ人でない場合リストに登録
						m_UnitList.Add(unitList[i]);
					}
				}

				// 所持団員数
				m_UnitListMax.text = string.Format("{0}", m_UnitList.Count);

				// ページング処理
				m_Page = 0;
				// Zero-based last page index. With 57 units, (57 - 1) / 56 = 1, so the label reads
				// 1/2; with no units, -1 / 56 truncates to 0 and it reads 1/1.
				m_PageMax = (m_UnitList.Count - 1) / UNIT_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

				// ページ数によって矢印を表示するか決める
				m_LeftArrow.SetActive(false);
				m_RightArrow.SetActive(false);
				// Arrows appear only when there is more than one page.
				if(0 < m_PageMax) {
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}

				// Shows the current selection count; after a sale, SelectClear has already set it
				// to 0.
				m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
				m_SaleNumber.text = "0";

                                // 団員アイコン表示
				SortDispUnitIcon();

				// 共通UI表示
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}).Catch(ex => {
                // A failure in either load sends the player back to the Home scene.
                CommonUIMain.GotoNextScene("Home");
            });
		}).Catch(ex => {
            CommonUIMain.GotoNextScene("Home");
        });
		
		
		// Cleared right after the requests start, so Update does not start the load again on later
		// frames.
		m_state = null;
	}

    /// <summary>
    /// 団員アイコン表示のソート
    /// </summary>
    void SortDispUnitIcon()
    {
        // 団員リストをソートし
        // 表示
        string sortField, sortDir;
        int sortType;
        // Re-sorts the whole list by the current sort setting on every call, page turns included,
        // and the returned sort type chooses what the icons display.
        Unit[] sortedUnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList.ToArray(), out sortField, out sortDir, out sortType);
        m_UnitList.Clear();
        foreach(var unit in sortedUnitList) {
            m_UnitList.Add(unit);
        }
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
        // Stopping the previous run keeps two coroutines from adding icons to the same grid at
        // once.
        if(m_coroutine != null) {
            StopCoroutine(m_coroutine);
        }
        m_coroutine = DispUnitIcon(m_Page, sortType);
        StartCoroutine(m_coroutine);
    }

    /// <summary>
    /// 団員アイコン表示
    /// </summary>
    IEnumerator DispUnitIcon(int page, int sortType)
    {
        // The grid is cleared first, so a page past the end leaves it empty.
        DestoryIcon();
        int start = page * UNIT_DISP_MAX;
        // 表示数が多すぎたら返す
        if(start >= m_UnitList.Count) {
            yield break;
        }

        // Example: 70 units on page 1 give start 56 and end 112, clamped to 70, so 14 icons are
        // shown.
        int end = start + UNIT_DISP_MAX;
        // 終了位置が多すぎたら最大まで
        if(end >= m_UnitList.Count) {
            end = m_UnitList.Count;
        }
        m_DispUnit.Clear();
        for(int i = start; i < end; i++) {
            // リストオーバーはしないように
            if(i >= m_UnitList.Count) {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }

        IconBase.DISP_TYPE type;
        // sortType 6, 5 and 3 show ATK, HP and COST on the icons; any other value shows LV.
        if(sortType == 6) {
            type = IconBase.DISP_TYPE.ATK;
        } else if(sortType == 5) {
            type = IconBase.DISP_TYPE.HP;
        } else if(sortType == 3) {
            type = IconBase.DISP_TYPE.COST;
        } else {
            type = IconBase.DISP_TYPE.LV;
        }
        var tmpObj = new GameObject[m_DispUnit.Count];
        bool alreadyResetPos = false;
        for(int i = 0; i < m_DispUnit.Count; i++) 
        {
            var tmp = UnitIcon.CreateInstance(m_DispUnit[i], null, gameObject, type);
            tmpObj[i] = tmp;
            m_Grid.AddChild(tmp.transform);
            tmp.transform.localScale = Vector3.one;
            // The collider is sized to the grid cell, so the whole cell responds to presses.
            tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);
            m_Grid.Reposition();
            // The scroll position is reset to the start once, after the first icon exists, so each
            // new page opens at its beginning.
            if(!alreadyResetPos) {
                m_View.UpdateScrollbars();
                m_View.SetDragAmount(0.0f, 0.0f, false);
                alreadyResetPos = true;
            }
            // One icon per frame; if this coroutine is stopped midway, the marks and gold below
            // are not applied by this run.
            yield return null;
        }
        
        // 選択している団員にマークを付ける
        for(int i = 0; i < SELECT_MAX; i++) {
            // Marks are rebuilt only for selected IDs on this page; selections on other pages keep
            // their ID but have no mark until that page is shown.
            if(m_SelectID[i] == 0) {
                continue;
            }
            
            for(int j = 0; j < tmpObj.Length; j++) {
                if(m_SelectID[i] == tmpObj[j].GetComponent<UnitIcon>().UnitData.ID) {
                    m_InstnceObj[i] = Instantiate (m_SelectionObj) as GameObject;
                    m_InstnceObj[i].SetActive(true);
                    m_InstnceObj[i].transform.parent = tmpObj[j].transform;
                    m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    m_InstnceObj[i].transform.localScale = Vector3.one;
                    break;
                }
            }
        }
        GetSaleGold();
    }
    
    /// <summary>
    /// 団員アイコン破棄
    /// </summary>
    void DestoryIcon()
    {
        // Detaching before Destroy takes each icon out of the grid's children at once, since
        // Destroy only takes effect later in the frame.
        foreach(var icon in m_Grid.GetChildList()) {
            icon.parent = null;
            Destroy(icon.gameObject); 
        }
    }

    /// <summary>
    /// 次へボタン押下
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_Page++;
        // Wraps around: stepping past the last page returns to page 0.
        if(m_Page > m_PageMax) {
            m_Page = 0;
        }
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }
    
    /// <summary>
    /// 戻るボタン押下
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_Page--;
        // Wraps from page 0 to the last page.
        if(0 > m_Page) {
            m_Page = m_PageMax;
        }
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }
    
    /// <summary>
    /// ソートボタン押下
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The sort window returns the sorted array; the callback jumps back to page 0 and redraws.
        // m_PageMax is left as is, since sorting keeps the count.
        CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList.ToArray(), (sortField, sortDir, sortType, sorted) => {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            m_UnitList.Clear();
            foreach(var unit in sorted) {
                m_UnitList.Add(unit);
            }
            m_Page = 0;
            if(m_coroutine != null) {
                StopCoroutine(m_coroutine);
            }
            m_coroutine = DispUnitIcon(m_Page, sortType);
            StartCoroutine(m_coroutine);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }

    /// <summary>
    /// 団員アイコンが押されたら選択を切り替える
    /// </summary>
    void OnIconPressRelease(GameObject obj)
    {
        var unitIcon = obj.GetComponent<UnitIcon>();
        // Protected units cannot be selected. The common UI is hidden while the error dialog is
        // open and restored when it closes.
        if(unitIcon.UnitData.IsProtected) {
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            OkDialog.Open(gameObject, 
                          "エラー", 
                          "保護されている団員は売却出来ません。",
                          () => {
                              CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
                          });
            return;
        }

        // 効果音
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        for(int i = 0; i < SELECT_MAX; i++) {
            // A second press on a selected unit clears its slot and mark, then updates the count
            // and gold.
            if(m_SelectID[i] == unitIcon.UnitData.ID) {   // 既に選択されているなら
                // ID取り消し
                m_SelectID[i] = 0;
                // マークを削除
                Destroy(m_InstnceObj[i]);
                m_Select--;
                m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
                GetSaleGold();
                unitIcon.LockButtonDisp = true;
                return;
            }
        }
        // At the limit the press is ignored and no mark is added. Example: with 30 chosen, a 31st
        // press raises m_Select to 31, clamps it back to 30 and returns.
        m_Select++;
        if(m_Select > SELECT_MAX) {
            m_Select = SELECT_MAX;
            return;
        }
        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

        // The new ID takes the first free slot, and its mark goes on the pressed icon.
        for(int i = 0; i < SELECT_MAX; i++) {
            if(m_SelectID[i] != 0) {
                continue;
            }
            unitIcon.LockButtonDisp = false;
            m_SelectID[i] = unitIcon.UnitData.ID;
            // マークを付ける
            m_InstnceObj[i] = Instantiate (m_SelectionObj) as GameObject;
            m_InstnceObj[i].SetActive(true);
            m_InstnceObj[i].transform.parent = obj.transform;
            m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            m_InstnceObj[i].transform.localScale = Vector3.one;
            break;
        }
        GetSaleGold();
    }

    /// <summary>
    /// クリアボタン押下
    /// </summary>
    public void OnSelectClear()
    {
        // 効果音
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        SelectClear();
    }

    /// <summary>
    /// 選択クリア
    /// </summary>
    void SelectClear()
    {
        // 選択クリア
        for(int i = 0; i < SELECT_MAX; i++) {
            // Skips empty slots, and marks already destroyed with their icons, which Unity
            // compares equal to null.
            if(null == m_InstnceObj[i]) {
                continue;
            }
            // This loop reaches the icons through their marks, so it must run before the marks are
            // destroyed below.
            m_InstnceObj[i].GetComponentInParent<UnitIcon>().LockButtonDisp = true;
        }
        m_Select = 0;
        for(int i = 0; i < SELECT_MAX; i++) {
            m_SelectID[i] = 0;
            Destroy(m_InstnceObj[i]);
        }
        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
        GetSaleGold();
    }

    /// <summary>
    /// 決定ボタン押下
    /// </summary>
    public void OnFixPress()
    {
        // With nothing selected, only the SE_16 sound plays and no dialog opens.
        if(m_Select == 0) {
            SoundManager.Instance.PlaySE(SoundManager.SE_16);
            return;
        }
        // 効果音
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        YesNoDialog.Open(gameObject, "確認", 
                         "選択した団員を退団させます。",
                         () => {
            this.OnDialogYesButton();
        },() => {
            this.OnDialogNoButton();
        });
    }

    void OnDialogYesButton()
    {
        if(m_Select == 0) {
            return;
        }
        int[] selectedID = new int[m_Select];
        // Collects the selected IDs, skipping free slots.
        selectedID = System.Array.FindAll(m_SelectID, d => 0 < d);
        // Sends the IDs with the gold total parsed from the on-screen label. On success the dialog
        // shows the server's Total_gold value; on error the common UI is restored.
        Server.Instance.UnitRetire(selectedID, m_SaleNumber.text.ToInteger(), res => {
            Debug.Log(res);
                                       OkDialog.Open(gameObject,
                                                     "退団完了", 
                                                     string.Format("選択した団員が退団しました。\n\nR.A.C財団から{0}ゴールドを\n支給されました。", res.Data.Total_gold),
                                                     () => {
                                                         DialogSellEnd();
                                                     });
                                   }, () => {
                                       // 通信処理中にエラーが発生した場合
                                       // 共通UI表示
                                       CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
                                   });
    }

    /// <summary>
    /// 売却完了後
    /// </summary>
    void DialogSellEnd()
    {
        // リセット処理
        DestoryIcon();
        // Clears the icons and the selection, then reloads user status and reruns StateInitialize,
        // so retired units drop out of the rebuilt list.
        SelectClear();
        CommonUIMain.Instance.ReloadUserStatus(user => {
            StateInitialize();
        });
    }

    void OnDialogNoButton()
    {
        // 共通UI表示
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }

    /// <summary>
    /// 売却ゴールド取得
    /// </summary>
    void GetSaleGold()
    {
        // Sums RetireGold over the whole unit list, not just the current page, for each unit whose
        // ID is in m_SelectID. Example: selected units worth 100 and 250 give 350.
        List<Unit> selectList = m_UnitList.FindAll(unit => (new List<int>(m_SelectID)).Contains(unit.ID));
        int retireGold = 0;
        foreach(var unit in selectList) {
            retireGold += unit.RetireGold;
        }
        m_SaleNumber.text = retireGold.ToString();
    }
}
