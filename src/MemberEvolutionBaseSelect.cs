/*
 * Shows the player's units as a paged, sorted grid of icons so one can be picked as the evolution
 * base. StateInitialize loads units and then parties, sets the count and page labels and calls
 * SortDispUnitIcon, whose coroutine rebuilds the grid one icon per frame. Pager and sort handlers
 * reuse that coroutine. Pressing an icon either shows an error dialog or stores the unit on
 * MemberEvolution and moves to the evolution-select panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DefaultInactive]
public class MemberEvolutionBaseSelect : MonoBehaviour
{
	/// <summary>
	/// Icons per page. With 120 units, PageMax = (120 - 1) / 54 = 2, so the page label runs from
	/// 1/3 to 3/3.
	/// </summary>
	const int UNIT_DISP_MAX = 54;

	[SerializeField]
	private MemberEvolution m_MemberEvolution;

	[SerializeField]
	private GameObject m_EvolutionSelect;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UILabel m_UnitListMax;

	[SerializeField]
	private UILabel m_PageLabel;

	[SerializeField]
	private UILabel m_SortLabel;

	[SerializeField]
	private GameObject m_LeftArrow;

	[SerializeField]
	private GameObject m_RightArrow;

	[SerializeField]
	private UIScrollView m_View;

	[SerializeField]
	private GameObject m_PartyLabel;

	private Unit[] m_UnitList;

	private Party[] m_Party;

	private List<Unit> m_DispUnit = new List<Unit>();

	private int m_Page;
	private int m_PageMax;

	private Action m_state;
	private Action m_InitState;

	/// <summary>
	/// Handle of the running DispUnitIcon coroutine, so it can be stopped first; two running at
	/// once would both add icons to the grid.
	/// </summary>
	private IEnumerator m_coroutine;

	/// <summary>
	/// The callback is stored, not run: StateInitialize calls it once the unit and party data have
	/// arrived and the first page is queued.
	/// </summary>
	public void StartActive(Action callback)
	{
		gameObject.SetActive(true);
		m_InitState = callback;
	}

	void Start()
	{
		m_state = StateInitialize;
	}

	void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}


	/// <summary>
	/// The units and parties arrive as two chained promises. The Catch covers both
	/// requests; if either request fails, the user is sent to Home. The state is cleared right away,
	/// so the data is requested only once per activation.
	/// </summary>
	public void StateInitialize()
	{
		DataManager.Instance.GetUnitsWithWeaponList().Then(unitList =>
		{
			return DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties =>
			{
				m_Party = parties;
				m_UnitList = unitList;

				m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);

				m_Page = 0;
				// Zero-based index of the last page. An empty list gives (0 - 1) / 54 = 0 because
				// integer division truncates toward zero, so one page is still shown.
				m_PageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
				m_LeftArrow.SetActive(false);
				m_RightArrow.SetActive(false);
				// The arrows are shown only when there is more than one page.
				if (0 < m_PageMax)
				{
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}
				SortDispUnitIcon();

				if (m_InitState != null)
				{
					m_InitState();
				}
			});
		}).Catch(ex =>
		{
			CommonUIMain.GotoNextScene("Home");
		});
		m_state = null;
	}

	void SortDispUnitIcon()
	{
		string sortField;
		string sortDir;
		int sortType;
		// Re-sorts by the saved setting on every page change; sortType also picks which stat the
		// icons display.
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir, out sortType);

		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		m_coroutine = DispUnitIcon(m_Page, sortType);
		StartCoroutine(m_coroutine);
	}

	IEnumerator DispUnitIcon(int page, int sortType)
	{
		// 現在表示されているUnitIconはループ前提で削除する
		DestoryIcon();

		// Slice bounds: page 1 of 80 units gives s = 54 and e = 108, clamped to 80, so units 54 to
		// 79 are shown.
		int s = page * UNIT_DISP_MAX;
		if (m_UnitList.Length <= s)
		{
			yield break;
		}
		int e = s + UNIT_DISP_MAX;
		if (m_UnitList.Length <= e)
		{
			e = m_UnitList.Length;
		}

		m_DispUnit.Clear();
		for (int i = s; i < e; i++)
		{
			if (m_UnitList.Length <= i)
			{
				break;
			}
			m_DispUnit.Add(m_UnitList[i]);
		}

		IconBase.DISP_TYPE type;
		// Any sortType other than 6, 5 or 3 falls back to the level display.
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

		// The scrollbars and drag offset are reset only after the first icon, so the view is not
		// pulled back as the rest arrive.
		var alreadyResetPos = false;

		foreach (Unit unit in m_DispUnit)
		{
			GameObject tmp = UnitIcon.CreateInstance(unit, null, gameObject, type);

			m_Grid.AddChild(tmp.transform);
			tmp.transform.localScale = Vector3.one;
			tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
			SetPartyObject(tmp.GetComponent<UnitIcon>());

			m_Grid.Reposition();
			if (!alreadyResetPos)
			{
				m_View.UpdateScrollbars();
				m_View.SetDragAmount(0f, 0f, false);
				alreadyResetPos = true;
			}
			// Yields one frame per icon, so a full 54-icon page takes 54 frames to fill.
			yield return null;
		}
	}

	/// <summary>
	/// Children are unparented before Destroy because Destroy only takes effect at the end of the
	/// frame; otherwise the grid would still list and lay out the old icons.
	/// </summary>
	private void DestoryIcon()
	{
		foreach (var t in m_Grid.GetChildList())
		{
			t.parent = null;
			Destroy(t.gameObject);
		}
	}

	// アイコンページャー(右)
	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_Page++;
		// Wraps from the last page to the first; the previous-page handler wraps the other way.
		if (m_Page > m_PageMax)
		{
			m_Page = 0;
		}
		SortDispUnitIcon();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}
	// アイコンページャー(左)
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

	/// <summary>
	/// Rejects a unit that has no evolve recipe, or whose ID appears in any party, by hiding the
	/// common UI and showing a dialog. Otherwise it records the unit as the base and moves to the
	/// evolution-select panel.
	/// </summary>
	void OnIconPressRelease(GameObject obj)
	{
		Unit unit = obj.GetComponent<UnitIcon>().UnitData;
		// 進化できないパターン(上限に到達している場合)
		MstEvolveRecipe recipe = MstEvolveRecipe.FindByUnitCode(unit.Code);
		if (recipe == null)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(gameObject, "エラー", "進化の上限です。\nこれ以上進化出来ない団員です。", () =>
			{
				OnOkDialog();
			});
			return;
		}
		for (int i = 0; i < m_Party.Length; ++i)
		{
			List<Unit> member = m_Party[i].GetMember();
			foreach (Unit mem in member)
			{
				if (mem == null)
				{
					continue;
				}
				if (unit.ID == mem.ID)
				{
					CommonUIMain.Instance.HideCommonUI(true, true, true, true);
					OkDialog.Open(gameObject, "エラー", "パーティに編成している団員は\n進化させる事ができません", () =>
					{
						OnOkDialog();
					});
					return;
				}
			}
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_MemberEvolution.BaseUnit = obj.GetComponent<UnitIcon>().UnitData;
		// The first callback is the forward transition, which clears this grid and initializes the
		// evolution-select panel. The next two are the back actions, and the two getters are
		// passed for panel lookup.
		CommonUIMain.GotoNextPanel(gameObject, m_EvolutionSelect,
			// 基盤選択は表示されているオブジェクトを削除する
			() =>
			{
				DestoryIcon();
				GameObject evoSelect = m_EvolutionSelect;
				// Falls back to searching the scene when the serialized reference is null.
				if (evoSelect == null)
				{
					evoSelect = GetEvolutionSelectPanel();
				}
				evoSelect.GetComponent<MemberEvolutionSelect>().StateInitialize();
			},
			// 上(進化選択)から戻るボタンを押した時に呼ばれる
			() =>
			{
				GameObject pan = m_EvolutionSelect;
				if (pan == null)
				{
					pan = GetEvolutionSelectPanel();
				}
				pan.GetComponent<MemberEvolutionSelect>().ReturnBaseSelect();
			},
			// 下(基盤選択)から戻るボタンを押した時に呼ばれる
			() =>
			{
				GameObject pan = GetBaseSelectPanel();
				MemberEvolutionBaseSelect baseSelect = pan.GetComponent<MemberEvolutionBaseSelect>();
				baseSelect.StateInitialize();
			},
			GetBaseSelectPanel, GetEvolutionSelectPanel);
	}

	static GameObject GetBaseSelectPanel()
	{
		MemberEvolution memberEvolution = UnityEngine.Object.FindObjectOfType<MemberEvolution>();
		MemberEvolutionBaseSelect[] selects = memberEvolution.GetComponentsInChildren<MemberEvolutionBaseSelect>(true);
		return selects[0].gameObject;
	}

	static GameObject GetEvolutionSelectPanel()
	{
		MemberEvolution memberEvolution = UnityEngine.Object.FindObjectOfType<MemberEvolution>();
		MemberEvolutionSelect[] selects = memberEvolution.GetComponentsInChildren<MemberEvolutionSelect>(true);
		return selects[0].gameObject;
	}

	void OnOkDialog()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}
	//---------------------------------------------
	//ソート

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList, (sortField, sortDir, sortType, sorted) =>
		{
			m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
			m_UnitList = sorted;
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

	/// <summary>
	/// Attaches a copy of the party label 66 units below the icon's centre. The label shows the
	/// not-evolvable text in red when there is no recipe, the in-party text in yellow when the
	/// unit's ID is in any party, and the evolvable text otherwise.
	/// </summary>
	void SetPartyObject(UnitIcon unitIcon)
	{
		Transform party = null;
		if (party == null)
		{
			GameObject copy = Instantiate(m_PartyLabel) as GameObject;
			copy.SetActive(true);
			copy.transform.parent = unitIcon.transform;
			copy.transform.localPosition = new Vector3(0, -66, 0);
			copy.transform.localScale = Vector3.one;
			party = copy.transform;
		}

		MstEvolveRecipe recipe = MstEvolveRecipe.FindByUnitCode(unitIcon.UnitData.Code);
		UILabel label = party.GetComponent<UILabel>();
		label.text = "進化可能";

		if (recipe == null)
		{
			label.text = "進化不可";
			label.color = new Color(0.8f, 0.24f, 0.32f);
		}
		else
		{
			for (int i = 0; i < m_Party.Length; ++i)
			{
				List<Unit> member = m_Party[i].GetMember();
				for (int j = 0; j < member.Count; ++j)
				{
					if (member[j] == null)
					{
						continue;
					}
					if (member[j].ID != unitIcon.UnitData.ID)
					{
						continue;
					}
					label.text = "編成中";
					label.color = Color.yellow;
				}
			}
		}
	}
}
