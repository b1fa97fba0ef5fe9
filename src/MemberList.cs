/*
 * Shows every owned unit in a paged, sorted grid and tags each icon with the parties it belongs to
 * and whether it is the reinforcement unit. Start runs two loads in sequence, the unit list and
 * then the party list. Only after both does it sort and draw, since icon tagging reads m_Party.
 * Page turns and the sort dialog restart the DispUnitIcon coroutine, which builds icons one per
 * frame and calls SetPartyObject for each.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RSG;

/// <summary>
/// 団員列画面制御クラス
/// </summary>
public class MemberList : BelradorUIMain {

    /** 1ページで表示する数 */
    private const int UNIT_DISP_MAX = 54;

    [SerializeField]
    private UIGrid m_Grid;          // 団員表示グリッド
    [SerializeField]
    private UILabel m_UnitListMax;  // 所持団員表示ラベル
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
    private GameObject m_PartyLabel;    // 部隊入りラベル

	/// <summary>
	/// Replaced by a newly sorted array on each sort, so it holds the current display order.
	/// </summary>
	private Unit[] m_UnitList;
    private int m_Page;         // 現在のページ
    private int m_PageMax;      // ページ最大数
    /// <summary>
    /// Set by the second step of Start; SetPartyObject reads it for every icon.
    /// </summary>
    private Party[] m_Party;
	private List<Unit> m_DispUnit = new List<Unit>();
    private IEnumerator m_coroutine;    // ソートで使用しているコルーチン

    protected override void Awake() {
		DebugCommon.DebugTimer t = DebugCommon.StartTimer("MemberList.Awake",string.Empty);
        base.Awake();
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override IEnumerator Start()
    {
		DebugCommon.DebugTimer t = DebugCommon.StartTimer("MemberList.Start",string.Empty);
		yield return StartCoroutine( base.Start() );
		
		// Sequence starts each step after the previous one resolves; a failure in either step
		// reaches Catch and returns to Home.
		RSG.Promise.Sequence(
			() => DataManager.Instance.GetUnitsWithWeaponList().Then(unitList => {
				m_UnitList = unitList;
				// 団員数
				m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);

				// ページング処理
				m_Page = 0;
				// Zero-based last page index. Example: 108 units give (108 - 1) / 54 = 1, two
				// pages; 109 units give 2, three pages.
				m_PageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

				// ページ数によって矢印を表示するか決める
				m_LeftArrow.SetActive(false);
				m_RightArrow.SetActive(false);
				if(0 < m_PageMax) {
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}
				
				return RSG.Promise.Resolved();
			})
			, () => DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties => {
				m_Party = parties;
				return RSG.Promise.Resolved();
			})
		).Then(() => {
				SortDispUnitIcon();
				CommonUI.ShowCommonUI(true, true, true, false);
			}).Catch(ex => {
                CommonUIMain.GotoNextScene("Home");
            });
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
        // Also runs on every page turn, re-sorting by the current setting; sortType chooses the
        // value shown on the icons.
        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir, out sortType);
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
        // Stopping the previous run keeps two coroutines from filling the same grid.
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
        DestoryIcon();
        int start = page * UNIT_DISP_MAX;
        // 表示数が多すぎたら返す
        if(start >= m_UnitList.Length) {
            yield break;
        }

        // Example: 60 units on page 1 give start 54 and end 108, clamped to 60, so six icons are
        // shown.
        int end = start + UNIT_DISP_MAX;
        // 終了位置が多すぎたら最大まで
        if(end >= m_UnitList.Length) {
            end = m_UnitList.Length;
        }
        m_DispUnit.Clear();
        for(int i = start; i < end; i++) {
            // リストオーバーはしないように
            if(i >= m_UnitList.Length) {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }

        IconBase.DISP_TYPE type;
        // sortType 6, 5 and 3 show ATK, HP and COST; any other value shows LV.
        if(sortType == 6) {
            type = IconBase.DISP_TYPE.ATK;
        } else if(sortType == 5) {
            type = IconBase.DISP_TYPE.HP;
        } else if(sortType == 3) {
            type = IconBase.DISP_TYPE.COST;
        } else {
            type = IconBase.DISP_TYPE.LV;
        }
        bool alreadyResetPos = false;
        foreach(var unit in m_DispUnit.ToArray())
        {
            var tmp = UnitIcon.CreateInstance(unit, null, gameObject, type);
            m_Grid.AddChild(tmp.transform);
            tmp.transform.localScale = Vector3.one;
            tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);
            // 部隊配置を助っ人を含めて調べる
            SetPartyObject(tmp.GetComponent<UnitIcon>());
            // The grid is repositioned after each icon so the layout grows as icons arrive; the
            // scroll position is reset once, after the first icon.
            m_Grid.Reposition();
            if(!alreadyResetPos) {
                m_View.UpdateScrollbars();
                m_View.SetDragAmount(0.0f, 0.0f, false);
                alreadyResetPos = true;
            }
            // One icon per frame, so a long page fills in over several frames.
            yield return null;
        }
    }
    
    /// <summary>
    /// 団員アイコン破棄
    /// </summary>
    void DestoryIcon()
    {
        // Detaching first removes each icon from the grid's children at once, since Destroy takes
        // effect later in the frame.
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
        // Wraps from the last page back to page 0.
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
        CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList, (sortField, sortDir, sortType, sorted) => {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            // Returns to page 0 for the new order; the page count is unchanged because the unit
            // count is the same.
            m_UnitList = sorted;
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
    /// 団員アイコン押下
    /// </summary>
    void OnIconPressRelease()
    {
    }
    
    /// <summary>
    /// 部隊情報から団員が所属しているか調べてラベルを反映させる
    /// </summary>
    /// <param name="unitIcon">団員アイコン</param>
    private void SetPartyObject(UnitIcon unitIcon){
        // ラベル文字
        string[] labelTable = {
            "A",
            "B",
            "C",
            "D",
            "E",
            "ア"
        };
        // Holds this icon's label once it is created, so later party matches append to it instead
        // of making another.
        Transform instanceObj = null;
        // Party index i picks the letter from labelTable; member index 0 is treated as the leader.
        for(int i = 0; i < m_Party.Length; i ++){
            var memberList = m_Party[i].GetMember();
            for(int j = 0; j < memberList.Count; j++){
                // nullだったらスルー
                if(memberList[j] == null){
                    continue;
                }
                // 指定団員のユニットIDと比較し違うならスルー
                if(memberList[j].ID != unitIcon.UnitData.ID){
                    continue;
                }
                // 表示上作られてなければ作る
                if(null == instanceObj){
                    GameObject tmp = Instantiate(m_PartyLabel) as GameObject;
                    tmp.SetActive(true);
                    tmp.transform.parent = unitIcon.transform;
                    tmp.transform.localPosition = new Vector3(0.0f, -66.0f, 0.0f);
                    tmp.transform.localScale = Vector3.one;
					// 隊長だった場合は赤表示
					if(j == 0){
						tmp.GetComponent<UILabel>().text = string.Format("[ce4054]{0}",labelTable[i]);
					}else{
						tmp.GetComponent<UILabel>().text = string.Format("[ffffff]{0}",labelTable[i]);
					}
                    instanceObj = tmp.transform;
                }else{
					// すでに作られていてかつ隊長の場合は赤で追加
					if(j == 0){
						// Example: a plain member of party 0 who also leads party 2 ends with text
						// [ffffff][ffffff]A/[ce4054]C, because each append repeats the leading
						// colour tag.
						instanceObj.GetComponent<UILabel>().text = string.Format("[ffffff]{0}/[ce4054]{1}",instanceObj.GetComponent<UILabel>().text,labelTable[i]);
					}else{
						instanceObj.GetComponent<UILabel>().text = string.Format("[ffffff]{0}/[ffffff]{1}",instanceObj.GetComponent<UILabel>().text,labelTable[i]);
					}
				}
			}
		}
		// 助っ人のチェック
		if(unitIcon.UnitData.ID == DataManager.Instance.User.ReinforcementUnitId){
			if(null == instanceObj){
				GameObject tmp = Instantiate(m_PartyLabel) as GameObject;
				tmp.SetActive(true);
				tmp.transform.parent = unitIcon.transform;
				tmp.transform.localPosition = new Vector3(0.0f, -66.0f, 0.0f);
				tmp.transform.localScale = Vector3.one;
				tmp.GetComponent<UILabel>().text = "[6acd00]助";
				instanceObj = tmp.transform;
			}else{
				instanceObj.GetComponent<UILabel>().text += "[6acd00]\n助";
			}
		}
	}
}
