/*
 * Shows every owned weapon, 54 per page, for picking a base weapon, and adds a label to each icon
 * that names equipped ones. StartActive activates the panel and stores a callback that runs after
 * each list load. Start hands StateInitialize to Update, which runs it once. Pressing an icon
 * stores its weapon in WeaponStrange.BaseWeapon and moves to the selection panel through
 * CommonUIMain.GotoNextPanel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RSG;

public class WeaponStrangeBaseSelect : MonoBehaviour
{
    const int WEAPON_DISP_MAX = 54;

    [SerializeField]
    WeaponStrange m_WaeaponStrange;

    [SerializeField]
    UIGrid m_Grid;
    [SerializeField]
    UILabel m_WeaponListMax;
    [SerializeField]
    GameObject m_WeaponSelect;
    [SerializeField]
    UILabel m_PageLabel;
    [SerializeField]
    UILabel m_SortLabel;

    [SerializeField]
    GameObject m_LeftArrow;
    [SerializeField]
    GameObject m_RightArrow;

    [SerializeField]
    UIScrollView m_View;

    [SerializeField]
    GameObject m_PartyLabel;

    Weapon[] m_WeaponList;

    int m_Page = 0;
    int m_PageMax = 0;

    Action m_state;
    /// <summary>
    /// Callback from StartActive. It is never cleared, so it runs after every list load, including
    /// reloads started from the GotoNextPanel callback.
    /// </summary>
    Action m_InitState;

    List<Weapon> m_DispWeaponList = new List<Weapon>();

    public void StartActive(Action callback)
    {
        gameObject.SetActive(true);
        m_InitState = callback;
    }
    /// <summary>
    /// Unity calls Start only once per component, so later reloads come from StateInitialize being
    /// called directly.
    /// </summary>
    private void Start()
    {
        m_state = StateInitialize;
    }
    private void Update()
    {
		if (m_state != null)
			m_state ();
    }

    /// <summary>
    /// Keeps the array as given, shows its length against the user's weapon limit, and draws page
    /// 1. With 55 weapons, the last page index is 54/54 = 1, so there are two pages and both arrows
    /// show.
    /// </summary>
    void StateInitialize()
    {
        DataManager.Instance.GetWeaponList().Then(items =>
        {
            m_WeaponList = items;
            m_WeaponListMax.text = string.Format("{0}/{1}", m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);

            m_Page = 0;

            m_PageMax = (m_WeaponList.Length - 1) / WEAPON_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }

            DispWeaponIconSort();
            
            if (null != m_InitState)
                m_InitState();
        });

        m_state = null;

    }

    void DispWeaponIconSort()
    {
        string sortField;
        string sortDir;
        int sortType;

        // The sorted array replaces m_WeaponList, so paging and the sort window both read the
        // sorted order.
        m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out sortField, out sortDir, out sortType);

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        DispWeaponIcon(m_Page, sortType);
    }

    /// <summary>
    /// Draws the slice start to end-1, 54 per page; a page past the end leaves the grid empty. Each
    /// icon gets a cell-sized collider and a label before the grid is laid out again.
    /// </summary>
    void DispWeaponIcon(int page, int sortType)
    {

        DestoryIcon();

        int start = page * WEAPON_DISP_MAX;

        if (start >= m_WeaponList.Length)
        {
            return;
        }

        int end = start + WEAPON_DISP_MAX;

        if (end >= m_WeaponList.Length)
        {
            end = m_WeaponList.Length;
        }

        m_DispWeaponList.Clear();
        for (int i = start; i < end; i++)
        {
            if (i >= m_WeaponList.Length)
            {
                break;
            }

            m_DispWeaponList.Add(m_WeaponList[i]);
        }

        //ソート条件が攻撃力なら左を攻撃力、以外はレベル
        IconBase.DISP_TYPE dispType;
        if (sortType == 5)
        {
            dispType = IconBase.DISP_TYPE.ATK;
        }
        else
        {
            dispType = IconBase.DISP_TYPE.LV;
        }

        GameObject[] icon = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), gameObject, dispType);

        foreach (var obj in icon)
        {
            m_Grid.AddChild(obj.transform);
            obj.transform.localScale = Vector3.one;

            obj.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);

            SetPartyObject(obj.GetComponent<ItemIcon>());

            m_Grid.Reposition();
        }

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);

    }

    void DestoryIcon()
    {
        foreach (var childTransform in m_Grid.GetChildList())
        {
            childTransform.parent = null;
            Destroy(childTransform.gameObject);
        }
    }

    #region Event
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_Page++;
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }

        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);


    }

    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_Page--;
        if (0 > m_Page)
        {
            m_Page = m_PageMax;
        }

        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);


    }

    #endregion

    #region Event
    void OnIconPressRelease(GameObject obj)
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_WaeaponStrange.BaseWeapon = obj.GetComponent<ItemIcon>().WeaponData;

        // The first callback clears this grid and initializes the selection panel. The second
        // calls ReturnBaseSelect on that panel. The third reloads this list.
        CommonUIMain.GotoNextPanel(gameObject, m_WeaponSelect,
            () =>
            {
                DestoryIcon();
                m_WeaponSelect.GetComponent<WeaponStrangeSelect>().StateInitialize();
            },
            () =>
            {
                m_WeaponSelect.GetComponent<WeaponStrangeSelect>().ReturnBaseSelect();
            },
            () =>
            {
                StateInitialize();
            }, null, null);
    }
    #endregion

    #region Event
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList, (sortField, sortDir, sortType, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

            // The page count stays as computed at load, and the view restarts at page 1.
            m_WeaponList = sorted;
            m_Page = 0;
            DispWeaponIcon(m_Page, sortType);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }
    #endregion

    /// <summary>
    /// Adds one label per icon, 66 units below its centre. The local starts null, so every call
    /// creates a new label. Its text changes only for a weapon whose EquipUnitId is above 0;
    /// otherwise it keeps the prefab's text.
    /// </summary>
    private void SetPartyObject(ItemIcon weapon)
    {
        Transform character_label_trans = null;

        if (null == character_label_trans)
        {
            GameObject character_label = Instantiate(m_PartyLabel) as GameObject;
            character_label.SetActive(true);
            character_label.transform.parent = weapon.transform;
            character_label.transform.localPosition = new Vector3(0.0f, -66.0f, 0.0f);
            character_label.transform.localScale = Vector3.one;

            character_label_trans = character_label.transform;
        }


        if (0 < weapon.WeaponData.EquipUnitId)
        {
            UILabel label = character_label_trans.GetComponent<UILabel>();
            label.text = "装備中";
        }
    }

}
