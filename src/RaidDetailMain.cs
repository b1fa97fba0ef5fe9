/*
 * Shows the raid stored in QuestMain.selectedRaidInfo: its name, condition, description, stamina
 * cost, MVP and participant count. ShowQuestDetail only arms State_ShowQuest, which Update then
 * runs once. The join button is routed through an ExclusiveAction, and every path through
 * OnJoinBattle ends by unlocking it. OnJoinBattle unlocks at once when the UI is locked; otherwise
 * it unlocks in the transition callback after handing the quest to the helper selection panel.
 */
using UnityEngine;
using System;

[DefaultInactive]
public class RaidDetailMain : BelradorBehaviour {

  [AssertNotNull]
  [SerializeField] QuestMain m_questMain;
  [AssertNotNull]
  [SerializeField] GameObject m_stageIcon;
  [SerializeField, AssertNotNull]
  UILabel m_subSectionName;
  [SerializeField, AssertNotNull]
  UILabel m_questCondition;
  [SerializeField, AssertNotNull]
  UILabel m_questDescription;
  [AssertNotNull, SerializeField]
  UILabel m_ap;
  [AssertNotNull, SerializeField]
  UIButton m_joinButton;
  [AssertNotNull, SerializeField]
  GameObject m_mvpContainer;
  [SerializeField, AssertNotNull]
  UnitIcon m_mvpIcon;
  [AssertNotNull, SerializeField]
  UILabel m_mvpName;
  [AssertNotNull, SerializeField]
  UILabel m_mvpDamage;
  [AssertNotNull, SerializeField]
  GameObject m_countOfParticipantsContainer;
  [SerializeField, AssertNotNull]
  UILabel m_countOfParticipants;
  [SerializeField, AssertNotNull]
  ReinforcementSelectMain m_helperSelectPanel;
  [SerializeField, AssertNotNull]
  UIButton m_joinBattleButton;
  [SerializeField, AssertNotNull]
  UILabel m_attackCaption;
  [AssertNotNull, SerializeField]
  UILabel m_rescueCaption;

  /// <summary>
  /// Captured in Awake so the AP label can go back from red to its scene color.
  /// </summary>
  Color m_originalApColor;
  Action m_currentState;
  ExclusiveAction m_exclusive = new ExclusiveAction();

  protected override void Awake() {
    base.Awake();

    m_originalApColor = m_ap.color;

    // Clicks reach OnJoinBattle only through m_exclusive's wrapper.
    EventDelegate.Set(m_joinBattleButton.onClick, m_exclusive.WrapEventDelegate(OnJoinBattle));
  }
  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    if (m_currentState != null)
      m_currentState();
  }

  /// <summary>
  /// The rescue list calls this before opening the panel, so the previous raid's text is not shown
  /// during the transition.
  /// </summary>
  public void ClearDisplay() {
    m_subSectionName.text = string.Empty;
    m_questCondition.text = string.Empty;
    m_questDescription.text = string.Empty;
    m_ap.text = string.Empty;
    m_mvpContainer.SetActive(false);
    m_mvpIcon.IconSource = NullIconSource.NULL;
    m_mvpName.text = string.Empty;
    m_mvpDamage.text = string.Empty;

    m_countOfParticipants.text = string.Empty;
    m_countOfParticipantsContainer.SetActive(false);
  }

  public void ShowQuestDetail() {
    m_currentState = State_ShowQuest;
  }

  void State_ShowQuest() {
    m_currentState = null;

    var info = m_questMain.selectedRaidInfo;
    var quest = info.ToQuest();

    m_subSectionName.text = quest.mstQuest.Name;
    m_questCondition.text = quest.mstQuest.ClearConditionString;
    m_questDescription.text = quest.mstQuest.Description;

    int staminaCost = 0;
    int staminaDefaultCost = 0;
    // The owner pays the quest cost, and a rescuer pays the rescue cost; each comes with and
    // without campaigns.
    if( info.IsOwned ) {
      staminaCost = quest.CostWithCampaign();
      staminaDefaultCost = quest.mstQuest.Cost;
    } else {
      staminaCost = quest.RaidRescueCostWithCampaign();
      staminaDefaultCost = quest.mstQuest.RaidRescueCost;
    }
    m_ap.text = staminaCost.ToString();
    // Compared against maximum stamina, not current stamina.
    m_joinButton.isEnabled = (staminaCost <= DataManager.Instance.User.MaxStamina);

    // A campaign discount turns the label red, e.g. default cost 20 reduced to 15.
    if( staminaCost < staminaDefaultCost ) {
      m_ap.color = Color.red;
    } else {
      m_ap.color = m_originalApColor;
    }

    m_attackCaption.gameObject.SetActive(info.IsOwned);
    m_rescueCaption.gameObject.SetActive(!info.IsOwned);

    if( info.MvpUser != null ) {
      m_mvpContainer.SetActive(true);
      m_mvpIcon.IconSource = info.MvpUser.ReinforcementUnit.ToUnit();
      m_mvpName.text = info.MvpUser.Name;
      m_mvpDamage.text = info.MvpUser.DamagePoint.ToString();

      User myUser = CommonUIMain.Instance.UserData;
      bool selfUser = (myUser.UserId == info.MvpUser.UserId);

      // The MVP icon's buttons are shown only when the MVP is the current user.
      m_mvpIcon.ButtonDisp = selfUser;
      m_mvpIcon.LockButtonDisp = selfUser;
    } else {
      m_mvpContainer.SetActive(false);
    }

    // One member is subtracted for an owned raid that is not won, or for a rescue still needing
    // battle. For example, 4 members in an unwon owned raid show 3. The container is hidden when
    // the result is 0 or below.
    var participantsCount = info.MembersCount;
    if( info.IsOwned ) {
      if( info.BattleStatus != RaidBattleStatus.WIN ) {
        participantsCount -= 1;
      }
    } else {
      if( info.RescueListType == RaidRescueListType.NEED_BATTLE ) {
        participantsCount -= 1;
      }
    }
    m_countOfParticipants.text = participantsCount.ToString();
    m_countOfParticipantsContainer.SetActive((0 < participantsCount));
  }

  public void OnJoinBattle() {
    if( CommonUIMain.Instance.IsUILocked ) {
      // Releases the lock taken by the click wrapper, so the button is not left blocked.
      m_exclusive.Unlock(); // 務めてエクスクルーシブは利用しないポリシーだけれども解除忘れがあると無敵状態になるので実装しておきます。
      return;
    }

    m_helperSelectPanel.SetQuest(m_questMain.selectedRaidInfo.ToQuest());
    m_helperSelectPanel.PointMode = ReinforcementSelectMain.MODE.EVENT;

    Action callback = delegate () {
      m_exclusive.Unlock();
    };

    CommonUIMain.GotoNextPanel(this.gameObject, m_helperSelectPanel.gameObject, null, null, callback);
  }
}
