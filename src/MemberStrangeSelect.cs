/*
 * Lets the player pick up to ten material units to feed into the base unit held by
 * m_MemberStrange, then sends the enhancement to the server. StateInitialize loads units and
 * parties, keeps only units that are in no party, not protected, not the reinforcement unit and
 * not the base unit, sorts them by the saved setting and lays out one page of 25 icons through a
 * coroutine. Icon presses toggle entries in a fixed ten-slot array, whose markers sit under page
 * icons and are rebuilt on every redraw. OnFixPress confirms, OnDialogYesButton calls the server,
 * and the screen then reloads through StateInitialize.
 */
using Belrador.System.API;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using RSG;

public class MemberStrangeSelect : MonoBehaviour
{
	// 1ページあたりの表示最大数
	const int UNIT_DISP_MAX = 25;
    // 選択最大数
    const int SELECT_MAX = 10;

	[SerializeField]
	private MemberStrange m_MemberStrange;
	[SerializeField]
	private GameObject m_CharaFlame;
	[SerializeField]
	private UILabel m_BaseUnitLv;
	[SerializeField]
	private UILabel m_BaseUnitHp;
	[SerializeField]
	private UILabel m_BaseUnitAttack;
	[SerializeField]
	private UILabel m_BaseUnitNextLv;
	[SerializeField]
	private UILabel m_BaseUnitSkillLv;
	[SerializeField]
	private UILabel m_BaseUnitRebirthLv;
	[SerializeField]
	private UISprite m_ExpBar;
	[SerializeField]
	private UILabel m_ExpLabel;
	[SerializeField]
	private UILabel m_GoldLabel;

	[SerializeField]
	private GameObject m_SelectionObj;
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private UIScrollView m_View;
	[SerializeField]
	private UILabel m_UnitListMax;
	[SerializeField]
	private UILabel m_PageLabel;
    [SerializeField]
    private UILabel m_SelectNumber;
    [SerializeField]
    private UILabel m_SortLabel;

	[SerializeField]
	private GameObject m_LeftArrow;
	[SerializeField]
	private GameObject m_RightArrow;
    [SerializeField]
    private UIButton m_MemberButton;
    [SerializeField]
    private GameObject m_PartyLabel;

    /// <summary>
    /// Zero-based current page; m_PageMax is the last valid page index, so the page label shows
    /// both plus one.
    /// </summary>
    private int m_Page;
    private int m_PageMax;

    private List<Unit> m_DispUnit = new List<Unit>();
	private List<Unit> m_UnitList = new List<Unit>();

    /// <summary>
    /// Fixed slots for chosen material units, where null means an empty slot; slots can be freed
    /// out of order, so m_Select counts filled slots rather than pointing at the next free one.
    /// </summary>
    private Unit[] m_SelectUnit = new Unit[SELECT_MAX];
    private GameObject m_BaseIconObj;
    /// <summary>
    /// Selection marker objects, index-aligned with m_SelectUnit; each is parented under a page
    /// icon, so it is destroyed along with that icon.
    /// </summary>
    private GameObject[] m_InstnceObj = new GameObject[SELECT_MAX];
    private int m_Select = 0;
    private int m_currentSortField;
    private int m_currentSortDir;
    private TutorialPhaseController m_tutorialPhaseCtl;
    /// <summary>
    /// Set once the tutorial controller is available; icon presses are ignored until then.
    /// </summary>
    private bool m_init;

    void Awake()
    {
    }

	public void StateInitialize(Action callback = null)
    {
        // Clears the old page icons before the asynchronous loads refill the grid.
        DestoryIcon();

        TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl) =>
        {
            m_tutorialPhaseCtl = ctl;
            // Hooks the member button into the tutorial controller before any unit data is
            // requested.
            m_tutorialPhaseCtl.OverrideEvent<MemberStrangeSelect>(this, m_MemberButton);

            // ここにあるボタンは必ず押せるようにする（チュートリアルとかに関係無く）.
            m_init = true;

            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);

            DataManager.Instance.GetUnitsWithWeaponList().Then(unitList => {
                m_UnitList.Clear();

                // Party data is needed to exclude every unit placed in a party; the inner loops
                // stop at the first party member whose ID matches.
                DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties =>
                {
                    for (int i = 0; i < unitList.Length; i++)
                    {
                        bool flag = false;

                        for (int j = 0; j < parties.Length; j++)
                        {
                            List<Unit>  party = parties[j].GetMember();
                            foreach (var unit1 in party)
                            {
                                if (unit1 == null)
                                    continue;

                                if (unitList[i].ID == unit1.ID)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag)
                                break;
                        }
                        // A unit is offered as material only if it is in no party, not protected,
                        // not the user's reinforcement unit and not the base unit itself.
                        if (flag == false && unitList[i].IsProtected == false  && unitList[i].ID != DataManager.Instance.User.ReinforcementUnitId && unitList[i].ID != m_MemberStrange.BaseUnit.ID )
                        {
                                m_UnitList.Add(unitList[i]);
                        }
                    }

                    m_UnitListMax.text = string.Format("{0}", m_UnitList.Count);

                    // fix: ページ数を先に計算しておかないとsortに影響が出る
                    m_Page = 0;
                    // Integer division gives the last page index: 25 units give 24/25 = 0, a
                    // single page, and 26 give 1, two pages; with no units C# truncates -1/25 to
                    // 0, so the label reads 1/1.
                    m_PageMax = (m_UnitList.Count - 1) / UNIT_DISP_MAX;
                    m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

                    // Arrows appear only when there is more than one page; they were hidden at the
                    // start of the callback.
                    if (0 < m_PageMax)
                    {
                        m_LeftArrow.SetActive(true);
                        m_RightArrow.SetActive(true);
                    }

                    // ソートされた状態で表示
                    SortDispUnitIcon();
                    // Draws the base unit panel after the list so its icon and stats match
                    // m_MemberStrange.BaseUnit as it is now.
                    DispSelectUnitIcon();

                    if (callback != null)
                    {
                        callback();
                        // Cleared after the call so the captured callback runs at most once.
                        callback = null;
                    }
                }).Catch(ex => {
                    // Failing to load either units or parties leaves this screen and returns to
                    // Home.
                    CommonUIMain.GotoNextScene("Home", false);
                });
            }).Catch(ex => {
                CommonUIMain.GotoNextScene("Home", false);
            });
        });

        // These resets of the totals and selection count run right after the tutorial controller
        // is requested, not inside its callback.
        m_ExpBar.fillAmount = 0;
        m_Select = 0;
        m_ExpLabel.text = "0";
        m_GoldLabel.text = "0";
    }

    // 選択したユニットのアイコン表示
    void DispSelectUnitIcon()
    {
        // Replaces any previous base icon rather than stacking a new one under the frame.
        Destroy(m_BaseIconObj);
        GameObject iconObj = UnitIcon.CreateInstance(m_MemberStrange.BaseUnit, null, this.gameObject, IconBase.DISP_TYPE.LV);
        iconObj.transform.parent = m_CharaFlame.transform;
        iconObj.transform.localPosition = new Vector3(-144, 15, 0);
        iconObj.transform.localScale = Vector3.one;

        m_BaseIconObj = iconObj;

        m_BaseUnitLv.text = string.Format("{0}/{1}", m_MemberStrange.BaseUnit.Parameter.Level, m_MemberStrange.BaseUnit.LevelMax);
        m_BaseUnitHp.text = m_MemberStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
        m_BaseUnitAttack.text = m_MemberStrange.BaseUnit.Parameter.Attack.ToString();
        m_BaseUnitRebirthLv.text = m_MemberStrange.BaseUnit.ExtLevelCount.ToString();
        // At max level there is no next level, so the remaining experience shows 0 and the bar is
        // empty; otherwise the remainder is NextTotalExp minus CurrentExp, truncated to int.
        if (m_MemberStrange.BaseUnit.Level >= m_MemberStrange.BaseUnit.LevelMax)
        {
            m_BaseUnitNextLv.text = "0";
            m_ExpBar.fillAmount = 0;
        }
        else
        {
            int calc = (int)(m_MemberStrange.BaseUnit.GetLevelCalc().NextTotalExp - m_MemberStrange.BaseUnit.GetLevelCalc().CurrentExp);
            m_BaseUnitNextLv.text = calc.ToString();
            m_ExpBar.fillAmount = m_MemberStrange.BaseUnit.GetLevelCalc().ExpRatio;
        }

        // The skill level shown is that of the skill in the LV5 entry slot, looked up in battle
        // data by its code.
        string skillCode = m_MemberStrange.BaseUnit.EntrySkill.GetEntrySkill(SkillSlots.SLOT_LV5);
        Skill skill = BattleData.GetSkillData(skillCode);
        m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
    }

    /// <summary>
    /// Drops the base icon, page icons and all selection state; the markers need no separate
    /// Destroy here because they were children of the page icons removed by DestoryIcon.
    /// </summary>
    public void ReturnBaseSelect()
    {
        Destroy(m_BaseIconObj);
        DestoryIcon();
        m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectUnit[i] = null;
            m_InstnceObj[i] = null;
        }
    }

    public void OnSelectClear()
    {
        // Sets LockButtonDisp on the icon each marker sits under, the same flag OnIconPressRelease
        // sets on deselect, before the markers are destroyed.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (null == m_InstnceObj[i])
                continue;

            m_InstnceObj[i].GetComponentInParent<UnitIcon>().LockButtonDisp = true;
        }

        m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectUnit[i] = null;
            Destroy(m_InstnceObj[i]);
        }
        // After clearing, the counter reads 0 against the ten-slot maximum.
        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

    }

    // ソートしてから表示する
    private void SortDispUnitIcon()
    {
        string sortField, sortDir;
        int sortType;
        // Re-sorts with the saved sort setting on every call, so paging also reapplies it;
        // sortType decides which stat the icons display.
        var sortedUnit = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList.ToArray(), out sortField, out sortDir, out sortType);
        m_UnitList.Clear();
        foreach (var unit in sortedUnit)
            m_UnitList.Add(unit);
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        // Stops a fill still in progress so two coroutines never add icons to the grid at once.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        m_coroutine = DispUnitIcon(m_Page, sortType);
        StartCoroutine(m_coroutine);
    }
	private IEnumerator m_coroutine;

    private IEnumerator DispUnitIcon(int page, int sortType)
    {

		DestoryIcon();

		// Page slice bounds: 30 units on page 1 give s = 25 and e = 50 clamped to 30, so five
		// icons; a page past the end shows nothing.
		int s = page * UNIT_DISP_MAX;
		if (s >= m_UnitList.Count)
		{
			yield break;
		}

		int e = s + UNIT_DISP_MAX;
		if (e >= m_UnitList.Count)
		{
			e = m_UnitList.Count;
		}

		m_DispUnit.Clear();
		for (int i = s; i < e; i++)
		{
			if (i >= m_UnitList.Count)
				break;

			m_DispUnit.Add(m_UnitList[i]);
		}

        IconBase.DISP_TYPE type;
        // Sort types 6, 5 and 3 show attack, HP and cost on the icons; any other sort type shows
        // level.
        if (sortType == 6)
        {
            type = IconBase.DISP_TYPE.ATK;
        }
        else if (sortType == 5)
        {
            type = IconBase.DISP_TYPE.HP;
        }
        else if (sortType == 3)
        {
            type = IconBase.DISP_TYPE.COST;
        }
        else
        {
            type = IconBase.DISP_TYPE.LV;
        }

		var obj = new GameObject[m_DispUnit.Count];
        bool alreadyResetPos = false;

		for (int i = 0; i < m_DispUnit.Count; i++)
		{
            var tmp = UnitIcon.CreateInstance(m_DispUnit[i], null, this.gameObject, type);
			obj[i] = tmp;
			m_Grid.AddChild(tmp.transform);
			tmp.transform.localScale = Vector3.one;
			// The collider is sized to a full grid cell so the whole cell accepts presses.
			tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
			// Repositioning after each add keeps the grid laid out while icons arrive one per
			// frame.
			m_Grid.Reposition();

            this.SetPartyObject(tmp.GetComponent<UnitIcon>());

            // Scrollbars are updated and the view scrolled to its start only once, after the first
            // icon is placed.
            if (!alreadyResetPos)
            {
                // no coroutine support in Scroll View
                m_View.UpdateScrollbars();
                m_View.SetDragAmount(0, 0, false);
                alreadyResetPos = true;
            }
            // Yields one frame per icon, spreading icon creation across frames.
            yield return null;
		}

        // Old markers were destroyed with the previous page icons, so each selected unit shown on
        // this page gets a new marker under its icon; selected units on other pages have no marker
        // until their page is shown.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] == null)
                continue;
            for (int j = 0; j < obj.Length; j++)
            {
                if (m_SelectUnit[i].ID == obj[j].GetComponent<UnitIcon>().UnitData.ID)
                {
                    m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
                    m_InstnceObj[i].SetActive(true);
                    m_InstnceObj[i].transform.parent = obj[j].transform;
                    m_InstnceObj[i].transform.localPosition = new Vector3(0, 0, 0);
                    m_InstnceObj[i].transform.localScale = Vector3.one;
                    break;
                }
            }
        }
    }

    // アイコン削除
	void DestoryIcon()
	{
		// Each child is detached before Destroy because Destroy takes effect at frame end;
		// detaching takes it out of the grid at once, so later Reposition and GetChildList calls
		// do not see it.
		foreach (var ite in m_Grid.GetChildList())
		{
			ite.parent = null;
			Destroy(ite.gameObject);
		}
    }

    // 次ページ
    public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// Paging wraps: past the last page goes to page 0, and before page 0 goes to m_PageMax.
		m_Page++;
		if (m_Page > m_PageMax)
		{
			m_Page = 0;
		}
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}
	// 前ページ
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		m_Page--;
		if (0 > m_Page)
		{
			m_Page = m_PageMax;
		}
        SortDispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}

    // アイコン選択
	void OnIconPressRelease(GameObject obj)
    {
        if (!m_init)
            return;

        // The base unit cannot be selected as its own material.
        if (m_MemberStrange.BaseUnit.ID == obj.GetComponent<UnitIcon>().UnitData.ID)
            return;

        UnitIcon icon = obj.GetComponent<UnitIcon>();

        // Protected units are refused with a dialog; the common UI is hidden while it is open and
        // shown again on OK.
        if (icon.UnitData.IsProtected)
        {
            CommonUIMain.Instance.HideCommonUI();
            OkDialog.Open(this.gameObject, "エラー", "保護されている団員は選択出来ません。", delegate ()
            {
                CommonUIMain.Instance.ShowCommonUI();
            });
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // Pressing an already selected unit deselects it: its slot is freed, its marker destroyed
        // and the totals recalculated.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] == null)
                continue;

            if (m_SelectUnit[i].ID == icon.UnitData.ID)
            {
                m_SelectUnit[i] = null;
                Destroy(m_InstnceObj[i]);
                m_Select--;
                m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
                SetExpToGold();
                icon.LockButtonDisp = true;
                return;
            }
        }

        // The count is raised before the limit check, so at ten selections a press raises it to
        // 11, puts it back to 10 and returns without adding anything.
        m_Select++;
        if (m_Select > SELECT_MAX)
        {
            // 練度上昇させるキャラに使用するキャラは10体
            m_Select = SELECT_MAX;
            return;
        }
        m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

        // Fills the first empty slot, which after a deselection may lie before later filled slots.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] != null)
                continue;
            icon.LockButtonDisp = false;
            m_SelectUnit[i] = icon.UnitData;
            m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
            m_InstnceObj[i].SetActive(true);
            m_InstnceObj[i].transform.parent = obj.transform;
            m_InstnceObj[i].transform.localPosition = new Vector3(0, 0, 0);
            m_InstnceObj[i].transform.localScale = Vector3.one;
            SetExpToGold();

            // During the tutorial each new selection advances it by one step.
            if (m_tutorialPhaseCtl.IsShown)
            {
                m_tutorialPhaseCtl.ShowNextStep(false);
            }

            break;
        }
    }

    // 強化確定
    public void OnFixPress()
    {
        // With nothing selected only a sound plays and no dialog opens.
        if(m_Select == 0)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_16);
            return;
        } 
        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.Instance.HideCommonUI();
        YesNoDialog.Open(this.gameObject, "確認", string.Format("{0}の\n強化をします。", m_MemberStrange.BaseUnit.GetName()), () => OnDialogYesButton(), () => OnDialogNoButton());
    }

    void OnDialogYesButton()
    {
        int[] unitIdList;
        int i = 0;
        // The first pass sizes the ID array; the second copies IDs from non-null slots in slot
        // order.
        foreach (var unit1 in m_SelectUnit)
        {
            if (unit1 == null)
                continue;

            if (0< unit1.ID)
                i++;
        }
        unitIdList = new int[i];
        i = 0;
        foreach (var unit1 in m_SelectUnit)
        {
            if (unit1 == null)
                continue;

            unitIdList[i] = unit1.ID;
            i++;
        }

        // The enhance panel is hidden while the request runs and shown again by both the
        // completion and failure paths.
        m_MemberStrange.gameObject.SetActive(false);
        Server.Instance.UnitEnhanceWithUnits(m_MemberStrange.BaseUnit.ID,unitIdList, (UnitEnhanceResponse response) =>
            {
                Debug.Log(response);

                var prefab = Resources.Load("UI/Party/StrangePowerUp");

                var dlg = (GameObject)Instantiate(prefab);
                
                // ダイアログが出現するときにコントローラーがある前提で処理がされている為、
                // 一時的に出現する前に対処する
                if (m_tutorialPhaseCtl.IsShown)
                {
                    // Advances the tutorial phase and clears the override on this screen before
                    // the result dialog appears.
                    m_tutorialPhaseCtl.ShowNextPhase(destroyComingPrevDialog: true, preserveOverrideEvents: false);
                    m_tutorialPhaseCtl.OverrideEvent<MemberStrangeSelect>(this, null);
                }

                // The first callback resumes the current tutorial step; the second runs when the
                // result dialog is finished and refreshes the screen.
                dlg.GetComponent<StrangePowerUp>().SetData(m_MemberStrange.BaseUnit, response, () =>
                {
                    if (m_tutorialPhaseCtl.IsShown)
                    {
                        m_tutorialPhaseCtl.ShowCurrentStep();
                    }
                }, () =>
                {
                    CommonUIMain.Instance.ReloadUserStatus((User user) =>
                    {
                        m_MemberStrange.gameObject.SetActive(true);
                        // The server's unit replaces the base unit, but the previous Weapon
                        // reference is carried over onto it.
                        var powerUpunit = m_MemberStrange.BaseUnit.Weapon;
                        m_MemberStrange.BaseUnit = response.Data.Unit.ToUnit();
                        m_MemberStrange.BaseUnit.Weapon = powerUpunit;
                        m_BaseUnitLv.text = string.Format("{0}/{1}", m_MemberStrange.BaseUnit.Parameter.Level, m_MemberStrange.BaseUnit.LevelMax);
                        m_BaseUnitHp.text = m_MemberStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
                        m_BaseUnitAttack.text = m_MemberStrange.BaseUnit.Parameter.Attack.ToString();
                        m_BaseUnitRebirthLv.text = m_MemberStrange.BaseUnit.ExtLevelCount.ToString();
                        if (m_MemberStrange.BaseUnit.Level >= m_MemberStrange.BaseUnit.LevelMax)
                        {
                            m_BaseUnitNextLv.text = "0";
                        }
                        else
                        {
                            int calc = (int)(m_MemberStrange.BaseUnit.GetLevelCalc().NextTotalExp - m_MemberStrange.BaseUnit.GetLevelCalc().CurrentExp);
                            m_BaseUnitNextLv.text = calc.ToString();
                        }

                        string skillCode = m_MemberStrange.BaseUnit.EntrySkill.GetEntrySkill(SkillSlots.SLOT_LV5);
                        Skill skill = BattleData.GetSkillData(skillCode);
                        m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);

                        m_ExpBar.fillAmount = m_MemberStrange.BaseUnit.GetLevelCalc().ExpRatio;

                        // Clears icons and selection, then reloads the whole list so the consumed
                        // materials drop out.
                        DestoryIcon();
                        OnSelectClear();
                        StateInitialize();

                        CommonUIMain.Instance.ShowCommonUI();

                        if (m_tutorialPhaseCtl.IsShown)
                        {
                            // ダイアログを出現している時はコルーチンが停止しているので、ここで動かす
                            m_tutorialPhaseCtl.ShowNextStep(false);
                        }
                    });
                }
                );
            }, () =>
            {
                // Failure path of the request: restores the panel and common UI without touching
                // the selection.
                m_MemberStrange.gameObject.SetActive(true);
                CommonUIMain.Instance.ShowCommonUI();
            });

        // Runs right after the request is issued, hiding the tutorial step while waiting.
        if (m_tutorialPhaseCtl.IsShown)
        {
            m_tutorialPhaseCtl.HideCurrentStep();
        }
    }
    
    void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI();
    }

    public void OpenSortDialog()
    {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The sort window returns an already sorted array, so this path skips SortDispUnitIcon; it
        // resets to page 0 and redraws with the returned sort type, leaving m_PageMax as is
        // because the unit count is unchanged.
        CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList.ToArray(), (string sortField, string sortDir, int sortType, Unit[] sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            m_UnitList.Clear();
            foreach (var unit in sorted) m_UnitList.Add(unit);
            m_Page = 0;
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            m_coroutine = DispUnitIcon(m_Page, sortType);
            StartCoroutine(m_coroutine);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }
    void SetExpToGold()
    {
        // Counts filled slots, then copies them into a compact array in slot order for
        // EnhanceCalc, which supplies the experience given and gold spent.
        var i = 0;
        
        foreach (var unit1 in m_SelectUnit)
        {
            if (unit1 != null)
                i++;
        }
        // With no selections both totals show 0 and no EnhanceCalc is created.
        if (i == 0)
        {
            m_ExpLabel.text = "0";
            m_GoldLabel.text = "0";
            return;
        }
        var unitId = new Unit[i];
       i = 0;
        foreach (var unit1 in m_SelectUnit)
        {
            if (unit1 != null)
            {
                unitId[i] = unit1;
                i++;
            }
        }
        var calclation = new EnhanceCalc(m_MemberStrange.BaseUnit, unitId);
        m_ExpLabel.text = calclation.GivenExp.ToString();
        m_GoldLabel.text = calclation.SpendGold.ToString();
    }

    private void SetPartyObject(UnitIcon uniticon)
    {
        // A child named PartyLabel(Clone) marks an icon that already has its label, so the label
        // is added at most once per icon.
        var label = uniticon.transform.FindChild("PartyLabel(Clone)");
        if ( null == label )
        {
            GameObject obj = Instantiate(m_PartyLabel) as GameObject;
            obj.SetActive(true);
            obj.transform.parent        = uniticon.transform;
            obj.transform.localPosition = new Vector3(0f, -62f, 0f);
            obj.transform.localScale    = Vector3.one;

            // The first marker text is set when the first four underscore-separated parts of the
            // two unit codes match.
            string[] strange = m_MemberStrange.BaseUnit.Code.Split('_');
            string[] unit = uniticon.UnitData.Code.Split('_');

            if (strange[0].Equals(unit[0]) && strange[1].Equals(unit[1]) && strange[2].Equals(unit[2]) && strange[3].Equals(unit[3]))
            {
                obj.GetComponent<UILabel>().text = "[fd9600]限界↑";
            }

            // The second marker text is appended when the LV5-slot skills of both units share a
            // BindSkillCode, so an icon can show both markers.
            MstSkill s1 = MstSkill.FindByCode(m_MemberStrange.BaseUnit.EntrySkill.GetEntrySkill(SkillSlots.SLOT_LV5));
            MstSkill s2 = MstSkill.FindByCode(uniticon.UnitData.EntrySkill.GetEntrySkill(SkillSlots.SLOT_LV5));
            if (s1.BindSkillCode.Equals(s2.BindSkillCode))
            {
                obj.GetComponent<UILabel>().text += "[4ca1ff]同奥義";
            }
        }
    }
}
