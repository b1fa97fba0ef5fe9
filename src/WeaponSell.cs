/*
 * Lists the weapons that are neither equipped on a unit nor protected, 56 per page, and lets the
 * player mark up to 30 of them for sale. The selection lives in three parallel arrays of
 * SELECT_MAX slots, where an ID of 0 marks an empty slot. Each redraw re-marks any selected weapon
 * that is on the current page. GetSaleGold keeps the sale total label in step with the selection,
 * and that label's value is sent with the IDs when the sale is confirmed. After a sale, the
 * selection is cleared and the list is fetched again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using RSG;

public class WeaponSell : BelradorUIMain
{
    const int WEAPON_DISP_MAX = 56;
    const int SELECT_MAX = 30;


    [SerializeField]
    UIGrid m_Grid;
    [SerializeField]
    UILabel m_WeaponListMax;
    [SerializeField]
    UILabel m_SelectNumber;

    [SerializeField]
    GameObject m_SelectionObj;
    [SerializeField]
    UILabel m_PageLabel;
    [SerializeField]
    UILabel m_SortLabel;
    [SerializeField]
    UIScrollView m_View;


    [SerializeField]
    GameObject m_LeftArrow;
    [SerializeField]
    GameObject m_RightArrow;

    [SerializeField]
    UILabel m_SaleNumber;

    /// <summary>
    /// Per-frame action run by Update. It is set to StateInitialize once the base Start finishes,
    /// and StateInitialize clears it, so it runs once per assignment.
    /// </summary>
    Action m_state;

    int m_Page = 0;
    int m_PageMax = 0;
    int m_Select = 0;
    List<Weapon> m_DispWeaponList = new List<Weapon>();
    List<Weapon> m_WeaponList = new List<Weapon>();
    /// <summary>
    /// Selected IDs, their code names and their marker objects share one slot index.
    /// </summary>
    int[] m_SelectID = new int[SELECT_MAX];
    GameObject[] m_InstnceObj = new GameObject[SELECT_MAX];
    string[] m_SelectCodeName = new string[SELECT_MAX];


    protected override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        if (m_state != null)
            m_state();
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        m_state = StateInitialize;
    }

    /// <summary>
    /// Registers a callback on the weapon list promise and clears m_state at once, so the fetch
    /// starts only once even if the list arrives frames later.
    /// </summary>
    void StateInitialize()
    {
        DataManager.Instance.GetWeaponList().Then(items =>
        {
            m_WeaponList.Clear();

            foreach (var item in items)
            {
                if (item.UnitId == 0 && item.IsProtected == false)
                {
                    m_WeaponList.Add(item);
                }
            }

            m_WeaponListMax.text = string.Format("{0}", m_WeaponList.Count);

            m_Page = 0;

            // Zero-based index of the last page. 56 weapons give 55/56 = 0, which is one page, and
            // 57 give 1, which is two pages. An empty list gives -1/56 = 0, since integer division
            // truncates toward zero.
            m_PageMax = (m_WeaponList.Count - 1) / WEAPON_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }

            m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
            m_SaleNumber.text = "0";

            DispWeaponIconSort();

            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

        });

        m_state = null;
    }

    /// <summary>
    /// Re-sorts with the current stored setting, copies the result back into m_WeaponList, and
    /// draws the current page with that order.
    /// </summary>
    void DispWeaponIconSort()
    {
        string sortField;
        string sortDir;
        int sortType;

        var sorted = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList.ToArray(), out sortField, out sortDir, out sortType);

        m_WeaponList.Clear();

        foreach (var sortedWeapon in sorted)
        {
            m_WeaponList.Add(sortedWeapon);
        }

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        DispWeaponIcon(m_Page, sortType);
    }

    /// <summary>
    /// Builds icons for indexes start to end-1. With 70 weapons, page 1 gives start 56 and end
    /// clamped from 112 to 70, so 14 icons. Each collider is sized to one grid cell. Afterwards the
    /// sale total is recomputed and the scroll view returns to the top.
    /// </summary>
    void DispWeaponIcon(int page, int sortType)
    {

        DestoryIcon();

        int start = page * WEAPON_DISP_MAX;

        if (start >= m_WeaponList.Count)
        {
            return;
        }

        int end = start + WEAPON_DISP_MAX;

        if (end >= m_WeaponList.Count)
        {
            end = m_WeaponList.Count;
        }

        m_DispWeaponList.Clear();
        for (int i = start; i < end; i++)
        {
            if (i >= m_WeaponList.Count)
            {
                break;
            }

            m_DispWeaponList.Add(m_WeaponList[i]);
        }

        IconBase.DISP_TYPE dispType;

        //ソート条件が攻撃力なら左を攻撃力、以外はレベル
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


			m_Grid.Reposition();
        }


        // Markers of the old page were children of its icons and went with them, so each stored ID
        // found on this page gets a new marker. IDs on other pages stay selected without a marker.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectID[i] == 0)
            {
                continue;
            }


            for (int j = 0; j < icon.Length; j++)
            {
                if (m_SelectID[i] == icon[j].GetComponent<ItemIcon>().WeaponData.ID)
                {
                    m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
                    m_InstnceObj[i].SetActive(true);
                    m_InstnceObj[i].transform.parent = icon[j].transform;
                    m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    m_InstnceObj[i].transform.localScale = Vector3.one;

                    break;
                }
            }
        }

        GetSaleGold();

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);

    }

    /// <summary>
    /// Detaching first takes the children out of the grid immediately, since Destroy only takes
    /// effect at the end of the frame.
    /// </summary>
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

        // Paging wraps: after the last page comes the first, and before the first comes the last.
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
    /// <summary>
    /// Toggles the pressed weapon. If its ID is in a slot, that slot and its marker are cleared.
    /// Otherwise the count rises and the ID, code name and a new marker go into the first free
    /// slot. A 31st pick pushes m_Select to 31, so it is set back to 30 and the press is ignored.
    /// </summary>
    void OnIconPressRelease(GameObject obj)
    {
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectID[i] == obj.GetComponent<ItemIcon>().WeaponData.ID)
            {
                m_SelectID[i] = 0;
                m_SelectCodeName[i] = null;
                Destroy(m_InstnceObj[i]);
                m_Select--;

                m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

                GetSaleGold();

                SoundManager.Instance.PlaySE(SoundManager.SE_02);

                return;
            }
        }

        m_Select++;
        if (m_Select > SELECT_MAX)
        {
            m_Select = SELECT_MAX;
            return;
        }

        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectID[i] != 0)
            {
                continue;
            }

            m_SelectID[i] = obj.GetComponent<ItemIcon>().WeaponData.ID;
            m_SelectCodeName[i] = obj.GetComponent<ItemIcon>().WeaponData.Code;

            m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
            m_InstnceObj[i].SetActive(true);
            m_InstnceObj[i].transform.parent = obj.transform;
            m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            m_InstnceObj[i].transform.localScale = Vector3.one;

            break;
        }


        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);


        SoundManager.Instance.PlaySE(SoundManager.SE_02);


        GetSaleGold();
    }
    #endregion


    #region Event
    public void OnSelectClear()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        SelectClear();
    }

    /// <summary>
    /// Empties every slot and destroys the markers, then refreshes the count and the sale total.
    /// </summary>
    void SelectClear()
    {
        m_Select = 0;

        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectID[i] = 0;
            m_SelectCodeName[i] = null;
            Destroy(m_InstnceObj[i]);
        }


        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);


        GetSaleGold();
    }

    /// <summary>
    /// With nothing selected only an error sound plays; otherwise the common UI is hidden and a
    /// confirmation dialog opens.
    /// </summary>
    public void OnFixPress()
    {
        if (m_Select == 0)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_16);
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.Instance.HideCommonUI(true, true, true, true);

        YesNoDialog.Open(gameObject, "確認", "選択した武器を売却します。", () =>
        {
            OnDialogYesButton();
        }, () =>
        {
            OnDialogNoButton();
        });
    }

    /// <summary>
    /// Collects the non-zero slot IDs and sends them with the total from the sale label. On
    /// success, a dialog shows the gold reported by the server and DialogSellEnd runs when it
    /// closes. On failure only the common UI returns.
    /// </summary>
    void OnDialogYesButton()
    {
        if (m_Select == 0)
        {
            return;
        }

        int[] target = new int[m_Select];
        target = Array.FindAll(m_SelectID, d => 0 < d);
        Server.Instance.WeaponsSell(target, m_SaleNumber.text.ToInteger(), res =>
        {
            print(res.Data);
            OkDialog.Open(gameObject, "売却完了",
                string.Format("選択した武器を\n{0}ゴールドで売却しました。",
                    res.Data.TotalGold), () => DialogSellEnd());
        }, () =>
        {
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
        });
    }

    /// <summary>
    /// Clears the grid and the selection, then reloads the user status and runs StateInitialize
    /// again, so the list is rebuilt from fresh data.
    /// </summary>
    void DialogSellEnd()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

        DestoryIcon();
        SelectClear();

        CommonUIMain.Instance.ReloadUserStatus(user =>
        {
            StateInitialize();
        }, false, false);
    }

    void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }

    #endregion

    #region Event
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The sorted result replaces the working list and the view jumps to page 1; m_PageMax
        // keeps the value computed at load.
        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList.ToArray(), (sortField, sortDir, sortType, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

            m_WeaponList.Clear();

            foreach (var sortedWeapon in sorted)
            {
                m_WeaponList.Add(sortedWeapon);
            }

            m_Page = 0;
            DispWeaponIcon(m_Page, sortType);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });

    }
    #endregion

    /// <summary>
    /// Sums RetireGold over the listed weapons whose ID is in a selection slot; picks worth 100 and
    /// 250 show 350.
    /// </summary>
    void GetSaleGold()
    {
        var selectWeapons = m_WeaponList.FindAll(unit => m_SelectID.Contains(unit.ID));

        int saleGold = 0;
        foreach (var weapon in selectWeapons)
        {
            saleGold += weapon.RetireGold;
        }

        m_SaleNumber.text = saleGold.ToString();


    }
}
