/*
 * Switches the quest screen between the rumor (chapter) tab and the event tab, and opens the
 * detail, rumor and ranking panels. Start lays out the rumor tab unless InitRumorFlag was cleared
 * first. It then waits frames until QuestMain reports the sections loaded and sets the new-quest
 * and guerrilla balloons from the rumor cache. The tab handlers reset the back-button stack, swap
 * the tab highlight and show one panel. The Transition methods go through
 * CommonUIMain.GotoNextPanel with delegates that prepare, reload or clear the target panels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエスト種類選択のビヘイビア
/// </summary>
[DefaultInactive]
public class QuestType : MonoBehaviour
{

  [SerializeField] QuestMain m_questMain;
  [SerializeField] GameObject m_RumorObjOn;
  [SerializeField] GameObject m_RumorObjOff;
  [SerializeField] GameObject m_EventObjOn;
  [SerializeField] GameObject m_EventObjOff;
  [SerializeField] GameObject m_RumorPanel;
  [SerializeField] GameObject m_EventPanel;
  [SerializeField] GameObject m_questDetailPanel;
  [SerializeField] GameObject m_RumorChapterPanel;
  [SerializeField] GameObject m_RumorNewBalloon;
  [SerializeField] GameObject m_GuerrillaBalloon;
  [SerializeField] GameObject m_rankingQuestPanel;
  [SerializeField] GameObject m_rankingDetailPanel;

  /// <summary>
  /// QuestMain clears this before activating the object when the scene opens on the event or
  /// ranking view.
  /// </summary>
  private bool m_initRumorFlag = true;
  public bool InitRumorFlag { get { return m_initRumorFlag; } set { m_initRumorFlag = value; } }

  IEnumerator Start()
  {
    if (m_initRumorFlag)
    {
      m_RumorObjOn.SetActive(true);
      m_RumorObjOff.SetActive(false);
      m_EventObjOn.SetActive(false);
      m_EventObjOff.SetActive(true);
      m_RumorChapterPanel.SetActive(true);
      m_RumorPanel.SetActive(false);
      m_EventPanel.SetActive(false);
      m_questDetailPanel.SetActive(false);
    }
    // A do-while loop, so at least one frame passes even if sections are already loaded.
    do {
      yield return null;
    }while(m_questMain.isQuestInit == false);

    // The balloons are only updated when the rumor cache exists; otherwise they keep their scene
    // state.
    if (DataManager.Instance.IsRumorQuestCacheExist()) {
      Quest[] rumorQuests = DataManager.Instance.GetRumorQuestCache();
      m_RumorNewBalloon.SetActive(rumorQuests.HasNewQuest());

      // ゲリラはあるかの判定
      bool isGuerrillaOpen = MstQuestEventTerm.IsDuringGuerrilaQuest;
      m_GuerrillaBalloon.SetActive(isGuerrillaOpen);
    }

  }

  // Update is called once per frame
  void Update()
  {

  }

  public void OnRumorButton()
  {
    SoundManager.Instance.PlaySE(SoundManager.SE_02);
    // Back-button history is reset on every tab switch.
    CommonUIMain.Instance.InitBackButtonStack();
    SetRumorButtonOn();
    m_RumorChapterPanel.SetActive(true);
    m_RumorPanel.SetActive(false);
    m_EventPanel.SetActive(false);
    m_questDetailPanel.SetActive(false);
    RankingQuestPanelInactive();
  }
  public void OnEventButton()
  {
    SoundManager.Instance.PlaySE(SoundManager.SE_02);
    CommonUIMain.Instance.InitBackButtonStack();
    // The event panel's state is reset before the panel is activated.
    m_EventPanel.GetComponent<EventQuestMain>().InitStateReset();
    SetEventButtonOn();
    m_RumorChapterPanel.SetActive(false);
    m_RumorPanel.SetActive(false);
    m_EventPanel.SetActive(true);
    m_questDetailPanel.SetActive(false);
    RankingQuestPanelInactive();
  }

  private void RankingQuestPanelInactive()
  {
    m_rankingQuestPanel.SetActive(false);
    m_rankingDetailPanel.SetActive(false);
    
  }
  private void SetRumorButtonOn()
  {
    m_RumorObjOn.SetActive(true);
    m_RumorObjOff.SetActive(false);
    m_EventObjOn.SetActive(false);
    m_EventObjOff.SetActive(true);
  }
  private void SetEventButtonOn()
  {
    m_RumorObjOn.SetActive(false);
    m_RumorObjOff.SetActive(true);
    m_EventObjOn.SetActive(true);
    m_EventObjOff.SetActive(false);
  }

  /// <summary>
  /// 初期表示でランキング画面に遷移するアクション部分
  /// </summary>
	public void OnEventButtonShowRankingQuest()
  {
    // Unlike OnEventButton, this plays no sound and keeps the back-button stack. The event panel
    // stays hidden while the ranking panel is opened from it.
    SetEventButtonOn();
    m_RumorChapterPanel.SetActive(false);
    m_RumorPanel.SetActive(false);
    m_EventPanel.SetActive(false);
    m_questDetailPanel.SetActive(false);
    RankingQuest rankingQuest = m_rankingQuestPanel.GetComponent<RankingQuest>();
    rankingQuest.InitStateReset();
    TransitionToRankingQuest(m_EventPanel);
  }


  /// <summary>
  /// ランキングクエスト画面遷移
  /// </summary>
  public void TransitionToRankingQuest(GameObject sourceObj)
  {
    // The delegates passed to GotoNextPanel reset the event panel's state and re-highlight the
    // event tab.
    Action eventHandle = delegate {
      m_EventPanel.GetComponent<EventQuestMain>().InitStateReset();
    };
    CommonUIMain.GotoNextPanel(sourceObj, m_rankingQuestPanel, null, eventHandle, delegate {
      SetEventButtonOn();
    });
  }

  /// <summary>
  /// クエスト詳細画面遷移
  /// </summary>
  /// <param name="subSection">小節情報</param>
  /// <param name="questlist">クエスト配列</param>
  public void TransitionToQuestDetail(QuestSubSection subSection, Quest[] questlist, GameObject obj) 
  {
    var detail = m_questDetailPanel.GetComponent<QuestDetailMain>();
    // The quest list is handed to the detail panel before the transition shows it.
    detail.SetQuest(questlist);
    CommonUIMain.GotoNextPanel(obj, m_questDetailPanel);
  }

  public void TransitionToRumorQuest(GameObject obj, QuestSection q)
  {
    var panel = m_RumorPanel.GetComponent<RumorQuestMain>();
    // The section must be set before the transition, because the first delegate asks the panel to
    // request its quest list; the second clears that list.
    panel.currentSectionData = q;

    CommonUIMain.GotoNextPanel(obj, m_RumorPanel,delegate {
      m_RumorPanel.GetComponent<RumorQuestMain>().StateRequestQuestList();
    },delegate {
      m_RumorPanel.GetComponent<RumorQuestMain>().ClearQuestList();
    });
  }

}
