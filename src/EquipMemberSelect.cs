/*
 * Shows the player's units as icons in a grid, 30 per page, and reports the chosen unit to
 * EquipMain.SetUnitData. The list is sorted by CommonUIMain's current sort setting. Every redraw
 * destroys all grid children and rebuilds the icons for m_Page. Each icon is labelled with the
 * parties it belongs to and whether it is the reinforcement unit, using m_Party. SetUnitList
 * fetches m_Party before its first draw, so it must run before paging, sorting or ChangeUnitList.
 * Paging wraps at both ends and clears EquipMain.UnitData, so the first icon on the new page
 * becomes selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RSG;

using Belrador.System.API;
using FieldPlayer = QuestState.FieldPlayer;

public class EquipMemberSelect : MonoBehaviour
{
	/// <summary>
	/// Icons per page. For example, 65 units give pages 0 to 2, and the third page holds indexes 60
	/// to 64.
	/// </summary>
	private const int UNIT_DISP_MAX = 30;

	[SerializeField] private EquipMain m_EquipMain;
	[SerializeField] private UIGrid m_Grid;
	[SerializeField] private UILabel m_UnitListMax;
	[SerializeField] private UILabel m_PageLabel;
	[SerializeField] private UILabel m_SortLabel;
	[SerializeField] private UIScrollView m_View;
	[SerializeField] private GameObject m_SelectObj;
	[SerializeField] private GameObject m_LeftArrow;
	[SerializeField] private GameObject m_RightArrow;
	[SerializeField] private GameObject m_PartyLabel;
	
	private Unit[] m_UnitList;
	public Unit[] UnitList { get { return m_UnitList; } }

	private List<Unit>		m_DispUnit = new List<Unit>();
	
	private int m_Page;
	private int m_PageMax;

	/// <summary>
	/// Update runs this each frame while it is non-null. Start sets it to null.
	/// </summary>
	private Action m_state;

	/// <summary>
	/// The single selection overlay, reparented to the chosen icon. Because it is a child of an
	/// icon, redraws destroy it along with the icons.
	/// </summary>
	private GameObject m_InsSelectObj;
	private Party[] m_Party;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		m_state = null;
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
		if(null != m_state) {
			m_state();
		}
	}

	public void SetUnitList(Unit[] unitlist, Unit selectunit)
	{
		int sortType;
		string sortField, sortDir;

		// Sorts with the saved setting and returns the field and direction text for the label,
		// plus sortType, which picks the stat shown on the icons.
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(unitlist, out sortField, out sortDir, out sortType);
		m_SortLabel.text = $"{sortField} / {sortDir}";

		m_Page = 0;

		//選択してるのがいたら、そのページへ
		if(null != selectunit) {
			int unitpos = 0;
			foreach(var item in m_UnitList) {
				if(item.ID == selectunit.ID) {
					break;
				}
				unitpos++;
			}
			// The page holding the preselected unit. For example, index 47 gives page 47/30 = 1.
			m_Page = unitpos/UNIT_DISP_MAX;
		}

		//仕様変更:全数表示する
		m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);
		
		// Integer division gives the last page index. 30 units give 29/30 = 0, 31 give 1, and an
		// empty list gives -1/30 = 0, because C# truncates toward zero.
		m_PageMax = (m_UnitList.Length-1)/UNIT_DISP_MAX;
		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);

		m_LeftArrow.SetActive(false);
		m_RightArrow.SetActive(false);
		
		// The arrows are only shown when there is more than one page.
		if(0 < m_PageMax) {
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}

		// Parties are loaded, and the unit cache updated, before drawing, because SetPartyObject
		// reads m_Party for every icon.
		DataManager.Instance.GetPartyListAndUpdateUnitCache()
			.Then((parties) => {
				m_Party = parties;
				DispUnitIcon(m_Page, sortType, selectunit);
			})
			.Catch((ex) => {
				CommonUIMain.GotoNextScene("Home");
			});
	}

	/// <summary>
	/// Swaps in the refreshed unit by ID. The list is then sorted again, because the changed values
	/// can move it, and the current page is redrawn.
	/// </summary>
	public void ChangeUnitList(Unit unit)
	{
		for(int i = 0; i < m_UnitList.Length; ++i) {
			if(m_UnitList[i].ID == unit.ID) {
				m_UnitList[i] = unit;
				break;
			}
		}

		SortDispUnitIcon();
	}

	private void SortDispUnitIcon()
	{
		string sortField, sortDir;
		int sortType;
		//ソート
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir, out sortType);
		m_SortLabel.text = $"{sortField} / {sortDir}";
		
		//アイコン表示
		DispUnitIcon(m_Page, sortType);
	}

	/// <summary>
	/// selectunit is only used when EquipMain has no unit yet. It says which icon to select first.
	/// </summary>
	private void DispUnitIcon(int page, int sortType, Unit selectunit = null)
	{
		DestoryIcon();

		int startpos = page*UNIT_DISP_MAX;
		// A page past the end only clears the grid, so nothing gets selected.
		if(m_UnitList.Length <= startpos) return;

		int endpos = startpos+UNIT_DISP_MAX;
		if(m_UnitList.Length <= endpos) {
			endpos = m_UnitList.Length;
		}

		m_DispUnit.Clear();
		for(int i = startpos; i < endpos; ++i) {
			if(i >= m_UnitList.Length) break;

			m_DispUnit.Add(m_UnitList[i]);
		}

		IconBase.DISP_TYPE disptype;
		// Each icon shows the stat being sorted on. sortType 6 shows ATK, 5 shows HP, 3 shows
		// COST, and every other value shows LV.
		if(sortType == 6) {
			disptype = IconBase.DISP_TYPE.ATK;
		}
		else if(sortType == 5) {
			disptype = IconBase.DISP_TYPE.HP;
		}
		else if(sortType == 3) {
			disptype = IconBase.DISP_TYPE.COST;
		}
		else {
			disptype = IconBase.DISP_TYPE.LV;
		}

		var objs = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, gameObject, disptype);
		foreach(var item in objs) {
			m_Grid.AddChild(item.transform);
			item.transform.localScale = Vector3.one;
			// The collider is sized to the whole grid cell, so the full cell takes touches.
			item.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);

			SetPartyObject(item.GetComponent<UnitIcon>());

			m_Grid.Reposition();
		}
		
		m_View.UpdateScrollbars();
		// Resets the scroll view to its start after each rebuild.
		m_View.SetDragAmount(0.0f, 0.0f, false);

		//初回のみ[選択ユニットIDがなければ最初を選択]
		if(null == m_EquipMain.UnitData) {
			// Set to null because the old overlay was a child of an icon that DestoryIcon just
			// queued for destruction. Unity's Destroy happens later, so reusing the reference
			// would attach an object that is about to vanish.
			m_InsSelectObj = null;

			int selectpos = 0;
			if(null != selectunit) {
				//前回の続きから
				foreach(var item in m_DispUnit) {
					if(item.ID == selectunit.ID) {
						break;
					}

					selectpos++;
				}
			}

			// Selects the icon matching selectunit, or the first icon on the page when selectunit
			// is null or not on it.
			SelectObject(m_Grid.GetChild(selectpos).gameObject);
		}
		else {
			//前回の続きから
			SetSelectObject();
		}
	}

	private void DestoryIcon()
	{
		foreach(var item in m_Grid.GetChildList()) {
			// Detaching first takes the icon out of the grid's children straight away, since
			// Destroy only happens later and a repositioning would still count it.
			item.parent = null;
			Destroy(item.gameObject);
		}
	}

	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		++m_Page;
		// Wraps past the last page to the first. With m_PageMax 2, page 2 goes to 0.
		if(m_Page > m_PageMax) {
			m_Page=0;
		}

		m_EquipMain.UnitData = null;

		SortDispUnitIcon();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
	}

	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		--m_Page;
		if(0 > m_Page) {
			m_Page=m_PageMax;
		}

		m_EquipMain.UnitData = null;

		SortDispUnitIcon();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
	}

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// The sort window returns the sorted array. The list then goes back to page 0 with no unit
		// chosen, so the first icon gets selected.
		CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList,
					(sortField, sortDir, sortType, sorted) => {
						m_SortLabel.text = $"{sortField} / {sortDir}";
						m_UnitList = sorted;

						//ページ戻し
						m_Page = 0;
						m_EquipMain.UnitData = null;

						DispUnitIcon(m_Page, sortType);
						m_PageLabel.text = $"{m_Page+1}/{m_PageMax+1}";
					}
		);
	}

	private void OnIconPressRelease(GameObject obj)
	{
		//クリック音	
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		SelectObject(obj);
	}


	private void SelectObject(GameObject obj)
	{
		//ユニットアイコンクリック
		if(null == m_InsSelectObj) {
			// Only one overlay is made and reused. It is created again only after it has been
			// destroyed.
			m_InsSelectObj = Instantiate(m_SelectObj) as GameObject;
		}

		m_InsSelectObj.SetActive(true);
		m_InsSelectObj.transform.parent = obj.transform;
		m_InsSelectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_InsSelectObj.transform.localScale = Vector3.one;
		UnitIcon unitIcon = obj.GetComponent<UnitIcon>();

		// Passing the unit also refilters the weapon list to that unit's job.
		m_EquipMain.SetUnitData(unitIcon.UnitData);
	}

	private void SetSelectObject()
	{
		var list = m_Grid.GetChildList();

		foreach(var item in list) {
			UnitIcon unitIcon = item.GetComponent<UnitIcon>();
			if(m_EquipMain.UnitData.ID == unitIcon.UnitData.ID) {
				// A fresh overlay is made every time, because the previous one was destroyed along
				// with the old icons.
				m_InsSelectObj = Instantiate(m_SelectObj) as GameObject;
				m_InsSelectObj.SetActive(true);
				m_InsSelectObj.transform.parent = item.transform;
				m_InsSelectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				m_InsSelectObj.transform.localScale = Vector3.one;

				m_EquipMain.SetUnitData(unitIcon.UnitData);

				break;
			}
		}
	}

	/// <summary>
	/// partyName is indexed by party position j. A unit in slot 0 of a party gets the colour tag
	/// [ce4054], and other slots get white. Membership in several parties is joined with "/". For
	/// example, slot 0 of party A and slot 2 of party C gives "[ce4054]A", then
	/// "[ffffff][ce4054]A/[ffffff]C".
	/// </summary>
	private void SetPartyObject(UnitIcon unitIcon)
	{
		string[] partyName = {"A", "B", "C", "D", "E", "ア"};

		Transform insObj = null;
		for(int j = 0; j < m_Party.Length; j++) {
			List<Unit> unitList = m_Party[j].GetMember();

			for(int k = 0; k < unitList.Count; k++) {
				if(null == unitList[k]) continue;

				if(unitList[k].ID != unitIcon.UnitData.ID) continue;

				if(null == insObj) {
					GameObject obj = Instantiate(m_PartyLabel) as GameObject;
					obj.SetActive(true);
					obj.transform.parent = unitIcon.transform;
					// The label is placed 66 units below the icon centre.
					obj.transform.localPosition = new Vector3(0.0f, -66.0f, 0.0f);
					obj.transform.localScale = Vector3.one;

					if(k == 0) {
						obj.GetComponent<UILabel>().text = string.Format("[ce4054]{0}", partyName[j]);
					}
					else {
						obj.GetComponent<UILabel>().text = string.Format("[ffffff]{0}", partyName[j]);
					}

					insObj = obj.transform;
				}
				else {
					if(k == 0) {
						insObj.GetComponent<UILabel>().text = string.Format("[ffffff]{0}/[ce4054]{1}", insObj.GetComponent<UILabel>().text, partyName[j]);
					}
					else {
						insObj.GetComponent<UILabel>().text = string.Format("[ffffff]{0}/[ffffff]{1}", insObj.GetComponent<UILabel>().text, partyName[j]);
					}
				}
			}
		}

		//援軍に入っているかどうか
		var user = DataManager.Instance.User; 
		// The reinforcement unit gets a green marker. It goes on a new line if a party label
		// already exists.
		if(unitIcon.UnitData.ID == user.ReinforcementUnitId) {
			if(null == insObj) {
				GameObject obj = Instantiate(m_PartyLabel) as GameObject;
				obj.SetActive(true);
				obj.transform.parent = unitIcon.transform;
				obj.transform.localPosition = new Vector3(0.0f, -66.0f, 0.0f);
				obj.transform.localScale = Vector3.one;

				obj.GetComponent<UILabel>().text = "[6acd00]助";

				insObj = obj.transform;
			}
			else {
				insObj.GetComponent<UILabel>().text += "[6acd00]\n助";
			}
		}
	}
}
