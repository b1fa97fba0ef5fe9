/*
 * A single quest list row that shows either one quest or one sub-section. Assigning TargetQuest or
 * TargetSubSection fills the name label, badges and campaign texts. It also destroys the previous
 * stage icon and asks the parent QuestMain for a new one. Awake registers the row with the
 * tutorial controller asynchronously, and OnSelect ignores taps until that callback has run. After
 * that, a tap goes to OnSubSectionFunc if it is set, otherwise to OnSelectFunc.
 */
using UnityEngine;
using RSG;
using System;

/// <summary>
/// 1列のケース
/// </summary>
public class QuestRow : MonoBehaviour
{
  /// <summary>
  /// QuestMainから指示を受けたとき指示先をセットしておく処理
  /// </summary>
  /// <value>第１引数に選択した小節情報を返すデリゲート。</value>
  public System.Action<Quest> OnSelectFunc;
  /// <summary>
  /// When set, OnSelect calls this and returns before OnSelectFunc is considered.
  /// </summary>
  public System.Action<QuestSubSection> OnSubSectionFunc;

  [SerializeField] UILabel m_labelName;
  [SerializeField] UILabel[] m_CampaignTime;
  [SerializeField] UILabel[] m_CampaignName;
  [SerializeField] UIButton m_Back;
  [SerializeField] GameObject m_New;
  [SerializeField] GameObject m_Clear;
  [SerializeField] GameObject m_Complete;
  [SerializeField] GameObject m_StageIcon;
  [SerializeField] GameObject m_OpartsIcon;
  [SerializeField] GameObject m_OpartsGetIcon;

  QuestSubSection m_subSection;

  Quest m_quest;
  public Quest TargetQuest { set {
      m_quest = value;
      // A quest named X with mode name Y shows as "X 〜Yクラス〜".
      m_labelName.text = string.Format("{0} 〜{1}クラス〜", m_quest.mstQuest.Name, m_quest.mstQuest.ModeName);

      m_New.SetActive(m_quest.Fresh);
      m_Clear.SetActive( m_quest.ClearedTimes > 0);
      // Removes the icon created by the previous assignment, so reassigning a row does not stack
      // icons.
      Destroy(m_StageIconIns);
      // Needs a QuestMain among the row's parents.
      m_StageIconIns = this.GetComponentInParent<QuestMain>().GetStageIcon(m_StageIcon, m_quest.mstQuest.BaseStageCode);

      var tString = m_quest.GetCampaignes();
      // Fills one label pair per campaign, so both label arrays need at least as many entries as
      // there are campaigns. Pairs beyond the count keep their earlier text.
      for(int i = 0; i<tString.Length; i++) {
        m_CampaignName[i].text = tString[i].Name;
        m_CampaignTime[i].text = "あと" + DateUtil.GetRelativeDateString(tString[i].PeriodEndAt.ToDateTime(), string.Empty, string.Empty);
      }
      m_OpartsIcon.SetActive(false);
      m_OpartsGetIcon.SetActive(false);
    }
  }
  public QuestSubSection TargetSubSection
  {
      set {
          m_subSection = value;
          m_labelName.text = m_subSection.SubSectionName;
          // Only the first quest's type is checked, so the sub-section needs at least one quest.
          // Type 3 wins over type 2, and both win over Boss. With no match, the frame sprite stays
          // as it was.
          if(m_subSection.Quests[0].mstQuest.QuestType == 3) {
                  m_Back.normalSprite = "Quest_eventquestframe";
          }else if(m_subSection.Quests[0].mstQuest.QuestType == 2) {
                  m_Back.normalSprite = "Quest_Dailyquestframe";
          }else if(m_subSection.Boss){
            m_Back.normalSprite = "Quest_bossquestframe";
          } 
          m_New.SetActive(m_subSection.Fresh);
          // A completed sub-section shows the Complete badge in place of the Clear badge.
          m_Clear.SetActive(m_subSection.IsCleared && !m_subSection.IsCompleted);
          m_Complete.SetActive(m_subSection.IsCompleted);
          
          Destroy(m_StageIconIns);
          m_StageIconIns =  this.GetComponentInParent<QuestMain>().GetStageIcon(m_StageIcon, m_subSection.BaseStageCode);

          var tString = m_subSection.GetCampaign();
          for(int i = 0; i<tString.Length; i++) {
            m_CampaignName[i].text = tString[i].Name;
            m_CampaignTime[i].text = "あと" + DateUtil.GetRelativeDateString(tString[i].PeriodEndAt.ToDateTime(), string.Empty, string.Empty);
          }

          // Three outcomes: the not-yet-obtained icon, the obtained icon, or neither when the
          // sub-section has no Oparts.
          if (m_subSection.Oparts == true) {
            if (m_subSection.IsGetOparts == true) {
              m_OpartsIcon.SetActive(false);
              m_OpartsGetIcon.SetActive(true);
            } else {
              m_OpartsIcon.SetActive(true);
              m_OpartsGetIcon.SetActive(false);
            }
          } else {
            m_OpartsIcon.SetActive(false);
            m_OpartsGetIcon.SetActive(false);
          }
      }
  }

  UIRoot m_root;
  public UIRoot RootObject {
    get { return m_root; }
    set { m_root = value; }
  }

  void Awake() {
    // m_init is set only inside this callback, after the tutorial controller has taken over the
    // row's back button events.
    TutorialPhaseController.GetInstanceAsync(this, (ctl) => {
      m_phaseCtl = ctl;
      m_phaseCtl.OverrideEvent(this, m_Back);
      m_init = true;
    });
  }

  /// <summary>
  /// Does nothing until the tutorial controller callback has run.
  /// </summary>
  public void OnSelect()
  {
    if(m_init == false) {
      return;
    }
      SoundManager.Instance.PlaySE(SoundManager.SE_02);

      if (OnSubSectionFunc != null)
      {
          DebugCommon.Trace("*** Selected(SubSection): (" + m_subSection.SubSection + ")" + m_subSection.SubSectionName);
          OnSubSectionFunc(m_subSection);
          return;
      }
      if (OnSelectFunc != null)
      {
          OnSelectFunc(m_quest);
      }
  }

  private GameObject m_StageIconIns;
  private TutorialPhaseController m_phaseCtl;
  private bool m_init = false;

}
