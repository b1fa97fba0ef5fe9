/*
 * Shows a quest's difficulty levels as up to six level buttons. SetQuest only stores the array and
 * marks the state UPDATE. The next Update while the object is active runs SetChild and sets the
 * state back to START, so the rebuild happens once. Awake hands all six buttons to the tutorial
 * controller and sets m_init in its callback, and the transition handlers do nothing before that.
 * Choosing a level passes that quest to the helper select panel and switches to it.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.Exception;
using TutorialPhase;

/// <summary>
/// クエスト詳細画面
/// </summary>
[DefaultInactive]
public class QuestDetailMain : MonoBehaviour
{
	[SerializeField] private QuestMain m_questMain;
	[SerializeField] private GameObject m_helperSelectPanel;
	[SerializeField] private GameObject m_questType;	
	
	[SerializeField] private UILabel m_subSectionName;
	[SerializeField] private GameObject m_StageIcon;
	[SerializeField] private UILabel m_questManual;
	[SerializeField] private UILabel m_questConditoin;
	[SerializeField] private GameObject m_Level1;
	[SerializeField] private GameObject m_Level2;
	[SerializeField] private GameObject m_Level3;
	[SerializeField] private GameObject m_Level4;
	[SerializeField] private GameObject m_Level5;
	[SerializeField] private GameObject m_Level6;
	[SerializeField] private UIScrollView m_View;
	[SerializeField] private UIGrid m_Grid;


	private Quest[] m_Quest;
	private TutorialPhaseController m_phaseCtl;
	private bool m_init;
	private GameObject m_StageIconIns;
	
    private enum INIT_STATE
    {
        START,
        UPDATE
    }

    /// <summary>
    /// START means idle; UPDATE means a rebuild is waiting.
    /// </summary>
    private INIT_STATE m_initState= INIT_STATE.START;

    private void Awake() {
        TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl) => {
			m_phaseCtl = ctl;
			var btn = m_Level1.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn);
			var btn2 = m_Level2.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn2);
			var btn3 = m_Level3.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn3);
			var btn4 = m_Level4.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn4);
			var btn5 = m_Level5.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn5);
			var btn6 = m_Level6.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this, btn6);
			m_init = true;
		});
	}

    private void Update()
    {
        // Checking activeSelf lets SetQuest be called while the panel is hidden; the rebuild waits
        // until the panel is shown.
        if (m_initState == INIT_STATE.UPDATE&& gameObject.activeSelf)
        {
            SetChild();
            m_initState = INIT_STATE.START;
        }
    }
	
	// クエスト情報セット
	public void SetQuest(Quest[] a_quest) {
        m_Quest = a_quest;
        m_initState = INIT_STATE.UPDATE;
    }
	
	private void SetChild() {
		// All six buttons are hidden first, and only those with a quest are shown again.
		m_Level1.SetActive(false);
		m_Level2.SetActive(false);
		m_Level3.SetActive(false);
		m_Level4.SetActive(false);
		m_Level5.SetActive(false);
		m_Level6.SetActive(false);
		
		var children = m_Grid.GetChildList();
		
		foreach (var t in children) 
		{
			// Children are detached before Destroy, which takes effect only at frame end, so they
			// leave the grid right away.
			t.transform.parent = null;
			Destroy(t.gameObject);
		}
		
		GameObject button = null;
		string starString;
		for ( int i = 0 ; i < m_Quest.Length ; i++ ) {
			// The header text and stage icon come from the first quest only.
			if ( i == 0 ) {
				m_subSectionName.text = m_Quest[0].mstQuest.Name;
				m_questConditoin.text = m_Quest[0].mstQuest.ClearConditionString;
				m_questManual.text = m_Quest[0].mstQuest.Description;
				
				Destroy(m_StageIconIns);
				m_StageIconIns = m_questMain.GetStageIcon(m_StageIcon, m_Quest[0].mstQuest);
				// Quest i uses button i+1.
				button = m_Level1;
			} else if ( i == 1 ) {
                button = m_Level2;
			} else if ( i == 2 ) {
                button = m_Level3;
            } else if ( i == 3 ) {
                button = m_Level4;
            } else if ( i == 4 ) {
                button = m_Level5;
            } else if ( i == 5 ) {
                button = m_Level6;
            }
			button.SetActive(true);
			button.transform.FindChild("Name").GetComponent<UILabel>().text = m_Quest[i].mstQuest.ModeName;
			
			int cost = m_Quest[i].CostWithCampaign();
			// A cost above maximum stamina disables the button even if the quest is open, for
			// example cost 30 with a maximum of 25. Otherwise the button is enabled only when
			// IsOpened.
			if (cost > DataManager.Instance.User.MaxStamina) {
				button.GetComponent<UIButton>().isEnabled = false;
			} else {
				button.GetComponent<UIButton>().isEnabled = m_Quest[i].IsOpened;
			}

			// Reset for each quest so stars do not add up across buttons.
			starString = null;
            for (int j = 0; j < m_Quest[i].mstQuest.ModeOrder; j++)	{
                starString += "★";
            }
			button.transform.FindChild("Newicon").gameObject.SetActive(m_Quest[i].Fresh);
			button.transform.FindChild("CLEARicon").gameObject.SetActive(m_Quest[i].ClearedTimes > 0);
			button.transform.FindChild("STAR").GetComponent<UILabel>().text = starString;

			UILabel apNumber = button.transform.FindChild("AP/Number").GetComponent<UILabel>();
			apNumber.text = cost.ToString();
			// Red marks a campaign price under the base cost; any other cost uses a fixed color.
			if( cost < m_Quest[i].mstQuest.Cost ) {
				apNumber.color = Color.red;
			} else {
				apNumber.color = new Color(114f/255f, 94f/255f, 61f/255f);
			}
		}
		
		// After the rebuild the scrollbars are updated and the view returns to the top.
		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0,0,false);

    }
	
	//======================================================================================================
	// 助太刀選択画面に遷移
	//======================================================================================================
	public void TransitionToHelperSelectLevel1() {
		if (!m_init) {
			return;
		}
		// Handler for the first level button, index 0; the next two handlers follow the same
		// pattern.
		TransitionToHelperSelect(0);
	}

	//======================================================================================================
	// 助太刀選択画面に遷移
	//======================================================================================================
	public void TransitionToHelperSelectLevel2() {
		if (!m_init) {
			return;
		}
		TransitionToHelperSelect(1);
	}

	public void TransitionToHelperSelectLevel3(){
		if(!m_init){
			return;
		}
		TransitionToHelperSelect(2);
	}
	
	/// <summary>
	/// index selects from m_Quest, so it must be below that array's length.
	/// </summary>
	private void TransitionToHelperSelect(int index) {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		ReinforcementSelectMain helperSelectMain = m_helperSelectPanel.GetComponent<ReinforcementSelectMain>();
		helperSelectMain.SetQuest(m_Quest[index]); 
		
		bool helperSelectMode = false;
		// フレンドしかいない場合はフレンド助っ人選択画面に遷移させる
		if ( !helperSelectMain.HasReinforcementList() ) {
			helperSelectMain.PointMode = ReinforcementSelectMain.MODE.FRIEND;
            helperSelectMode = true;
        }
		// The first callback hides the quest type object and, when the panel was left in EVENT
		// mode, switches its point icon to FRIEND. The second callback shows the quest type object
		// again.
		CommonUIMain.GotoNextPanel(
			gameObject, m_helperSelectPanel,
			() => {
				m_questType.SetActive(false);
				if(!helperSelectMode && helperSelectMain.PointMode == ReinforcementSelectMain.MODE.EVENT){
					helperSelectMain.ChangePointIcon(ReinforcementSelectMain.MODE.FRIEND);
				}
			},
			() => {
				m_questType.SetActive(true);
			});
	}
}
