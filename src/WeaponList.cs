/*
 * Shows the player's weapons as a paged grid of icons, 54 per page. Start waits for the base
 * screen setup, then fetches the weapon list asynchronously. Only inside that callback does it set
 * the count and page labels and draw the first page. Every page turn re-sorts m_WeaponList by the
 * current sort setting and rebuilds the grid through DispWeaponIcon, which also attaches an
 * equipped label to each icon. The sort dialog swaps in its own sorted array and returns to the
 * first page.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 武器リスト
/// </summary>
public class WeaponList : BelradorUIMain
{
    private const int WEAPON_DISP_MAX = 54;  // 一度に表示する武器の数

    [SerializeField] private UIGrid m_Grid;                         // 武器リスト表示場所
    [SerializeField] private UILabel m_WeaponListMax;               // 所持数表示ラベル
    [SerializeField] private UILabel m_PageLabel;                   // ページ表示ラベル
    [SerializeField] private UILabel m_SortLabel;
    [SerializeField] private GameObject m_LeftArrow;                // リストページ送り
    [SerializeField] private GameObject m_RightArrow;               // リストページ送り
    [SerializeField] private UIScrollView m_View;                   // リストスクロールビュー
    [SerializeField] private GameObject m_PartyLabel;               // 装備中表示ラベルオブジェクト

    /// <summary>
    /// Full list in the current sort order; every page is sliced from it.
    /// </summary>
    private Weapon[] m_WeaponList;
    private int m_Page;
    /// <summary>
    /// Zero-based index of the last page.
    /// </summary>
    private int m_PageMax;
    private List<Weapon> m_DispWeaponList = new List<Weapon>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {               
        yield return StartCoroutine(base.Start());

        DataManager.Instance.GetWeaponList().Then(items =>
        {
            m_WeaponList = items;

            m_WeaponListMax.text = string.Format("{0}/{1}", m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);
            m_Page = 0;
            // Last page index from the count: 54 weapons give 0 (one page) and 55 give 1. An empty
            // list gives (−1)/54 = 0 because integer division truncates, so the label reads 1/1.
            m_PageMax = (m_WeaponList.Length - 1) / WEAPON_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
            // The arrows appear only when there is more than one page.
            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }

            DispWeaponIconSort();

            // 共通UI表示
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

        });
    }

    /// <summary>
    /// 並び替え
    /// </summary>
    private void DispWeaponIconSort()
    {
        string sortField;
        string sortDir;
        int sortType;

        // The list is re-sorted on every call, so a page turn also reapplies the current sort
        // setting.
        m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out sortField, out sortDir, out sortType);

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        DispWeaponIcon(m_Page, sortType);
    }



    /// <summary>
    /// 武器アイコン表示
    /// </summary>
    /// <param name="page"></param>
    private void DispWeaponIcon(int page, int sortType)
    {
        // 古いページの破棄
        DestoryIcon();

        // Page slice [min, max), for example page 1 of 60 weapons gives 54..60, six icons. A page
        // past the end returns with the grid already emptied.
        int min = page * WEAPON_DISP_MAX;
        if (min >= m_WeaponList.Length)
        {
            return;
        }
        int max = min + WEAPON_DISP_MAX;
        if (max >= m_WeaponList.Length)
        {
            max = m_WeaponList.Length;
        }

        m_DispWeaponList.Clear();
        for (int i = min; i < max; i++)
        {
            if (i >= m_WeaponList.Length)
            {
                break;
            }
            m_DispWeaponList.Add(m_WeaponList[i]);
        }

        IconBase.DISP_TYPE dispType = IconBase.DISP_TYPE.LV;
        // Sort type 5 switches the icon caption to attack; every other sort shows level.
        if (sortType == 5)  // 攻撃力ソート
        {
            dispType = IconBase.DISP_TYPE.ATK;
        }

        GameObject[] units = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), gameObject, dispType);
        foreach (GameObject unit in units)
        {
            m_Grid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;
            // Each collider is resized to one grid cell, so the icon's hit area matches its cell.
            unit.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);
            m_Grid.Reposition();
            

            SetPartyObject(unit.GetComponent<ItemIcon>());
        }
        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0.0f, 0.0f, false);

    }

    private void DestoryIcon()
    {
        var grid = m_Grid.GetChildList();
        foreach (var t in grid)
        {
            // Icons are unparented first because Destroy only takes effect at frame end. This
            // keeps the dying icons out of the grid that is refilled right after.
            t.parent = null;
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// ページ移動 次へ
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // Paging wraps: going past the last page returns to 0, and going below 0 jumps to
        // m_PageMax.
        m_Page++;
        if (m_Page > m_PageMax) {
            m_Page = 0;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }


    /// <summary>
    /// ページ移動 前へ
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_Page--;
        if (m_Page < 0) {
            m_Page = m_PageMax;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    /// <summary>
    /// 並び替え ダイアログ
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The dialog hands back its own sorted array, which replaces m_WeaponList. The page resets
        // to 0, and the returned sort type picks the icon caption.
        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList, delegate(string sortField, string sortDir, int sortType, Weapon[] sorted) {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

            m_WeaponList = sorted;
            m_Page = 0;
            DispWeaponIcon(m_Page, sortType);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        } );
    }

#region TouchCallback

    /// <summary>
    /// ユニットを押したとき
    /// </summary>
    private void OnIconPressRelease()
    {
    }

    /// <summary>
    /// オブジェクト配置
    /// </summary>
    /// <param name="weapon"></param>
    private void SetPartyObject(ItemIcon weapon)
    {
        Transform partyLabel = null;
        // A new label is created under every icon. It gets the equipped text only when EquipUnitId
        // is positive; otherwise it keeps the prefab's text.
        if (null == partyLabel)
        {
            GameObject partyObject = Instantiate(m_PartyLabel) as GameObject;
            partyObject.SetActive(true);
            partyObject.transform.parent = weapon.transform;
            partyObject.transform.localPosition = new Vector3(0.0f,-66.0f,0.0f);
            partyObject.transform.localScale = Vector3.one;

            partyLabel = partyObject.transform;
        }

        if (0 < weapon.WeaponData.EquipUnitId)
        {
            UILabel pl = partyLabel.GetComponent<UILabel>();
            pl.text = "装備中";
        }
    }

#endregion

}
