/*
 * Runs the raid event top page: the player's rank and event points, the current raid boss with its
 * HP gauge and countdown, and buttons for the owned raid, the rescue list, the results list, the
 * ranking and point rewards. Work runs as one-shot states through m_currentState, and each state
 * clears itself before acting. Start queues State_ShowRanking, whose user-status callback queues
 * State_ShowRaidInfo; that state fills the boss panel, starts the countdown and stores
 * m_currentRaidInfo last. The countdown and the dialog callbacks queue State_ShowRaidInfo again to
 * refresh the page.
 */
using System.Collections;
using Belrador.System.API;
using UnityEngine;
using Belrador.System;


/// <summary>
/// レイドイベントのトップページ
/// </summary>
[DefaultInactive]
public class RaidTopMain : BelradorBehaviour
{
	[SerializeField]
	[AssertNotNull]
	private QuestMain m_questMain;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_currentRank;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_currentPointCaption;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_currentPoint;

	[SerializeField]
	[AssertNotNull]
	private UILabel m_raidQuestTitle;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_raidBossName;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_raidBossLv;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_raidHpLabel;
	
	[SerializeField]
	[AssertNotNull]
	private UISprite m_raidHpGauge;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_remainTime;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_remainBefore;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_remainTimeOut;
	
	[AssertNotNull]
	[SerializeField]
	private EnemyIcon m_enemyIcon;
	
	[SerializeField]
	[AssertNotNull]
	private UISprite m_grayed;
	
	[AssertNotNull]
	[SerializeField]
	private RaidDetailMain m_raidDetailPanel;
	
	[SerializeField]
	[AssertNotNull]
	private RaidRescueListMain m_raidRescueListPanel;

	[AssertNotNull]
	[SerializeField]
	private RaidResultsListMain m_raidResultsListPanel;

	[SerializeField]
	[AssertNotNull]
	private UISprite m_raidNotification;
	
	[AssertNotNull]
	[SerializeField]
	private UIButton m_currentRankingButton;
	
	[AssertNotNull]
	[SerializeField]
	private UIButton m_pointRewardButton;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_pointRewardCaption;

	[AssertNotNull]
	[SerializeField]
	private UIButton m_rescueListButton;
	
	[SerializeField]
	[AssertNotNull]
	private UIButton m_resultListButton;
	
	[AssertNotNull]
	[SerializeField]
	private UIButton m_raidQuestButton;
	

	
	private string m_formatCurrentPointCaption;
	private string m_formatCurrentPoint;
	private string m_formatPointRewardCaption;
	private string m_formatBossLv;
	private string m_formatRemainTime;

	
	ExclusiveAction m_exclusive = new ExclusiveAction();
	
	private System.Action m_currentState;
	
	private int m_originalGaugeWidth;
	
	private IEnumerator m_timerCoroutine;
	
	private RaidInfoResponse.ResponseData m_currentRaidInfo;
	
	private CommonUIMain.UIState m_uiState;
	
	private MstEvent m_currentRaidEvent;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// The current raid event supplies PointUnit for the point captions, so it is read before
		// those labels are filled.
		m_currentRaidEvent = MstEvent.GetCurrentRaidEvent();
		
		// The authored width is the full-HP width, and State_ShowRaidInfo always scales from it,
		// so repeated refreshes do not shrink an already shrunk gauge.
		m_originalGaugeWidth = m_raidHpGauge.width;
		
		m_formatCurrentPointCaption = m_currentPointCaption.text;
		m_formatCurrentPoint = m_currentPoint.text;
		m_formatPointRewardCaption = m_pointRewardCaption.text;
		m_formatBossLv = m_raidBossLv.text;
		m_formatRemainTime = m_remainTime.text;
		
		m_currentPointCaption.text = m_formatCurrentPointCaption.FormatWith (m_currentRaidEvent.PointUnit);
		m_currentPoint.text = m_formatCurrentPoint.FormatWith (0, m_currentRaidEvent.PointUnit);
		
		m_pointRewardCaption.text = m_formatPointRewardCaption.FormatWith (m_currentRaidEvent.PointUnit);
		
		m_raidBossLv.text = m_formatBossLv.FormatWith (0);
		m_remainTime.text = m_formatRemainTime.FormatWith (0, 0);
		
		// Each handler is wrapped by m_exclusive. The handlers call Unlock on their early returns
		// and, where they open a dialog or panel, in its callbacks.
		EventDelegate.Set (m_currentRankingButton.onClick, m_exclusive.WrapEventDelegate (OnTopRanker));
		EventDelegate.Set (m_pointRewardButton.onClick, m_exclusive.WrapEventDelegate (OnPointReward));
		EventDelegate.Set (m_rescueListButton.onClick, m_exclusive.WrapEventDelegate (OnOpenRaidRescueList));
		EventDelegate.Set (m_resultListButton.onClick, m_exclusive.WrapEventDelegate (OnOpenRaidResultsList));
		EventDelegate.Set (m_raidQuestButton.onClick, m_exclusive.WrapEventDelegate (OnOpenOwnedRaid));
	}
	
	private void Start()
	{
		m_currentState = State_ShowRanking;
	}
	
	private void Update()
	{
		if( m_currentState != null )
		{
			m_currentState();
		}
	}
	
	private void OnEnable()
	{
		// Coroutines stop when the object is deactivated, and starting the same IEnumerator again
		// resumes the countdown where it left off.
		if( m_timerCoroutine != null )
		{
			StartCoroutine( m_timerCoroutine );
		}
	}
	
	/// <summary>
	/// レイドイベントの順位表示
	/// </summary>
	private void State_ShowRanking()
	{
		m_currentState = null;
		
		CommonUIMain.Instance.ReloadUserStatus ( 
		                                        user => 
		                                        {
													m_currentRank.text = user.Ranking.Rank.ToString();
													
													m_currentPoint.text = m_formatCurrentPoint.FormatWith( user.Ranking.EventPoint, m_currentRaidEvent.PointUnit );
													
													m_raidNotification.gameObject.SetActive( user.Raid.RescueRequested );
													
													// The raid info is queued only inside this callback,
													// so it loads after the user status has arrived.
													m_currentState = ()=>State_ShowRaidInfo( false );
												});
	}
	
	// 現在のレイド情報を表示
	private void State_ShowRaidInfo( bool reload )
	{
		m_currentState = null;
		
		Server.Instance.RaidInfo( reload,
		                         res =>
		                         {
			var raidBattleInfo = res.Data.Raid;
			
     		m_raidQuestTitle.text = raidBattleInfo.MstQuest.Name;
     		var titleStr = "*** m_raidQuestTitle:"+ m_raidQuestTitle.text;
			Debug.Log(titleStr);
			
			m_raidBossName.text = raidBattleInfo.MstEnemy.Name;
			
			m_raidBossLv.text = "Lv.{0}".FormatWith( raidBattleInfo.BossLv );
			
			m_raidHpLabel.text = "{0}/{1}".FormatWith( raidBattleInfo.RemainHp, raidBattleInfo.BossHp );
			
			// Example: 450 HP left of 900 gives 0.5, so a 300-wide gauge becomes 150. A ratio of 0
			// hides the gauge instead of drawing it at zero width.
			var ratio = (float)raidBattleInfo.RemainHp / (float)raidBattleInfo.BossHp;
			if( 0f < ratio )
			{
				m_raidHpGauge.gameObject.SetActive( true );
				m_raidHpGauge.width = (int)((float)m_originalGaugeWidth * ratio);
			}
			else
			{
				m_raidHpGauge.gameObject.SetActive( false );
			}
			
			// 開催前
			m_remainBefore.gameObject.SetActive(ServerRaidInfo.RaidBattleStatus.BEFORE == raidBattleInfo.BattleStatus);
			
			// 討伐時間表示対象
			m_remainTime.gameObject.SetActive(ServerRaidInfo.RaidBattleStatus.BATTLE  == raidBattleInfo.BattleStatus ||
		                                  	ServerRaidInfo.RaidBattleStatus.WIN == raidBattleInfo.BattleStatus);
			
			// 討伐期限切れ
			m_remainTimeOut.gameObject.SetActive(ServerRaidInfo.RaidBattleStatus.TIMEOUT == raidBattleInfo.BattleStatus);
			// Only BATTLE runs a live countdown, and WIN pins the timer at 0:00. For the other
			// statuses the timer label was already hidden by the line above.
			switch(raidBattleInfo.BattleStatus)
			{
				case ServerRaidInfo.RaidBattleStatus.BATTLE:
					{
						// Any earlier countdown is stopped first, so that only one coroutine
						// writes m_remainTime.
						if(null != m_timerCoroutine)
						{
							StopCoroutine(m_timerCoroutine);
						}
						
						// The enumerator is kept in m_timerCoroutine so that OnEnable can resume
						// it.
						m_timerCoroutine = StartLimitTimer(raidBattleInfo.LimitTime.ToDateTime());
						StartCoroutine(m_timerCoroutine);
					}
					break;
				case ServerRaidInfo.RaidBattleStatus.WIN:
					{
						m_remainTime.text = m_formatRemainTime.FormatWith( 0, 0 );
					}
					break;
			}
			
			m_enemyIcon.IconSource = raidBattleInfo.MstEnemy;
			
			m_grayed.gameObject.SetActive( false );
			
			// The gray overlay marks a finished raid (WIN or TIMEOUT) that the player has not
			// confirmed yet. It was turned off above, so every other case shows the boss normally.
			if( ! res.Data.Raid.Confirmed )
			{
				switch( res.Data.Raid.BattleStatus )
				{
					case ServerRaidInfo.RaidBattleStatus.WIN:
					case ServerRaidInfo.RaidBattleStatus.TIMEOUT:
						{
							m_grayed.gameObject.SetActive( true );
						}
						break;
				}
			}
			
			// Stored last; until then OnOpenOwnedRaid, OnTopRanker and OnPointReward return
			// early.
			m_currentRaidInfo = res.Data;
		},
		() => 
		{ 
			// If the raid info request fails, the back-button stack is reset and the Home scene
			// opens.
			CommonUIMain.Instance.InitBackButtonStack();
			CommonUIMain.GotoNextScene("Home", true);
		});
	}
	
	public void OnOpenOwnedRaid()
	{
		if( m_currentRaidInfo == null )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// 処理中は遷移しない
		if( CommonUIMain.Instance.IsUILocked )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// 確認済みかどうか
		if( ! m_currentRaidInfo.Raid.Confirmed )
		{
			// An unconfirmed finished raid does not open the detail panel. TIMEOUT shows a notice
			// that the boss fled and WIN shows the rewards, and closing either dialog queues a
			// refresh with reload true.
			switch( m_currentRaidInfo.Raid.BattleStatus )
			{
				case ServerRaidInfo.RaidBattleStatus.TIMEOUT:
					{
						// メニューを隠す
						HideUI();
						
						OkDialog.Open( gameObject, "時間切れ", "レイドボスは逃走しました。", () =>
						              {
							m_currentState = () => State_ShowRaidInfo(reload: true);
							RestoreUI();
							m_exclusive.Unlock();
						});
						return;
					}
					
				case ServerRaidInfo.RaidBattleStatus.WIN:
					{
						// メニューを隠す
						HideUI();
						
						// 勝ってたら報酬を渡す
						RaidRewardDialog.OpenDialog( m_currentRaidInfo.Rewards, null, () => 
						{
							m_currentState = () => State_ShowRaidInfo(reload: true);
							RestoreUI();
							m_exclusive.Unlock();
						});
						return;
					}
			}
		}
		
		// Every other case, including a confirmed raid, hands the raid to m_questMain and opens
		// the detail panel. Here m_exclusive is released only by backAction, when the player comes
		// back.
		m_questMain.selectedRaidInfo = m_currentRaidInfo.Raid;

		m_raidDetailPanel.ClearDisplay();
		System.Action backAction = () => m_exclusive.Unlock();
		CommonUIMain.GotoNextPanel(gameObject, m_raidDetailPanel.gameObject, ()=> m_raidDetailPanel.ShowQuestDetail(), null, backAction);
	}

	public void OnOpenRaidRescueList()
	{
		// 処理中は遷移しない
		if( CommonUIMain.Instance.IsUILocked )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// 上下は隠す
		CommonUIMain.Instance.HideCommonUI( hideStatus: true,
		                                   hideBackButton: true);
		
		m_raidRescueListPanel.Clear();
		
        // 戻ってきたらUIを戻す
		System.Action backAction = () => { ResetCommonUI(); m_exclusive.Unlock(); };
		// backAction sets fixed visibility through ResetCommonUI instead of restoring a saved
		// UIState, then releases m_exclusive.
		CommonUIMain.GotoNextPanel(gameObject, m_raidRescueListPanel.gameObject, ()=>m_raidRescueListPanel.ShowRescueList(), null, backAction);
	}
	
	public void OnOpenRaidResultsList()
	{
		// 処理中は遷移しない
		if( CommonUIMain.Instance.IsUILocked )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// 上下は隠す
		CommonUIMain.Instance.HideCommonUI( hideStatus: true,
		                                   hideBackButton: true);
		
		m_raidResultsListPanel.Clear();
		
        // 戻ってきたらUIを戻す
		System.Action backAction = () => { ResetCommonUI(); };
		// Here m_exclusive is released in the panel's show callback, right after the results list
		// is queued. backAction only resets the common UI.
		CommonUIMain.GotoNextPanel(gameObject, m_raidResultsListPanel.gameObject, ()=>{m_raidResultsListPanel.ShowResultList(); m_exclusive.Unlock();}, null, backAction);
	}
	
	public void OnTopRanker()
	{
		// Needs raid info loaded first; returns early until then.
		if( m_currentRaidInfo == null )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// The ranking scene receives the raid's event code, the high-ranker mode and
		// BackFromRanking, which runs when the player leaves that scene.
		var param = new RankingPointMain.RankingPointParams(
			mstEventCode:m_currentRaidInfo.Raid.MstEventCode,
			mode:RankingPointMain.MODE.HIGH_RANKER,
			backFunc:BackFromRanking);
		CommonUIMain.GotoNextScene( "RankingPoint", false, param );
	}
	
	public void OnPointReward()
	{
		if( m_currentRaidInfo == null )
		{
			m_exclusive.Unlock();
			return;
		}
		
		// Opens the same scene as OnTopRanker, but in point-reward mode.
		var param = new RankingPointMain.RankingPointParams(
			mstEventCode:m_currentRaidInfo.Raid.MstEventCode,
			mode:RankingPointMain.MODE.POINT_REWARD,
			backFunc:BackFromRanking);
		CommonUIMain.GotoNextScene( "RankingPoint", false, param );
	}
	
	private void BackFromRanking()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_16 );
		// Returning goes through the Quest scene with "Raid" as its argument instead of
		// re-enabling this panel.
		CommonUIMain.GotoNextScene( "Quest", true, "Raid" );
	}
	
	// カウンタ表示
	private IEnumerator StartLimitTimer( System.DateTime limitTime )
	{
		yield return null;
		
		for(;;)
		{
			var now = ServerDate.Now;
			// Once the limit has passed, the refresh waits until no other state is queued, so it
			// does not overwrite that state. It then queues State_ShowRaidInfo and ends.
			if( limitTime <= now )
			{
				if( m_currentState != null )
				{
					yield return null;
					continue;
				}
				
				// 表示を更新
				m_currentState = ()=>State_ShowRaidInfo( reload: false );
				yield break;
			}
			
			// Example: with 150 s left, Minutes is 2 and Seconds is 30, so the label is filled
			// with 2 and 30 and updates again a second later.
			var remain = limitTime - now;
			
			m_remainTime.text = m_formatRemainTime.FormatWith( remain.Minutes, remain.Seconds );
			
			yield return new WaitForSeconds( 1f );
		}
	}
	
	#region
	private void HideUI()
	{
		// The returned UIState is what RestoreUI puts back, so HideUI must run first.
		m_uiState = CommonUIMain.Instance.HideCommonUI (hideStatus: true, 
		                                        hideBackButton: true, 
		                                        hideFooter: true, 
		                                        hideSysMenuButton: true);
	}
	
	/// <summary>
	/// UIを元に戻す
	/// </summary>
	private void RestoreUI()
	{
		CommonUIMain.Instance.RestoreUIState (m_uiState);
	}
	private void ResetCommonUI()
	{
		// Unlike RestoreUI, this sets fixed visibility: status, back button and footer are shown,
		// and the system menu button is hidden.
		CommonUIMain.Instance.ShowCommonUI( showStatus: true, 
		                                   showBackButton: true, 
		                                   showFooter: true, 
		                                   showSysMenuButton: false );
	}
	#endregion
}
