/*
 * Lets the player pick up to ten material weapons to feed into the base weapon held by
 * m_WeaponStrange. StateInitialize fetches the owned weapons, drops protected ones and the base,
 * and shows them thirty per page in a sorted grid beside the base weapon's stats. Tapping an icon
 * toggles it in a fixed ten-slot array with a marker on the icon, and SetExpToGold recomputes the
 * previewed experience and gold after each change. Confirming sends the selected IDs to the server
 * and hands the response to a WeaponStrangePowerUp animation. When that finishes, the screen
 * reloads the user status, refreshes the base weapon and starts over from StateInitialize.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

/// <summary>
/// 強化画面
/// </summary>
public class WeaponStrangeSelect : MonoBehaviour
{
	#region Constants
    /// <summary>
    /// Icons per page; also the divisor for the page count.
    /// </summary>
    private const int WEAPON_DISP_MAX = 30;
    /// <summary>
    /// Slot count for m_SelectWeapon and m_InstnceObj; the "/10" in the selection labels mirrors
    /// it.
    /// </summary>
    private const int SELECT_MAX = 10;
	#endregion

	#region SerializeFields
    /// <summary>
    /// 武器御業
    /// </summary>
    [SerializeField] private WeaponStrange m_WeaponStrange;
    /// <summary>
    /// ベース武器
    /// </summary>
    [SerializeField] private GameObject m_WeaponFlame;
    /// <summary>
    /// レベル
    /// </summary>
    [SerializeField] private UILabel m_BaseLv;
    /// <summary>
    /// 武器Atk
    /// </summary>
    [SerializeField] private UILabel m_BaseAttack;
    /// <summary>
    /// あと、Lv
    /// </summary>
    [SerializeField] private UILabel m_BaseNextLv;
    /// <summary>
    /// 御業回数
    /// </summary>
    [SerializeField] private UILabel m_BaseRebirthLv;
    /// <summary>
    /// 経験値
    /// </summary>
    [SerializeField] private UISprite m_ExpBar;
    /// <summary>
    /// 総経験値
    /// </summary>
    [SerializeField] private UILabel m_ExpLabel;
    /// <summary>
    /// 総金額
    /// </summary>
    [SerializeField] private UILabel m_GoldLabel;
    /// <summary>
    /// 選択
    /// </summary>
    [SerializeField] private GameObject m_SelectionObj;
    /// <summary>
    /// グリッド
    /// </summary>
    [SerializeField] private UIGrid m_Grid;
    /// <summary>
    /// 最大表示数
    /// </summary>
    [SerializeField] private UILabel m_ListMax;
    /// <summary>
    /// 武器ページ数
    /// </summary>
    [SerializeField] private UILabel m_PageLabel;
    [SerializeField] private GameObject m_BaseSelect;

    [SerializeField] private UILabel m_SelectNumber;
    [SerializeField] private UILabel m_SortLabel;

    /// <summary>
    /// 左矢印ボタン
    /// </summary>
    [SerializeField] private GameObject m_LeftArrow;
    /// <summary>
    /// 右矢印ボタン
    /// </summary>
    [SerializeField] private GameObject m_RightArrow;
    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField] private UIScrollView m_View;
    /// <summary>
    /// パーティ所属武器ラベル
    /// </summary>
    [SerializeField] private GameObject m_PartyLabel;
	#endregion

	#region Fields
    /// <summary>
    /// 表示ページ数
    /// </summary>
    private int m_Page;
    /// <summary>
    /// 表示最大数
    /// </summary>
    private int m_PageMax;
    /// <summary>
    /// The slice of m_WeaponList shown on the current page.
    /// </summary>
    private List<Weapon> m_DispWeaponList = new List<Weapon>();
    private List<Weapon> m_WeaponList = new List<Weapon>();
    private GameObject m_BaseIconObj;

    /// <summary>
    /// Number of filled slots, kept in step with the non-null entries of m_SelectWeapon.
    /// </summary>
    private int m_Select;
    /// <summary>
    /// Fixed slots: deselecting leaves a null gap that a later pick fills, so filled entries need
    /// not be contiguous.
    /// </summary>
    private Weapon[] m_SelectWeapon = new Weapon[SELECT_MAX];

    /// <summary>
    /// 選択場所を指すオブジェクト
    /// </summary>
    private GameObject[] m_InstnceObj = new GameObject[SELECT_MAX];

    private int m_currentSortField;
    private int m_currentSortDir;
	#endregion

	#region Properties
	#endregion

	#region Methods
    /// <summary>
    /// The server reply is handled asynchronously. The resets after the Then call run at once,
    /// while the list, paging, icons and callback follow when the response arrives.
    /// </summary>
    public void StateInitialize(Action callback = null)
    {
        m_WeaponList.Clear();
        m_LeftArrow.SetActive(false);
        m_RightArrow.SetActive(false);
        DestoryIcon();
        Server.Instance.WeaponsList().Then(res =>
        {
            var weapons = res.Data.Weapons.Convert((weaponInfo) => weaponInfo.ToWeapon());
            foreach (var wp in weapons)
            {
                if (wp.IsProtected) continue;
                // The base weapon itself is never offered as material.
                if (m_WeaponStrange.BaseWeapon.ID == wp.ID) continue;
                m_WeaponList.Add(wp);
            }

            m_ListMax.text = string.Format("{0}", m_WeaponList.Count);
            m_Page = 0;
            // Last page index by integer division: 30 weapons give 0 (one page), 31 give 1 (two
            // pages), and an empty list gives (-1)/30, which C# truncates to 0.
            m_PageMax = (m_WeaponList.Count - 1) / WEAPON_DISP_MAX;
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
            DispSelectWeaponIcon();
            if (callback != null)
            {
                callback();
                callback = null;
            }
        });
        m_ExpBar.fillAmount = 0f;
        m_Select = 0;
        m_SelectNumber.text = string.Format("{0}/10", m_Select);
        m_ExpLabel.text = "0";
        m_GoldLabel.text = "0";
    }

    /// <summary>
    /// Rebuilds the base weapon icon in the frame, destroying the previous one, then fills the
    /// level, attack, rebirth and remaining-experience labels.
    /// </summary>
    private void DispSelectWeaponIcon()
    {
        Destroy(m_BaseIconObj);
        GameObject weaponicon = ItemIcon.CreateInstance(m_WeaponStrange.BaseWeapon, this.gameObject, IconBase.DISP_TYPE.LV);
        weaponicon.transform.parent = m_WeaponFlame.transform;
        weaponicon.transform.localPosition = new Vector3(-144f, 15f, 0f);
        weaponicon.transform.localScale = Vector3.one;
        m_BaseIconObj = weaponicon;

        m_BaseLv.text = string.Format("{0}/{1}", m_WeaponStrange.BaseWeapon.Level, m_WeaponStrange.BaseWeapon.MaxLevel);
        m_BaseAttack.text = m_WeaponStrange.BaseWeapon.Attack.ToString();
        m_BaseRebirthLv.text = m_WeaponStrange.BaseWeapon.RebirthLevel.ToString();
        m_BaseNextLv.text = m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp.ToString();
        // At max level, the remaining experience and the bar read zero. Otherwise the label shows
        // experience left to the next level; for example, NextTotalExp 500 and CurrentExp 420 show
        // 80.
        if (m_WeaponStrange.BaseWeapon.Level >= m_WeaponStrange.BaseWeapon.MaxLevel)
        {
            m_BaseNextLv.text = "0";
            m_ExpBar.fillAmount = 0f;
        }
        else
        {
            var nextExp = (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().CurrentExp;
            m_BaseNextLv.text = nextExp.ToString();
            m_ExpBar.fillAmount = m_WeaponStrange.BaseWeapon.GetLevelCalc().ExpRatio;
        }
    }
    /// <summary>
    /// 選択画面からベースを選ぶ画面に
    /// </summary>
    public void ReturnBaseSelect()
    {
        // Slots and marker references are cleared here; the markers sit under grid icons, so
        // DestoryIcon removes them along with the icons.
        Destroy(m_BaseIconObj);
        DestoryIcon();
        m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectWeapon[i] = null;
            m_InstnceObj[i] = null;
        }
        m_BaseLv.text = string.Format("0/0");
        m_BaseAttack.text = "0";
        m_BaseNextLv.text = "0";
        m_BaseRebirthLv.text = "0";
        m_ExpBar.fillAmount = 0f;
    }
    /// <summary>
    /// Clears every slot and destroys its marker; with no slots filled, SetExpToGold then shows 0
    /// experience and 0 gold.
    /// </summary>
    public void OnSelectClear()
    {
        m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectWeapon[i] = null;
            Destroy(m_InstnceObj[i]);
        }
        m_SelectNumber.text = string.Format("{0}/10", m_Select);
        SetExpToGold();
    }
    /// <summary>
    /// SortButton
    /// </summary>
    private void DispWeaponIconSort()
    {
        string sortField;
        string sortDir;
        int sortType;
        // Re-sorts the whole list with the stored sort setting every time a page is shown, then
        // displays m_Page.
        var sortedWeapons = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList.ToArray(), out sortField, out sortDir, out sortType);
        m_WeaponList.Clear();
        foreach (var weapon in sortedWeapons)
        {
            m_WeaponList.Add(weapon);
        }

        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
        DispWeaponIcon(m_Page, sortType);
    }
    /// <summary>
    /// Dispのオブジェクト生成とグリッド登録
    /// </summary>
    /// <param name="page"></param>
    private void DispWeaponIcon(int page, int sortType)
    {
        DestoryIcon();
        // Shows indices from page * 30 up to 30 more or the list end; with 45 weapons, page 1
        // shows 30 to 44. A start past the end leaves the grid empty.
        int iTemp = page * WEAPON_DISP_MAX;
        if (iTemp >= m_WeaponList.Count)
        {
            return;
        }
        int iMax = iTemp + WEAPON_DISP_MAX;
        if (iMax >= m_WeaponList.Count)
        {
            iMax = m_WeaponList.Count;
        }
        m_DispWeaponList.Clear();
        for (int i = iTemp; i < iMax; i++)
        {
            if (i >= m_WeaponList.Count)
            {
                break;
            }
            m_DispWeaponList.Add(m_WeaponList[i]);
        }

        IconBase.DISP_TYPE type;
        // Sort type 5 shows attack on the icons; every other type shows level.
        if (sortType == 5)
            type = IconBase.DISP_TYPE.ATK;
        else
            type = IconBase.DISP_TYPE.LV;

        GameObject[] insts = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), this.gameObject, type);
        foreach (var obj in insts)
        {
            m_Grid.AddChild(obj.transform);
            obj.transform.localScale = Vector3.one;
            // Sizes the collider to a grid cell so the whole cell takes touches.
            obj.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0f);

            SetPartyObject(obj.GetComponent<ItemIcon>());
            m_Grid.Reposition();
        }
        //現在表示されている中で選択されているものがあったら対応させる。
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectWeapon[i] == null) continue;
            for (int j = 0; j < insts.Length; j++)
            {
                if (m_SelectWeapon[i].ID == insts[j].GetComponent<ItemIcon>().WeaponData.ID)
                {
                    // A new marker is made for each selected weapon found on this page; earlier
                    // markers went away with the old icons.
                    m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
                    m_InstnceObj[i].SetActive(true);
                    m_InstnceObj[i].transform.parent = insts[j].transform;
                    m_InstnceObj[i].transform.localPosition = new Vector3(0f, 0f, 0f);
                    m_InstnceObj[i].transform.localScale = Vector3.one;
                    break;
                }
            }
        }
        m_View.UpdateScrollbars();
        // Resets the scroll view to its start after each rebuild.
        m_View.SetDragAmount(0f, 0f, false);
    }
    /// <summary>
    /// 不要になったｲﾝｽﾀﾝｽの破棄
    /// </summary>
    private void DestoryIcon()
    {
        //先ほど生成したインスタンスを破棄する
        foreach (var inst in m_Grid.GetChildList())
        {
            // Detached first because Unity defers Destroy to the end of the frame; otherwise the
            // grid would still list the dying icons until then.
            inst.parent = null;
            Destroy(inst.gameObject);
        }
    }
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_Page++;
        // Paging wraps: going past the last page returns to the first.
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_Page--;
        // Going before the first page wraps to the last.
        if (0 > m_Page)
        {
            m_Page = m_PageMax;
        }
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }
    private void OnIconPressRelease(GameObject obj)
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // Taps on the base weapon are ignored.
        if (m_WeaponStrange.BaseWeapon.ID == obj.GetComponent<ItemIcon>().WeaponData.ID)
        {
            return;
        }
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectWeapon[i] == null) continue;
            // Tapping an already selected weapon deselects it: its slot is freed, its marker
            // destroyed, and the count and preview updated.
            if (m_SelectWeapon[i].ID == obj.GetComponent<ItemIcon>().WeaponData.ID)
            {
                m_SelectWeapon[i] = null;
                Destroy(m_InstnceObj[i]);
                m_Select--;
                m_SelectNumber.text = string.Format("{0}/10", m_Select);
                SetExpToGold();
                return;
            }
        }
        // The count is raised before the limit check, so an eleventh pick is undone here and
        // leaves the selection unchanged.
        m_Select++;
        if (m_Select > SELECT_MAX)
        {
            m_Select = SELECT_MAX;
            return;
        }
        m_SelectNumber.text = string.Format("{0}/10", m_Select);
        // Fills the first free slot. For example, after picking A, B and C into slots 0 to 2 and
        // deselecting B, the next pick lands in slot 1.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectWeapon[i] != null) continue;
            m_SelectWeapon[i] = obj.GetComponent<ItemIcon>().WeaponData;
            m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
            m_InstnceObj[i].SetActive(true);
            m_InstnceObj[i].transform.parent = obj.transform;
            m_InstnceObj[i].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_InstnceObj[i].transform.localScale = Vector3.one;
            SetExpToGold();
            break;
        }
    }
    /// <summary>
    /// 補正
    /// </summary>
    public void OnFixPress()
    {
        // With nothing selected, only the SE_16 sound plays.
        if (m_Select == 0)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_16, false);
            return;
        }
        else
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            // The common UI hidden here is shown again by either dialog answer or by the server
            // callbacks.
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            YesNoDialog.Open(this.gameObject,
                "確認",
                string.Format("{0}の\n強化をします。", m_WeaponStrange.BaseWeapon.Name),
                () => OnDialogYesButton(),
                () => OnDialogNoButton()
                );
        }

    }

    private void OnDialogYesButton()
    {
        int[] weaponids;
        int setCount = 0;
        // Two passes over the slots: the first sizes the ID array, the second copies IDs in slot
        // order, so gaps left by deselection are dropped.
        foreach (var weapon in m_SelectWeapon)
        {
            if (weapon == null) continue;
            if (0 < weapon.ID)
            {
                setCount++;
            }
        }
        weaponids = new int[setCount];
        setCount = 0;
        foreach (var weapon in m_SelectWeapon)
        {
            if (weapon == null) continue;
            weaponids[setCount] = weapon.ID;
            setCount++;
        }

        // The second callback only restores the common UI.
        Server.Instance.WeaponsEnhanceWithWeapons(m_WeaponStrange.BaseWeapon.ID, weaponids, res =>
        {
            Debug.Log(res);
            var obj = Resources.Load("UI/Party/WeaponStrangePowerUp");
            GameObject reinforcement = Instantiate(obj) as GameObject;
            // The selection screen stays hidden while the animation plays. The base weapon passed
            // on still holds the pre-enhancement values, which SetData shows as the starting
            // point.
            m_WeaponStrange.gameObject.SetActive(false);

			reinforcement.GetComponent<WeaponStrangePowerUp>().SetData(m_WeaponStrange.BaseWeapon, res, () =>
            {
                // ユーザー情報を更新
				CommonUIMain.Instance.ReloadUserStatus(user =>
				{
					m_WeaponStrange.gameObject.SetActive(true);
					// The enhanced weapon from the response replaces the base weapon before the
					// labels are refreshed and the list is refetched.
					m_WeaponStrange.BaseWeapon = res.Data.Weapon.ToWeapon();
					m_BaseLv.text = string.Format("{0}/{1}", m_WeaponStrange.BaseWeapon.Level, m_WeaponStrange.BaseWeapon.MaxLevel);
					m_BaseAttack.text = m_WeaponStrange.BaseWeapon.Attack.ToString();
					m_BaseRebirthLv.text = m_WeaponStrange.BaseWeapon.RebirthLevel.ToString();

					if (m_WeaponStrange.BaseWeapon.Level >= m_WeaponStrange.BaseWeapon.MaxLevel)
					{
						m_BaseNextLv.text = "0";
						m_ExpBar.fillAmount = 0f;
					}
					else
					{
						var nextExp = (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponStrange.BaseWeapon.GetLevelCalc().CurrentExp;
						m_BaseNextLv.text = (nextExp).ToString();
						m_ExpBar.fillAmount = m_WeaponStrange.BaseWeapon.GetLevelCalc().ExpRatio;
					}

					// Must precede StateInitialize, since the rebuilt grid reattaches markers for
					// any weapons still held in slots.
					OnSelectClear();
					// 所持武器情報を更新
					StateInitialize();

					CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
				}, false, false);
			});
        }, () =>
        {
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
        });
    }
    /// <summary>
    /// Restores the common UI hidden in OnFixPress.
    /// </summary>
    private void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // The dialog's result replaces the list and the view returns to page 0. DispWeaponIcon is
        // called directly because the list arrives already sorted, and m_PageMax is left
        // unchanged.
        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList.ToArray(), (sortField, sortDir, sortType, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

            m_WeaponList.Clear();
            foreach (Weapon weapon in sorted)
            {
                m_WeaponList.Add(weapon);
            }

            m_Page = 0;
            DispWeaponIcon(m_Page, sortType);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }
    /// <summary>
    /// Compacts the filled slots into an array for EnhanceCalc, which supplies the experience given
    /// and the gold spent; with no slots filled, both labels read 0.
    /// </summary>
    private void SetExpToGold()
    {
        int weaponcount = 0;
        foreach (Weapon wp in m_SelectWeapon)
        {
            if (wp != null)
            {
                weaponcount++;
            }
        }
        if (weaponcount == 0)
        {
            m_ExpLabel.text = "0";
            m_GoldLabel.text = "0";
            return;
        }
        Weapon[] wps = new Weapon[weaponcount]; 
        weaponcount = 0;
        foreach (Weapon wp in m_SelectWeapon)
        {
            if (wp != null)
            {
                wps[weaponcount] = wp;
                weaponcount++;
            }
        }
        var calc = new EnhanceCalc(m_WeaponStrange.BaseWeapon, wps);
        m_ExpLabel.text = calc.GivenExp.ToString();
        m_GoldLabel.text = calc.SpendGold.ToString();
    }

    private void SetPartyObject(ItemIcon weapon)
    {
        // target starts null, so every icon gets its own copy of the party label at local y -62.
        Transform target = null;
        if (null == target)
        {
            GameObject label = Instantiate(m_PartyLabel) as GameObject;
            label.SetActive(true);
            label.transform.parent = weapon.transform;
            label.transform.localPosition = new Vector3(0, -62, 0);
            label.transform.localScale = Vector3.one;
            target = label.transform;
        }
        // Icons sharing the base weapon's Code get "限界↑" appended to that label.
        if (weapon.WeaponData.Code.Equals(m_WeaponStrange.BaseWeapon.Code))
        {
            UILabel l = target.GetComponent<UILabel>();
            l.text += "限界↑";
        }
    }
	#endregion
}
