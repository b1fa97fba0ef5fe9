/*
 * Fills a quest detail panel from a Quest (stage icon, title, clear condition, description, cost,
 * stars, cleared and new markers) and opens the reinforcement selection panel for that quest.
 * SetDetail must run before TransitionToReinforcementSelect, which passes the stored m_quest on.
 */
using UnityEngine;

public class RankingDetail : MonoBehaviour {
	[SerializeField] GameObject m_questTypePanel;
	[SerializeField] GameObject m_reinforcementSelectPanel;
	[SerializeField] UILabel m_clearCondition;
	[SerializeField] UILabel m_description;
	[SerializeField] UILabel m_requireAP;
	[SerializeField] UILabel m_questTitle;
	[SerializeField] UIButton m_startButton;

	[SerializeField] GameObject m_stageIcon;
	[SerializeField] UILabel m_star;
	[SerializeField] GameObject m_clearIcon;
	[SerializeField] GameObject m_newIcon;

	Quest m_quest;
	GameObject m_stageIconInstance;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetDetail( Quest que )
	{
		m_quest = que;
		
		// ステージアイコン
		GameObject.Destroy( m_stageIconInstance );
		// The previous icon instance is destroyed before QuestMain builds a new one, so repeated
		// SetDetail calls leave a single icon.
		m_stageIconInstance = GetComponentInParent<QuestMain>().GetStageIcon( m_stageIcon, m_quest.mstQuest );

		m_questTitle.text = string.Format( "{0} 〜{1}クラス〜", m_quest.mstQuest.Name, m_quest.mstQuest.ModeName );
		m_clearCondition.text = string.Format( "{0}で{1}PPをゲット！", que.mstQuest.ClearConditionString, que.mstQuest.EventPoint );
		m_description.text = que.mstQuest.Description;

		// Red marks a campaign-reduced cost, for example 8 against a base Cost of 10; otherwise
		// the usual brown is used.
		int PP = que.CostWithCampaign();
		if (PP < que.mstQuest.Cost) { // キャンペーン消費AP低減が適用されている
			m_requireAP.color = Color.red;
		} else {
			m_requireAP.color = new Color (0.447f, 0.368f, 0.239f);
		}
		
		m_requireAP.text = PP.ToString();
		// One star per ModeOrder step: a ModeOrder of 3 gives ★★★.
		m_star.text = new string( '★', que.mstQuest.ModeOrder );
		m_clearIcon.SetActive( que.ClearedTimes > 0 );
		m_newIcon.SetActive( que.Fresh );

		// The cost is compared with MaxStamina, not current stamina: a cost of 30 with a maximum
		// of 25 disables the button.
		if (DataManager.Instance.User.MaxStamina < PP) {
			m_startButton.isEnabled = false;
		} else {
			m_startButton.isEnabled = true;
		}
	}

	public void TransitionToReinforcementSelect()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		
		var script = m_reinforcementSelectPanel.GetComponent<ReinforcementSelectMain>();
		script.SetQuest( m_quest );

		bool changeHeld = false;
		// With no reinforcement list, the mode is set to EVENT here and changeHeld skips the icon
		// change below. Otherwise a panel still in MONEY mode has its point icon switched to EVENT
		// in the first callback.
		if (!script.HasReinforcementList()) {
			script.PointMode = ReinforcementSelectMain.MODE.EVENT;
			changeHeld = true;
		}

		CommonUIMain.GotoNextPanel(this.gameObject, m_reinforcementSelectPanel, () => {
			m_questTypePanel.SetActive(false);
			if (!changeHeld && script.PointMode == ReinforcementSelectMain.MODE.MONEY) {
				script.ChangePointIcon(ReinforcementSelectMain.MODE.EVENT);
			}
		}, () => {
			// The second callback shows the quest type panel again after the first callback hid
			// it.
			m_questTypePanel.SetActive(true);
		});
	}
}
