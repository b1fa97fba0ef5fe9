/*
 * Shows one raid's boss, HP, remaining time, founder and remaining member count in a list row, and
 * passes a tap on the row to whoever set OnSelectFunc. Assigning raidBattleInfo only queues
 * State_ShowRaidInfo, and the next Update runs it once, after Start has taken the EnemyIcon from
 * the PrefabLoader instance. Awake keeps each label's authored text as a format template, so each
 * fill starts from the template and not from earlier output.
 */
using Belrador.System.API.Common;
using UnityEngine;
using Belrador.System;


public class RaidRescueRow : BelradorBehaviour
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
	private UILabel m_hpLabel;
	[SerializeField]
	[AssertNotNull]
	private UISprite m_hpGauge;
	
	[SerializeField]
	[AssertNotNull]
	private UILabel m_remainTime;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_founder;
	
	[AssertNotNull]
	[SerializeField]
	private UILabel m_remainMemberCount;
	

	private string m_formatBossLv;
	private string m_formatHp;
	private string m_formatRemainTime;
	private string m_formatFounder;
	private string m_formatRemainMember;
	
	public System.Action<RaidBattleInfo> OnSelectFunc { private get; set; }
	
	private System.Action m_currentState;
	
	private RaidBattleInfo m_raidBattleInfo;
	public RaidBattleInfo raidBattleInfo
	{
		set
		{
			m_raidBattleInfo = value;
			m_currentState = State_ShowRaidInfo;
		}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		// The authored text is read here before the lines below overwrite it; reversing the order
		// would lose the templates.
		m_formatBossLv = m_bossLv.text;
		m_formatHp = m_hpLabel.text;
		m_formatRemainTime = m_remainTime.text;
		m_formatFounder = m_founder.text;
		m_formatRemainMember = m_remainMemberCount.text;
		
		m_bossLv.text = m_formatBossLv.FormatWith (string.Empty);
		m_hpLabel.text = m_formatHp.FormatWith (string.Empty, string.Empty);
		m_remainTime.text = m_formatRemainTime.FormatWith (0, 0);
		m_founder.text = m_formatFounder.FormatWith (string.Empty);
		m_remainMemberCount.text = m_formatRemainMember.FormatWith ("99");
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
	
	
	/// <summary>
	///  画面表示
	/// </summary>
	private void State_ShowRaidInfo()
	{
		// Cleared first so each assignment of raidBattleInfo fills the row only once.
		m_currentState = null;
		
		m_bossIcon.IconSource = m_raidBattleInfo.MstEnemy;
		m_bossName.text = m_raidBattleInfo.MstEnemy.Name;
		m_bossLv.text = m_formatBossLv.FormatWith (m_raidBattleInfo.BossLv);
		m_hpLabel.text = m_formatHp.FormatWith (m_raidBattleInfo.RemainHp, m_raidBattleInfo.BossHp);
		// Example: RemainHp 300 of BossHp 1200 gives 0.25, which scales the gauge's current width,
		// so 400 becomes 100.
		var ratio = (float)m_raidBattleInfo.RemainHp / (float)m_raidBattleInfo.BossHp;
		m_hpGauge.width = (int)((float)m_hpGauge.width * ratio);

		var remainTime = m_raidBattleInfo.LimitDateTime - ServerDate.Now;
		
		// Minutes and Seconds are TimeSpan components, not totals: 1 h 5 min 3 s left is passed as
		// 5 and 3.
		m_remainTime.text = m_formatRemainTime.FormatWith (remainTime.Minutes, remainTime.Seconds);
		
		m_founder.text = m_formatFounder.FormatWith (m_raidBattleInfo.FoundUser.Name);
		
		m_remainMemberCount.text = m_formatRemainMember.FormatWith (m_raidBattleInfo.RemainMembersCount);
	}

	public void OnRowSelected()
	{
		if (OnSelectFunc != null) 
		{
			OnSelectFunc( m_raidBattleInfo );
		}
	}
}
