/*
 * Lists finished raids page by page. Each RaidResultRow shows one raid's boss, quest, finish time,
 * success or failure, founder and member count, and RaidResultsListMain fills a grid with those
 * rows. ShowResultList() queues a state that asks the PagenateController for the first page.
 * RetrevePageData fetches a page and reports its results and max page, and the coroutine
 * ShowResultList rebuilds the grid one row per frame. Selecting a defeated result hides the common
 * UI and opens the reward dialog, then restores the UI when the dialog closes, with m_exclusive
 * guarding the selection.
 */
using System.Collections;
using Belrador.System.API.Common;
using UnityEngine;


public class RaidResultRow : BelradorBehaviour
{
	[AssertNotNull]
	[SerializeField]
	private PrefabLoader m_iconProxy;
	
	private EnemyIcon m_bossIcon;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_bossName;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_bossLv;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_questName;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_limit;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_success;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_failure;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_founder;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_memberCount;
	
	private string m_formatBossLv;
	private string m_formatLimit;
	private string m_formatFounder;
	private string m_formatMemberCount;
	
	public System.Action<RaidResultDetailInfo> OnSelectFunc { private get; set; }
	
	private System.Action m_currentState;
	
	private RaidResultDetailInfo m_raidResultInfo;
	public RaidResultDetailInfo raidResultDetailInfo
	{
		set
		{
			m_raidResultInfo = value;
			m_currentState = State_ShowRaidInfo;
		}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		m_formatBossLv = m_bossLv.text;
		// This label's authored text is a DateTime format pattern for FinishedDateTime, not a
		// FormatWith template, so it is blanked here instead of filled.
		m_formatLimit = m_limit.text;
		m_formatFounder = m_founder.text;
		m_formatMemberCount = m_memberCount.text;
		
		m_bossLv.text = m_formatBossLv.FormatWith (string.Empty);
		m_limit.text = string.Empty;
		m_founder.text = m_formatFounder.FormatWith (string.Empty);
		m_memberCount.text = m_formatMemberCount.FormatWith (0);
	}
	
	private void Start()
	{
		m_bossIcon = m_iconProxy.Instance.GetComponent<EnemyIcon>();
	}
	
	private void Update()
	{
		if( m_currentState != null )
		{
			m_currentState();
		}
	}

	private void State_ShowRaidInfo()
	{
		m_currentState = null;
		
		m_bossIcon.IconSource = m_raidResultInfo.MstEnemy;
		m_bossName.text = m_raidResultInfo.MstEnemy.Name;
		m_bossLv.text = m_formatBossLv.FormatWith (m_raidResultInfo.BossLv);
		m_questName.text = m_raidResultInfo.MstQuest.Name;
		
		m_limit.text = m_raidResultInfo.FinishedDateTime.ToString (m_formatLimit);
		
		// Exactly one of the success and failure labels is active after this.
		m_success.gameObject.SetActive (m_raidResultInfo.Defeated);
		m_failure.gameObject.SetActive (!m_raidResultInfo.Defeated);
		
		m_founder.text = m_formatFounder.FormatWith (m_raidResultInfo.FoundUser.Name);
		
		m_memberCount.text = m_formatMemberCount.FormatWith (m_raidResultInfo.MembersCount);
	}


	public void OnRowSelected()
	{
		// Does nothing until the list assigns a callback; the list assigns OnSelectRaidResult
		// wrapped by its m_exclusive.
		if (OnSelectFunc != null) 
		{
			OnSelectFunc( m_raidResultInfo );
		}
	}
}


/// <summary>
/// 討伐結果一覧
/// </summary>
[DefaultInactive]
public class RaidResultsListMain : BelradorBehaviour
{
	// 1ページあたりの表示件数
	private const int ITEMS_PER_PAGE = 30;
	
	[SerializeField]
	[AssertNotNull]
	private GameObject m_rowPrefab;
	
	[SerializeField]
	[AssertNotNull]
	private UIRect m_window;
	
	[AssertNotNull]
	[SerializeField]
	private UIGrid m_grid;
	
	[AssertNotNull]
	[SerializeField]
	private UIScrollView m_view;
	
	[AssertNotNull]
	[SerializeField]
	private UIButton m_prevButton;
	[SerializeField]
	[AssertNotNull]
	private UIButton m_nextButton;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_pageLabel;
	
	ExclusiveAction m_exclusive = new ExclusiveAction();

	
	private System.Action m_currentState;
	private CommonUIMain.UIState m_uiState;
	
	private PagenateController<RaidResultDetailInfo> m_pagenateController;
	
	protected override void Awake()
	{
		base.Awake();
		
		// The controller receives the prev and next buttons and the grid, plus the page fetcher
		// and the page renderer defined below.
		m_pagenateController = new PagenateController<RaidResultDetailInfo>(
			m_prevButton,
			m_nextButton,
			m_grid,
			RetrevePageData,
			ShowResultList);
		m_pagenateController.SwipeAreaRect = m_window;
	}
	
	private void Start()
	{
	}
	
	private void OnDisable()
	{
		m_pagenateController.DetachEventHandler();
	}
	
	private void Update()
	{
		if( m_currentState != null )
		{
			m_currentState();
		}
	}

	public void Clear()
	{
		GameObjectUtil.ClearGrid(m_grid);
	}
	
	/// <summary>
	/// 一覧表示
	/// </summary>
	public void ShowResultList()
	{
		m_currentState = State_ShowResultList;
	}
	
	private void State_ShowResultList()
	{
		m_currentState = null;
		
		m_pagenateController.FirstPage();
	}

	// 指定ページのデータを引く
	private void RetrevePageData( int page, System.Action<RaidResultDetailInfo[],int> callback )
	{
		Server.Instance.RaidResults( page, 
		                      res =>
		                      {
			                  	// An empty result opens a dialog saying there are no results, and
			                  	// its OK goes back. The callback still runs, with null rows and a
			                  	// max page of 0.
			                  	if(0 < res.Data.Count)
		                  		{
			                  		callback( res.Data.Results, res.Data.MaxPage );
		                  		}
		                  		else
		                  		{
			                  		OkDialog.Open( gameObject, "討伐結果一覧", "討伐結果が１件もありません", ()=>CommonUIMain.Instance.ExecuteBack());
			                  		callback( (RaidResultDetailInfo[])null,0 );
		                  		}
		                  },
		                  ()=>CommonUIMain.GotoNextScene( "Home" ));
	}

	// 指定したページのデータを表示
	private IEnumerator ShowResultList( int page, RaidResultDetailInfo[] resultInfos )
	{
		bool alreadyRestPos = false;
		
		// Example: page 2 with LastPage 5 shows "2/5".
		m_pageLabel.text = string.Format( "{0}/{1}", page, m_pagenateController.LastPage );
		
		GameObjectUtil.ClearGrid( m_grid );
		
		// The grid was cleared just above, so a null page leaves it empty.
		if( resultInfos == null )
		{
			yield break;
		}
		
		foreach( var info in resultInfos )
		{
			var row = Instantiate( m_rowPrefab ) as GameObject;
			
			m_grid.AddChild( row.transform );
			row.transform.localScale = Vector3.one;
			
			var rowScript = row.GetComponent<RaidResultRow>();
			// Assigning the info only queues the row's display, which runs on that row's next
			// Update.
			rowScript.raidResultDetailInfo = info;
			rowScript.OnSelectFunc = m_exclusive.WrapAction<RaidResultDetailInfo>(OnSelectRaidResult);
			
			m_grid.Reposition();
			
			// 位置調整
			if( ! alreadyRestPos )
			{
				// The scroll view is reset once, after the first row exists, so the list starts
				// from its top and does not keep the previous page's offset.
				m_view.ResetPosition();
				alreadyRestPos = true;
			}
				
			// Yielding here spreads the work as one row per frame, not all rows in one frame.
			yield return null;
		}
		
		m_grid.Reposition();
		
		yield return null;
	}
	
	private void OnSelectRaidResult( RaidResultDetailInfo selectedInfo )
	{
		// Only defeated results have rewards to show. Every path releases m_exclusive: the early
		// returns here and below do it directly, and the dialog path does it when the dialog
		// closes.
		if( ! selectedInfo.Defeated )
		{
			m_exclusive.Unlock();
			return;
		}
		
		if( CommonUIMain.Instance.IsUILocked )
		{
			m_exclusive.Unlock();
			return;
		}
		
		HideUI();
		
		RaidRewardDialog.OpenDialog( selectedInfo.JoinRewards, selectedInfo.FinalRewards, () => 
		                             {
			RestoreUI();
			m_exclusive.Unlock();
		});
	}

	private void HideUI()
	{
		// The returned state is kept so RestoreUI can bring back exactly what was visible, which
		// means HideUI must run before RestoreUI.
		m_uiState = CommonUIMain.Instance.HideCommonUI (hideStatus: true, 
		                                        hideBackButton: true, 
		                                        hideFooter: true, 
		                                        hideSysMenuButton: true);
	}
	
	private void RestoreUI()
	{
		CommonUIMain.Instance.RestoreUIState (m_uiState);
	}
}
