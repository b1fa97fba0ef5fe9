/*
 * Lists the player's units in pages of 54 icons and lets an item be applied to a tapped unit.
 * Start loads the units, then the parties and usable items, before sorting and drawing the first
 * page; a failure in either load goes to the Home scene. Drawing is a coroutine that adds one icon
 * per frame, and any draw still running is stopped before a new one starts. Each icon gets a label
 * naming the parties that contain the unit, with a marker added when the unit's ID equals
 * User.ReinforcementUnitId.
 */
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;
using UnityEngine;

public class MemberItemUse : BelradorUIMain
{
	/// <summary>
	/// Page size; the methods below use the literal 54 rather than this constant, so the two must
	/// change together.
	/// </summary>
	private const int UNIT_DISP_MAX = 54;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UILabel m_UnitListMax;

	[SerializeField]
	private UILabel m_PageLabel;

	[SerializeField]
	private UILabel m_SortLabel;

	[SerializeField]
	private UIScrollView m_View;

	[SerializeField]
	private GameObject m_LeftArrow;

	[SerializeField]
	private GameObject m_RightArrow;

	[SerializeField]
	private GameObject m_PartyLabel;

	/// <summary>
	/// Unit list in its current sort order; pages slice it by index.
	/// </summary>
	private Unit[] m_UnitList;

	/// <summary>
	/// Zero-based current page; m_PageMax is the zero-based index of the last page.
	/// </summary>
	private int m_Page;

	private int m_PageMax;

	private Party[] m_Party;

	private Item[] m_ItemList;

	/// <summary>
	/// The draw coroutine in progress, kept so it can be stopped before the next draw.
	/// </summary>
	private IEnumerator m_coroutine;

	private List<Unit> m_DispUnit = new List<Unit>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		DataManager.Instance.GetUnitsWithWeaponList().Then(delegate(Unit[] unitList)
		{
			m_UnitList = unitList;
			m_UnitListMax.text = $"{m_UnitList.Length}/{DataManager.Instance.User.MaxUnits}";
			m_Page = 0;
			// For example, 54 units give 53/54 = 0, one page, and 55 units give 1, two pages. With
			// no units, -1/54 truncates to 0, giving one empty page.
			m_PageMax = (m_UnitList.Length - 1) / 54;
			m_PageLabel.text = $"{m_Page + 1}/{m_PageMax + 1}";
			m_LeftArrow.SetActive(value: false);
			m_RightArrow.SetActive(value: false);
			// The arrows appear only when there is more than one page.
			if (0 < m_PageMax)
			{
				m_LeftArrow.SetActive(value: true);
				m_RightArrow.SetActive(value: true);
			}
			// Parties must load before drawing, because SetPartyObject reads m_Party for every
			// icon.
			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(delegate(Party[] parties)
			{
				m_Party = parties;
				m_ItemList = DataManager.Instance.GetItemList().FindUseItemTypes();
				SortDispUnitIcon();
				CommonUI.ShowCommonUI();
			}).Catch(delegate
			{
				CommonUIMain.GotoNextScene("Home");
			});
		}).Catch(delegate
		{
			CommonUIMain.GotoNextScene("Home");
		});
	}

	/// <summary>
	/// Reapplies the stored sort setting on every call, page changes included, and draws m_Page
	/// with the sort type it returns.
	/// </summary>
	private void SortDispUnitIcon()
	{
		string sortField;
		string sortDir;
		int sortType;
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir, out sortType);
		m_SortLabel.text = $"{sortField} / {sortDir}";
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		m_coroutine = DispUnitIcon(m_Page, sortType);
		StartCoroutine(m_coroutine);
	}

	private IEnumerator DispUnitIcon(int page, int sortType)
	{
		DestoryIcon();
		// Page 2 covers indices 108 to 161, with the end clamped to the list length; a start past
		// the end leaves the grid cleared and empty.
		int s = page * 54;
		if (s >= m_UnitList.Length)
		{
			yield break;
		}
		int e = s + 54;
		if (e >= m_UnitList.Length)
		{
			e = m_UnitList.Length;
		}
		m_DispUnit.Clear();
		for (int num = s; num < e; num++)
		{
			if (num >= m_UnitList.Length)
			{
				break;
			}
			m_DispUnit.Add(m_UnitList[num]);
		}
		IconBase.DISP_TYPE type;
		// Sort types 6, 5 and 3 make the icons show ATK, HP and COST; any other type shows level.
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
		bool alreadyResetPos = false;
		foreach (Unit item in m_DispUnit)
		{
			Unit unitInfo = item;
			GameObject icon = UnitIcon.CreateInstance(unitInfo, null, base.gameObject, type);
			m_Grid.AddChild(icon.transform);
			icon.transform.localScale = Vector3.one;
			// Sizing the collider to the grid cell makes the whole cell respond to taps.
			icon.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0f);
			SetPartyObject(icon.GetComponent<UnitIcon>());
			m_Grid.Reposition();
			// Scroll bars and drag position reset once per draw, after the first icon is placed.
			if (!alreadyResetPos)
			{
				m_View.UpdateScrollbars();
				m_View.SetDragAmount(0f, 0f, updateScrollbars: false);
				alreadyResetPos = true;
			}
			// Yields a frame after each icon, so a full page takes 54 frames.
			yield return null;
		}
	}

	private void DestoryIcon()
	{
		Transform[] childList = m_Grid.GetChildList().ToArray();
		foreach (Transform transform in childList)
		{
			// Each child is detached first because Destroy only takes effect at the end of the
			// frame; this keeps the dying icons out of the next Reposition.
			transform.parent = null;
			Object.Destroy(transform.gameObject);
		}
	}

	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_Page++;
		// Wraps from the last page back to the first.
		if (m_Page > m_PageMax)
		{
			m_Page = 0;
		}
		SortDispUnitIcon();
		m_PageLabel.text = $"{m_Page + 1}/{m_PageMax + 1}";
	}

	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_Page--;
		// Wraps from the first page to the last.
		if (0 > m_Page)
		{
			m_Page = m_PageMax;
		}
		SortDispUnitIcon();
		m_PageLabel.text = $"{m_Page + 1}/{m_PageMax + 1}";
	}

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.OpenUnitSortWindow(base.gameObject, m_UnitList, delegate(string sortField, string sortDir, int sortType, Unit[] sorted)
		{
			m_SortLabel.text = $"{sortField} / {sortDir}";
			// The sorted list replaces m_UnitList and the first page is drawn with the new sort
			// type directly; SortDispUnitIcon is not called.
			m_UnitList = sorted;
			m_Page = 0;
			if (m_coroutine != null)
			{
				StopCoroutine(m_coroutine);
			}
			m_coroutine = DispUnitIcon(m_Page, sortType);
			StartCoroutine(m_coroutine);
			m_PageLabel.text = $"{m_Page + 1}/{m_PageMax + 1}";
		});
	}

	private void OnIconPressRelease(GameObject obj)
	{
		CommonUIMain.Instance.HideCommonUI();
		UnitIcon component = obj.GetComponent<UnitIcon>();
		Unit unitInfo = component.UnitData;
		// With no usable items, only an OK dialog opens.
		if (0 < m_ItemList.Length)
		{
			// The tapped unit is passed by ref; the first callback only restores the common UI,
			// and the second reloads the items.
			UseItemListDialog.Open(base.gameObject, "アイテムを適用します", "団員にアイテムを適用します", ref unitInfo, m_ItemList, delegate
			{
				CommonUI.ShowCommonUI();
			}, delegate
			{
				DataManager.Instance.GetItemList(delegate(ItemListResponse.ItemInfo[] itemInfo)
				{
					// After the reload, the item list is filtered again, and the unit in
					// m_UnitList with the same ID gets the entry skill that GetEntrySkill(5)
					// returns from the icon's unit.
					m_ItemList = itemInfo.ToItems().FindUseItemTypes();
					Unit[] unitList = m_UnitList;
					foreach (Unit unit in unitList)
					{
						if (unit.ID == unitInfo.ID)
						{
							unit.EntrySkill.SetSpecialSkill(component.UnitData.EntrySkill.GetEntrySkill(5));
							break;
						}
					}
					CommonUI.ShowCommonUI();
				}, delegate
				{
				});
			});
		}
		else
		{
			OkDialog.Open(base.gameObject, "アイテム", "適用出来るアイテムを持っていません", delegate
			{
				CommonUI.ShowCommonUI();
			});
		}
	}

	private void SetPartyObject(UnitIcon unitIcon)
	{
		// The label letter is picked by party index.
		string[] array = new string[6] { "A", "B", "C", "D", "E", "ア" };
		Transform transform = null;
		for (int i = 0; i < m_Party.Length; i++)
		{
			List<Unit> member = m_Party[i].GetMember();
			for (int j = 0; j < member.Count; j++)
			{
				// Null slots and other units are skipped, so a unit in several parties extends the
				// same label.
				if (member[j] == null || member[j].ID != unitIcon.UnitData.ID)
				{
					continue;
				}
				if (null == transform)
				{
					GameObject gameObject = Object.Instantiate(m_PartyLabel) as GameObject;
					gameObject.SetActive(value: true);
					gameObject.transform.parent = unitIcon.transform;
					gameObject.transform.localPosition = new Vector3(0f, -66f, 0f);
					gameObject.transform.localScale = Vector3.one;
					// Slot 0 of a party gets the [ce4054] NGUI color tag and other slots get
					// [ffffff]. For example, slot 0 of party A plus slot 2 of party C gives
					// [ffffff][ce4054]A/[ffffff]C.
					if (j == 0)
					{
						gameObject.GetComponent<UILabel>().text = $"[ce4054]{array[i]}";
					}
					else
					{
						gameObject.GetComponent<UILabel>().text = $"[ffffff]{array[i]}";
					}
					transform = gameObject.transform;
				}
				else if (j == 0)
				{
					transform.GetComponent<UILabel>().text = $"[ffffff]{transform.GetComponent<UILabel>().text}/[ce4054]{array[i]}";
				}
				else
				{
					transform.GetComponent<UILabel>().text = $"[ffffff]{transform.GetComponent<UILabel>().text}/[ffffff]{array[i]}";
				}
			}
		}
		// A unit whose ID equals User.ReinforcementUnitId gets the [6acd00] marker, either on a
		// new label or on a new line of its party label.
		if (unitIcon.UnitData.ID != DataManager.Instance.User.ReinforcementUnitId)
		{
			return;
		}
		if (null == transform)
		{
			GameObject gameObject2 = Object.Instantiate(m_PartyLabel) as GameObject;
			gameObject2.SetActive(value: true);
			gameObject2.transform.parent = unitIcon.transform;
			gameObject2.transform.localPosition = new Vector3(0f, -66f, 0f);
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.GetComponent<UILabel>().text = "[6acd00]助";
			transform = gameObject2.transform;
		}
		else
		{
			transform.GetComponent<UILabel>().text += "[6acd00]\n助";
		}
	}
}
