/*
 * Lists the weapons that fit the selected unit's job, 30 per page, sorted by the current weapon
 * sort setting, and reports the tapped weapon to EquipMain.WeaponData. SetWeaponList stores all
 * weapons once. SetWeaponType runs each time EquipMain gets a unit: it filters that array by Job
 * into m_WeaponList, resets to page 0 and redraws. Every redraw removes the selection overlay and
 * clears EquipMain.WeaponData. An icon gets one marker when its weapon is held by the selected
 * unit and a different marker when another listed unit holds it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RSG;

using Belrador.System.API;
using FieldPlayer = QuestState.FieldPlayer;

public class EquipWeaponSelect : MonoBehaviour
{
	/// <summary>
	/// Icons per page, the same as the member list.
	/// </summary>
	private const int WEAPON_DISP_MAX = 30;

	[SerializeField] private EquipMain m_EquipMain;
	[SerializeField] private EquipMemberSelect m_EquipMemberSelect;
	[SerializeField] private UIGrid m_Grid;
	[SerializeField] private UILabel m_WeaponListMax;
	[SerializeField] private UILabel m_PageLabel;
	[SerializeField] private UILabel m_SortLabel;
	[SerializeField] private UIScrollView m_View;
	[SerializeField] private GameObject m_SelectObj;
	[SerializeField] private GameObject m_EquipObj;
	[SerializeField] private GameObject m_EquipOtherObj;
	[SerializeField] private GameObject m_LeftArrow;
	[SerializeField] private GameObject m_RightArrow;

	private GameObject m_InsSelectObj;
	/// <summary>
	/// Marker for the selected unit's own weapon. It is destroyed at the start of each icon
	/// rebuild.
	/// </summary>
	private GameObject m_InsEquipObj;
	
	private Weapon[] m_WeaponListAll;				//全武器
	private List<Weapon> m_DispWeaponList = new List<Weapon>();	//表示用の武器リスト
	private List<Weapon> m_WeaponList = new List<Weapon>();		//選択してる職業の武器リスト
	
	/// <summary>
	/// 0 means no job is chosen yet. SetWeaponList resets it to 0.
	/// </summary>
	private int m_SelectWeaponType;

	private int m_Page;
	private int m_PageMax;

	private Action m_state;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		m_InsSelectObj = null;
		m_InsEquipObj = null;

		m_state = null;
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update ()
	{
		if(null != m_state) {
			m_state();
		}
	}

	public void SetWeaponList(Weapon[] weaponlist)
	{
		m_WeaponListAll = weaponlist;
		m_SelectWeaponType = 0;
	}

	/// <summary>
	/// Replaces the weapon by ID in both the full array and the filtered list, so later refiltering
	/// sees its new UnitId. It then sorts and redraws.
	/// </summary>
	public void ChangeWeaponList(Weapon weapon)
	{
		if(null==weapon) return;

		for(int i = 0; i < m_WeaponListAll.Length; ++i) {
			if(m_WeaponListAll[i].ID == weapon.ID) {
				m_WeaponListAll[i] = weapon;
				break;
			}
		}

		for(int i = 0; i < m_WeaponList.Count; ++i) {
			if(m_WeaponList[i].ID == weapon.ID) {
				m_WeaponList[i] = weapon;
				break;
			}
		}
		
		DispWeaponIconSort();

		DelectSelectObj();
	}

	private void CreateWeaponList(int weapon_type)
	{
		// With type 0 the method returns before clearing, so m_WeaponList keeps whatever it held
		// before.
		if(0 == weapon_type) return;

		m_WeaponList.Clear();

		foreach(var item in m_WeaponListAll) {
			if(weapon_type == item.Job) {
				m_WeaponList.Add(item);
			}
		}		
	}

	private void DispWeaponIconSort()
	{
		//ソート
		string sortField, sortDir;
		int sortType;
		// Sorting works on an array copy. The result is copied back so m_WeaponList keeps the
		// sorted order for paging.
		var array = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList.ToArray(), out sortField, out sortDir, out sortType);
		m_WeaponList.Clear();
		foreach(var item in array) {
			m_WeaponList.Add(item);
		}
		m_SortLabel.text = $"{sortField} / {sortDir}";

		//ステータスアイコン表示
		DispWeaponIcon(m_Page, sortType);
	}

	/// <summary>
	/// 武器のアイコン表示
	/// </summary>
	/// <param name="page">Page.</param>
	private void DispWeaponIcon(int page, int sortType)
	{
		DelectSelectObj();
		DestoryIcon();

		int startpos = page*WEAPON_DISP_MAX;
		// A page past the end leaves the grid empty, and the count label is not updated.
		if(m_WeaponList.Count <= startpos) return;

		int endpos = startpos+WEAPON_DISP_MAX;
		if(m_WeaponList.Count <= endpos) {
			endpos = m_WeaponList.Count;
		}

		m_DispWeaponList.Clear();
		for(int i = startpos; i < endpos; ++i) {
			if(i >= m_WeaponList.Count) break;

			m_DispWeaponList.Add(m_WeaponList[i]);
		}

		var disptype = IconBase.DISP_TYPE.LV;
		// Weapon sort numbers map differently from unit sort numbers: only 5 switches the icons to
		// ATK, and everything else shows LV.
		if(sortType == 5) {
			disptype = IconBase.DISP_TYPE.ATK;
		}
		var objs = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), gameObject, disptype);

		Destroy(m_InsEquipObj);
		foreach(var item in objs) {
			m_Grid.AddChild(item.transform);
			item.transform.localScale = Vector3.one;
			item.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0.0f);
			m_Grid.Reposition();

			// The weapon's UnitId matches the selected unit, so it gets the own-weapon marker at
			// offset (28, 39).
			if(null != m_EquipMain.UnitData && (m_EquipMain.UnitData.ID == item.GetComponent<ItemIcon>().WeaponData.UnitId)) {
				m_InsEquipObj = Instantiate(m_EquipObj) as GameObject;
				m_InsEquipObj.SetActive(true);
				m_InsEquipObj.transform.parent = item.transform;
				m_InsEquipObj.transform.localPosition = new Vector3(28.0f, 39.0f, 0.0f);
				m_InsEquipObj.transform.localScale = Vector3.one;
			}
			else {
				// Otherwise the member list is searched for the holder. A weapon whose UnitId
				// matches no listed unit gets no marker.
				foreach(var unit in m_EquipMemberSelect.UnitList) {
					if(unit.ID == item.GetComponent<ItemIcon>().WeaponData.UnitId) {
						GameObject obj = Instantiate(m_EquipOtherObj) as GameObject;
						obj.SetActive(true);
						obj.transform.parent = item.transform;
						obj.transform.localPosition = new Vector3(28.0f, 39.0f, 0.0f);
						obj.transform.localScale = Vector3.one;
					}
				}
			}
		}
		
		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0.0f, 0.0f, false);

		// Shows the number of weapons that fit the job, not the number on this page.
		m_WeaponListMax.text = string.Format("{0}", m_WeaponList.Count);
	}

	private void DestoryIcon()
	{
		foreach(var item in m_Grid.GetChildList()) {
			item.parent = null;
			Destroy(item.gameObject);
		}
	}

	public void OnWeaponListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		++m_Page;
		// Wraps to page 0 past the last page. The list is sorted again before the redraw.
		if(m_Page > m_PageMax) {
			m_Page=0;
		}
		
		DispWeaponIconSort();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
	}

	public void OnWeaponListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		--m_Page;
		if(0 > m_Page) {
			m_Page=m_PageMax;
		}

		DispWeaponIconSort();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
	}

	private void OnIconPressRelease(GameObject obj)
	{
		//クリック音	
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// Reuses one overlay. It is created again after DelectSelectObj has destroyed it.
		if(null == m_InsSelectObj) {
			m_InsSelectObj = Instantiate(m_SelectObj) as GameObject;
		}

		m_InsSelectObj.SetActive(true);
		m_InsSelectObj.transform.parent = obj.transform;
		m_InsSelectObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_InsSelectObj.transform.localScale = Vector3.one;

		m_EquipMain.WeaponData = obj.GetComponent<ItemIcon>().WeaponData;
	}

	private void DelectSelectObj()
	{
		// Every redraw and list change calls this, so the chosen weapon is dropped along with its
		// overlay.
		Destroy(m_InsSelectObj);
		m_EquipMain.WeaponData = null;
	}

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// The sorted result replaces m_WeaponList and the view goes back to page 0. m_PageMax
		// stays as it was, because sorting keeps the count.
		CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList.ToArray(),
					(sortField, sortDir, sortType, sorted) => {
						m_SortLabel.text = $"{sortField} / {sortDir}";

						//表示用のリストと入れ替え
						m_WeaponList.Clear();
						foreach(var item in sorted) {
							m_WeaponList.Add(item);
						}

						//ページ戻し
						m_Page = 0;

						DispWeaponIcon(m_Page, sortType);
						m_PageLabel.text = $"{m_Page+1}/{m_PageMax+1}";
					}
		);
	}
	
	public void SetWeaponType(int type)
	{
		m_SelectWeaponType = type;
		CreateWeaponList(m_SelectWeaponType);
		
		m_Page = 0;

		// For example, 0 weapons give -1/30 = 0 and 45 give 44/30 = 1. The label then reads "1/1"
		// or "1/2".
		m_PageMax = (m_WeaponList.Count-1)/WEAPON_DISP_MAX;
		m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);

		//表示
		m_LeftArrow.SetActive(false);
		m_RightArrow.SetActive(false);

		if(0 < m_PageMax) {
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}

		DispWeaponIconSort();
	}
}
