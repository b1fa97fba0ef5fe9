/*
 * Lists the player's units in pages of UNIT_DISP_MAX icons so that one can be picked as the base
 * unit for piece enhancement. Start only queues StateInitialize, and the first Update runs it.
 * StateInitialize loads the unit list and then the parties, sorts by the saved setting and starts
 * a coroutine that builds one icon per frame. The paging buttons and the sort window restart that
 * coroutine, always stopping the one held in m_coroutine first. Tapping an icon stores the unit on
 * the shared PieceStrange and moves to the PieceSelect panel. One of the callbacks passed for that
 * move reruns StateInitialize to reload this list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// かけら強化に使うベースユニット選択
/// </summary>
public class PieceBaseSelect : MonoBehaviour
{
    /// <summary>
    /// 一覧に表示するユニット数(とりあえずなんとなく)
    /// </summary>
    private const int	UNIT_DISP_MAX = 54;

	/// <summary>
	/// PieceSelect reads BaseUnit from this object, so it is the handoff point between the two
	/// panels.
	/// </summary>
	[SerializeField]
	private PieceStrange m_PieceStrange;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UILabel m_UnitListMax;

	[SerializeField]
	private GameObject m_PieceSelect;
	
	[SerializeField]
	private UILabel m_PageLabel;

	[SerializeField] 
	private UILabel m_SortLabel;
	
	[SerializeField]
	private GameObject m_LeftArrow;
	
	[SerializeField]
	private GameObject m_RightArrow;

	/// <summary>
	/// グリッドを表示しているスクロールビュー
	/// </summary>
	[SerializeField]
	private UIScrollView m_View;

	/// <summary>
	/// 編成中の目印
	/// </summary>
	[SerializeField]
	private GameObject	m_PartyLabel;

	// all units
	private Unit[] m_UnitList = null;
	
	// disp units
	private List<Unit> m_DispUnit = new List<Unit>();

	private int m_currentSortField = 0;
	
	private int m_currentSortDir = 0;

	// for next/prev page
	private int m_Page = 0;
	/// <summary>
	/// Zero-based index of the last page: 55 units give (55-1)/54 = 1, so two pages, while 54 units
	/// give 0, so one page.
	/// </summary>
	private int m_PageMax = 0;
	
	/// <summary>
	/// Update runs this once per frame while it is set, and StateInitialize clears it so the
	/// loading requests are issued only once.
	/// </summary>
	private Action m_state = null;
	/// <summary>
	/// Callback from StartActive, invoked after the parties have loaded and the first icon build
	/// has started.
	/// </summary>
	private Action m_InitState = null;
	private TutorialPhaseController m_tutorialPhaseCtl = null;

	/// <summary>
	/// Becomes true only when the tutorial controller arrives, since OnIconPressRelease
	/// dereferences m_tutorialPhaseCtl.
	/// </summary>
	private bool m_init = false;

	private Party[] m_Party = null;
	
	/// <summary>
	/// Activating the object lets Unity call Start on first activation, which queues the loading.
	/// </summary>
	public void StartActive(Action callback)
	{
		
		gameObject.SetActive(true);
		
		m_InitState = callback;
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		// Loading is deferred to the first Update rather than run inside Start.
		m_state = StateInitialize;

		// チュートリアル制御バリバリ
		TutorialPhaseController.GetInstanceAsync(this, (ctl) =>
		{
			m_tutorialPhaseCtl = ctl;
			m_init = true;
		});
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

		   
	/// <summary>
	/// Runs from Update and again from the panel-return callback in OnIconPressRelease. The party
	/// request is nested inside the unit request, so icons are only built after both have arrived.
	/// If either request fails, the scene goes to Home.
	/// </summary>
	private void StateInitialize()
	{
		DataManager.Instance.GetUnitsWithWeaponList().Then(unitList =>
		{
			m_UnitList = unitList;
			m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);

			m_Page = 0;
			// Integer division with the length minus one keeps an exact multiple of 54 from
			// producing an empty extra page.
			m_PageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

			m_LeftArrow.SetActive(false);
			m_RightArrow.SetActive(false);

			// Both arrows are hidden unless there is more than one page.
			if (0 < m_PageMax)
			{
				m_LeftArrow.SetActive(true);
				m_RightArrow.SetActive(true);
			}
			
			// get party members for displaying.
			DataManager.Instance.GetPartyListAndUpdateUnitCache().Then(parties =>
			{
				m_Party = parties;
				SortDispUnitIcon();

				if (m_InitState != null)
				{
					m_InitState();
				}
			}).Catch(ex =>
			{
				CommonUIMain.GotoNextScene("Home");
			});
			
		}).Catch (ex => {
			CommonUIMain.GotoNextScene ("Home");
		});
		
		// Cleared synchronously, before either request resolves, so later frames do not reissue
		// them.
		m_state = null;
	}
	
	private void SortDispUnitIcon()
	{
		string sortField, sortDir;
		int sortType;
		// Replaces m_UnitList with the sorted array, and the returned sortType decides which stat
		// the icons show.
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir, out sortType);
		
		m_SortLabel.text = string.Format ("{0} / {1}", sortField, sortDir);
		
		// UI_UnitGrid script's coroutine.
		{
			// Stopping the earlier build keeps icons from a previous page or order from still
			// being added to the grid.
			if (m_coroutine != null)
			{
				StopCoroutine(m_coroutine);
			}
			m_coroutine = DispUnitIcon(m_Page, sortType);
			StartCoroutine(m_coroutine);
		}
	}
	
	private System.Collections.IEnumerator m_coroutine = null;
	
	/// <summary>
	/// m_Page ページ目のユニットを表示
	/// </summary>
	/// <returns></returns>
	private IEnumerator DispUnitIcon(int page, int sortType) 
	{
		// The grid is emptied first, so an out-of-range page leaves it blank. Example: page 1 with
		// 60 units gives s = 54 and e = 108, which is clamped to 60, so six icons are built.
		DestoryIcon();
		
		//表示範囲
		int s = page * UNIT_DISP_MAX;		
		if (m_UnitList.Length <= s)
			yield break;
		
		int e = s + UNIT_DISP_MAX;
		if (m_UnitList.Length <= e)
			e = m_UnitList.Length;
		
		
		m_DispUnit.Clear();

		for (int i = s ; i < e ; ++i)
		{		
			//リストサイズチェック
			if (m_UnitList.Length <= i)
				break;
			
			m_DispUnit.Add(m_UnitList[i]);
		}
		
		//time to Show
		
		IconBase.DISP_TYPE type;
		// Sort types 6, 5 and 3 show attack, HP and cost on the icons; every other type shows
		// level.
		if (sortType == 6)
		{
			type = IconBase.DISP_TYPE.ATK;
		}
		else if(sortType == 5)
		{
			type = IconBase.DISP_TYPE.HP;
		}
		else if(sortType == 3)
		{
			type = IconBase.DISP_TYPE.COST;
		}
		else
		{ 
			type = IconBase.DISP_TYPE.LV;
		}
		
		// The scrollbars are updated and the view reset to the top only once, after the first
		// icon. The grid is still repositioned after every icon.
		bool alreadyResetPos = false;
		foreach (Unit unit in m_DispUnit)
		{
			GameObject tmp = UnitIcon.CreateInstance(unit, null, this.gameObject, type);
			m_Grid.AddChild(tmp.transform);
			tmp.transform.localScale = Vector3.one;
			tmp.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
			
			SetPartyObject(tmp.GetComponent<UnitIcon>());
			
			m_Grid.Reposition ();
			if (!alreadyResetPos)
			{
				m_View.UpdateScrollbars();
				m_View.SetDragAmount(0.0f, 0.0f, false);
				alreadyResetPos = true;
			}
			
			// Yields after each icon, so a 54-icon page takes 54 frames to fill.
			yield return null;
		}
	}
	
	/// <summary>
	/// ユニットアイコンを破棄する
	/// </summary>
	private void DestoryIcon()
	{
		foreach (Transform child in this.m_Grid.GetChildList())
		{
			// Detaching first takes the child out of the grid immediately, because Destroy only
			// takes effect at the end of the frame.
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
	}
		
	/// <summary>
	/// ユニット一覧次ページボタン
	/// </summary>
	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		
		// Wraps around, so moving forward from the last page returns to page 0; the previous-page
		// button wraps the other way.
		++m_Page;
		if (m_Page > m_PageMax)
		{
			m_Page = 0;
		}

		SortDispUnitIcon();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}
	
	/// <summary>
	/// ユニット一覧前ページボタン
	/// </summary>
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		
		--m_Page;
		if (m_Page < 0)
		{
			m_Page = m_PageMax;
		}

		SortDispUnitIcon();

		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

	}
	
	/// <summary>
	/// ユニットアイコンをタップした時
	/// </summary>
	/// <param name="obj"></param>
	private void OnIconPressRelease(GameObject obj)
	{
		// Taps are ignored until the tutorial controller has been received.
		if (!m_init)
		{
			return;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

		UnitIcon unitIcon = obj.GetComponent<UnitIcon>();
		
		// Units already at their level cap are refused. The common UI is hidden while the OK
		// dialog is open and shown again when it closes.
		if (unitIcon.UnitData.Level >= unitIcon.UnitData.LevelMax)
		{
			// Dialog表示中は他のものは表示しない。
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);			
			OkDialog.Open(
				this.gameObject, 
				"かけら強化", 
				"レベルが上限のキャラクターには\nかけら強化は出来ません。", 
				()=>{
				// ユニット一覧に戻るとCommonUIのOn/Offの仕組みがおかしくなる。
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			});
			return;
		}		
		
		// Must be set before the panel change, because the first callback calls
		// PieceSelect.StateInitialize, which reads BaseUnit.
		m_PieceStrange.BaseUnit = unitIcon.UnitData;
		
		// Three callbacks are passed: the first destroys this list's icons and initialises
		// PieceSelect, the second clears PieceSelect's base display, and the third reruns
		// StateInitialize. When each one runs is decided by GotoNextPanel.
		CommonUIMain.GotoNextPanel(this.gameObject, m_PieceSelect, 
		        ()=>{
			DestoryIcon();
			m_PieceSelect.GetComponent<PieceSelect>().StateInitialize(null);				
		},
		   	()=>{
			m_PieceSelect.GetComponent<PieceSelect>().ReturnBaseSelect();
		},
		   	()=>{
			StateInitialize();
		});

		if (m_tutorialPhaseCtl.IsShown)
		{
			m_tutorialPhaseCtl.ShowNextStep(false);
		}
	}

	
	/// <summary>
	/// 条件を設定するためのウィンドウを開く
	/// </summary>
	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		
		// The sort window hands back an already sorted array. The list returns to page 0 and is
		// rebuilt the same way as in SortDispUnitIcon, without reading the saved sort setting.
		CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList, (sortField, sortDir, sortType, sorted)=>
		                                {
			m_SortLabel.text = string.Format ("{0} / {1}", sortField, sortDir);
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
	/// パーティに編成されていれば編成者を表示
	/// </summary>
	/// <param name="unitIcon">Unit icon.</param>
	private void SetPartyObject(UnitIcon unitIcon)
	{
		// Indexed by party position, so this lookup covers six parties.
		string[] partyCode = new string[]{"A","B","C","D","E","ア"};
		Transform tmpLabel = null;
		
		// The label is created on the first party match, and each later match is appended after a
		// slash. For example, a unit in parties 0 and 2 shows A/C. A match in member slot 0 gets a
		// different colour tag from matches in other slots.
		for (int i = 0; i < m_Party.Length; ++i)
		{
			List<Unit> pUnit = m_Party[i].GetMember();
			for (int j = 0; j < pUnit.Count; ++j)
			{
				if (pUnit[j] == null)
					continue;
				
				if (pUnit[j].ID != unitIcon.UnitData.ID)
					continue;
				
				if (tmpLabel == null)
				{
					GameObject tmp;
					tmp = UnityEngine.Object.Instantiate (m_PartyLabel) as GameObject;
					tmp.SetActive(true);
					tmp.transform.parent = unitIcon.transform;
					// Places the marker 66 units below the icon's origin, as a child of the icon
					// so it is destroyed along with it.
					tmp.transform.localPosition = new Vector3 (0, -66, 0);
					tmp.transform.localScale = Vector3.one;
					
					if (j == 0)
					{
						tmp.GetComponent<UILabel>().text = string.Format("[ce4054]{0}",partyCode[i]);
					}
					else
					{
						tmp.GetComponent<UILabel>().text = string.Format("[ffffff]{0}",partyCode[i]);
					}
					
					tmpLabel = tmp.transform;
				}
				else
				{
					if (j == 0)
					{
						tmpLabel.GetComponent<UILabel>().text = String.Format("[ffffff]{0}/[ce4054]{1}",
						                                                      tmpLabel.GetComponent<UILabel>().text,
						                                                      partyCode[i]);
					}
					else
					{
						tmpLabel.GetComponent<UILabel>().text = String.Format("[ffffff]{0}/[ffffff]{1}",
						                                                      tmpLabel.GetComponent<UILabel>().text,
						                                                      partyCode[i]);
					}
				}
			}
		}
		
		// 助っ人
		if (unitIcon.UnitData.ID == DataManager.Instance.User.ReinforcementUnitId)
		{
			// A unit matching ReinforcementUnitId gets its own marker, or has it added on a new
			// line when it already has a party label.
			if (tmpLabel == null)
			{
				GameObject tmp;

				tmp = UnityEngine.Object.Instantiate (m_PartyLabel) as GameObject;
				tmp.SetActive(true);
				tmp.transform.parent = unitIcon.transform;
				tmp.transform.localPosition = new Vector3 (0, -66, 0);
				tmp.transform.localScale = Vector3.one;
				
				tmp.GetComponent<UILabel>().text = "[6acd00]助";
				tmpLabel = tmp.transform;
			}
			else
			{
				tmpLabel.GetComponent<UILabel>().text += "[6acd00]\n助";
			}
		}
	}	
}
