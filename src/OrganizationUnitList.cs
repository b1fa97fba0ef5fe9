/*
 * Shows the player's units in pages of 30 icons for the organization screen and routes icon taps
 * to the editor that matches Organization's select mode: main party, helper or sub party.
 * StateInitialize takes the unit list from the caller, sets up paging and starts drawing. Each
 * draw clears the grid, adds one icon per frame, and then marks the units already chosen in the
 * current mode. Markers are copies of one template placed at a fixed offset on each matching icon,
 * and they are destroyed and rebuilt on every refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrganizationUnitList : MonoBehaviour
{
    private const int UNIT_DISP_MAX = 30;
    [SerializeField]
    Organization m_Organization;
    [SerializeField]
    OrganizationMain m_OrganizationMain;
    [SerializeField]
    OrganizationHelper m_OrganizationHelper;
    [SerializeField]
    OrganizationSub m_OrganizationSub;
    [SerializeField]
    UIGrid m_Grid;
    [SerializeField]
    UILabel m_UnitListMax;
    [SerializeField]
    UIScrollView m_View;
    [SerializeField]
    GameObject m_LeftArrow;
    [SerializeField]
    GameObject m_RightArrow;
    [SerializeField]
    GameObject m_Organizationicon;
    [SerializeField]
    UILabel m_SortLabel;
    [SerializeField]
    UILabel m_PageLabel;
    
    List<Unit> m_DispUnit = new List<Unit>();

    Unit[] m_UnitList;
    int m_UnitListPage;
    int m_UnitListPageMax;
    /// <summary>
    /// Party markers are kept in three slots, indexed by party slot number.
    /// </summary>
    GameObject[] m_InsOrganizationicon = new GameObject[3];
    GameObject m_InsHelperSelect;
    IEnumerator m_coroutine;

    public void StateInitialize(Unit[] unitlist)
    {
        m_UnitList = unitlist;
        m_UnitListPage = 0;
        // For example, 61 units give 60 / 30 = 2, so there are three pages; up to 30 units give a
        // page max of 0, and the arrows are not switched on here.
        m_UnitListPageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
        if (0 < m_UnitListPageMax)
        {
            m_LeftArrow.SetActive(true);
            m_RightArrow.SetActive(true);
        }
        m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
        m_UnitListMax.text = string.Format("{0}/{1}",m_UnitList.Length,DataManager.Instance.User.MaxUnits);

        // SortDispUnitIcon sorts the list by the stored setting before the first page is drawn.
        SortDispUnitIcon();
    }

    void SortDispUnitIcon()
    {
        string sortName;
        string sortDirName;
        int sortType;

        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortName, out sortDirName, out sortType);
        m_SortLabel.text = string.Format("{0} / {1}", sortName, sortDirName);

        // Only one drawing coroutine runs at a time, so a page change during drawing does not mix
        // icons from two pages.
        if (m_coroutine != default(IEnumerator))
        {
            StopCoroutine(m_coroutine);
        }
        m_coroutine = DispUnitIcon(m_UnitListPage, sortType);
        StartCoroutine(m_coroutine);
    }

    IEnumerator DispUnitIcon(int page, int sortType)
    {
        //古いアイコンを削除
        DestoryIcon();

        //表示ブロック取得
        int start = page * UNIT_DISP_MAX;
        // Once the old icons are gone, a page with no units ends the draw without placing any
        // markers.
        if (start >= m_UnitList.Length)
        {
            yield break;
        }
        int end = start + UNIT_DISP_MAX;
        // For example, page 2 of 65 units covers indices 60 to 64.
        if (end >= m_UnitList.Length)
        {
            end = m_UnitList.Length;
        }
        //表示対象分表示

        m_DispUnit.Clear();
        for (int i = start; i < end; i++)
        {
            if (i >= m_UnitList.Length)
            {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }

        IconBase.DISP_TYPE type;
        // Sort types 6, 5 and 3 show attack, HP and cost; any other sort type shows level.
        if(sortType == 6){
            type = IconBase.DISP_TYPE.ATK;
        }
        else if(sortType == 5){
            type = IconBase.DISP_TYPE.HP;
        }
        else if(sortType == 3){
            type = IconBase.DISP_TYPE.COST;
        }
        else
        {
            type = IconBase.DISP_TYPE.LV;
        }

        bool alreadyResetPos = false;
        foreach (Unit unit in m_DispUnit)
        {
            GameObject tmp;
            tmp = UnitIcon.CreateInstance(unit, null, gameObject, type);
            m_Grid.AddChild(tmp.transform);
            tmp.transform.localScale = Vector3.one;
            tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
            // The evolution display is switched off on every icon in this list.
            tmp.GetComponentInChildren<UnitIcon>().EvolutionDisp = false;

            m_Grid.Reposition();
            if (!alreadyResetPos)
            {
                m_View.UpdateScrollbars();
                m_View.SetDragAmount(0, 0, false);
                alreadyResetPos = true;
            }
            yield return null;
        }

        //隊長編成・サポート編成の場合はアイコン表示
        switch (m_Organization.SelectMode)
        {
            case Organization.SELECT_MODE.PARTY:
                SetOrganizationiconDisp(m_OrganizationMain.PartyUnits);
                break;
            case Organization.SELECT_MODE.HELPER:
                SetHelperSelectDisp(m_OrganizationHelper.HelperUnit);
                break;
            case Organization.SELECT_MODE.SUB_PARTY:
                SetOrganizationiconDisp(m_OrganizationSub.PartyUnits); 
                break;
            default:
                break;
        }
    }
    
    void DestoryIcon()
    {
        foreach (Transform t in m_Grid.GetChildList())
        {
            // Detaching before Destroy removes the icon from the grid's child list now instead of
            // at the end of the frame.
            t.parent = null;
            Destroy(t.gameObject);
        }
    }

    void OnIconPressRelease(GameObject obj)
    {
        // A tap goes to the editor for the current mode. Party markers are rebuilt only when
        // PartyChangeUnit reports a change, while the helper marker is always rebuilt, and PARTY
        // mode notifies the tutorial on every tap.
        switch (m_Organization.SelectMode)
        {
            case Organization.SELECT_MODE.PARTY:
                if (m_OrganizationMain.PartyChangeUnit(obj))
                {
                    SetOrganizationiconDisp(m_OrganizationMain.PartyUnits);
                }
                m_Organization.Tutorial();
                break;
            case Organization.SELECT_MODE.HELPER:
                m_OrganizationHelper.HelperChangeUnit(obj);
                SetHelperSelectDisp(m_OrganizationHelper.HelperUnit);
                break;
            case Organization.SELECT_MODE.SUB_PARTY:
                if (m_OrganizationSub.PartyChangeUnit(obj))
                {
                    m_OrganizationSub.DispPartyLabel();
                    SetOrganizationiconDisp(m_OrganizationSub.PartyUnits);
                }
                break;
            default:
                break;
        }
    }

    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_UnitListPage++;
        // Paging wraps in both directions, so next from the last page returns to page 0.
        if (m_UnitListPage > m_UnitListPageMax)
        {
            m_UnitListPage = 0;
        }
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
    }

    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        m_UnitListPage--;
        if (0 > m_UnitListPage)
        {
            m_UnitListPage = m_UnitListPageMax;
        }
        SortDispUnitIcon();
        m_PageLabel.text =  string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
    }

    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.OpenUnitSortWindow(
            gameObject,
            m_UnitList,
            (sortField, sortDir, sortType, sorted) => 
            {
                m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
                // The dialog's sorted list is drawn from page 0 without sorting again.
                m_UnitList = sorted;
                m_UnitListPage = 0;

                if (m_coroutine != default(IEnumerator))
                {
                    StopCoroutine(m_coroutine);
                }
                m_coroutine = DispUnitIcon(m_UnitListPage, sortType);
                StartCoroutine(m_coroutine);

                m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
            }
       );
    }

    // 隊長編成表示
    public void SetOrganizationiconDisp(Unit[] PartyUnit)
    {
        //置き換えかつ、タップ位置を更新するように。
        DeleteOrganizationicon();
        // 編成が真っ白の場合
        if (PartyUnit == null)
        {
            return;
        }

        //表示領域のオブジェクトを検索
        BetterList<Transform> childlist = m_Grid.GetChildList();
        foreach (Transform childobj in childlist)
        {
            // For each icon on the page, the first party slot holding that unit's ID gets the
            // marker, stored at that slot's index; empty slots are skipped. Only icons on the
            // current page are searched, so members on other pages get no marker.
            for (int i = 0; i < PartyUnit.Length; i++)
            {
                if (PartyUnit[i] == null)
                {
                    continue;
                }

                if (PartyUnit[i].ID == childobj.GetComponentInChildren<UnitIcon>().UnitData.ID)
                {
                    m_InsOrganizationicon[i] = Instantiate(m_Organizationicon) as GameObject;

                    // オブジェクトの生成座標
                    m_InsOrganizationicon[i].SetActive(true);
                    // 親と同じ深度にする
                    m_InsOrganizationicon[i].transform.parent = childobj.transform;
                    // The offset is local to the icon, so the marker moves with it when the grid
                    // repositions.
                    m_InsOrganizationicon[i].transform.localPosition = new Vector3(30, 38, 0);
                    m_InsOrganizationicon[i].transform.localScale = Vector3.one;

                    break;
                }
            }
        }
    }

    // 編成アイコンを削除
    public void DeleteOrganizationicon()
    {
        // Clears the markers in all three slots before a redraw.
        for (int i = 0; i < m_InsOrganizationicon.Length; i++)
        {
            Destroy(m_InsOrganizationicon[i]);
        }
    }

    // 助っ人選択表示
    public void SetHelperSelectDisp(Unit unit)
    {
        // The grid's children are the unit icons, while the helper marker is a child of an icon,
        // so removing the marker does not change this list.
        BetterList<Transform> childlist = m_Grid.GetChildList();
        DeleteHelperSelect();

        //表示領域のオブジェクトを検索
        foreach (Transform childobj in childlist)
        {
            // Only the first icon with the helper's ID is marked, and unit must not be null.
            if (unit.ID == childobj.GetComponentInChildren<UnitIcon>().UnitData.ID)
            {
                m_InsHelperSelect = Instantiate(m_Organizationicon) as GameObject;

                // オブジェクトの生成座標
                m_InsHelperSelect.SetActive(true);
                // 親と同じ深度にする
                m_InsHelperSelect.transform.parent = childobj.transform;
                m_InsHelperSelect.transform.localPosition = new Vector3(30, 38, 0);
                m_InsHelperSelect.transform.localScale = Vector3.one;

                break;
            }

        }

    }

    // 助っ人ユニットアイコン削除
    public void DeleteHelperSelect()
    {
        Destroy(m_InsHelperSelect);
    }

}
