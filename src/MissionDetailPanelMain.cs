/*
 * Drives a mission detail panel through a small per-frame state machine. Enabling the panel queues
 * State_Init, and Update runs whichever state delegate is pending; each state clears the delegate
 * first, so it runs only once unless it queues a successor. State_Init fills the labels, stamp,
 * gauge and up to three reward rows from MissionInfo, optionally confirms the mission with the
 * server, then queues State_ShowSerif to show the princess's line. OnReceive queues
 * State_ReceiveRewards, which hides the common UI around a yes/no dialog and the receive request.
 * The princess show/hide methods are called by the list panel as it opens and leaves this panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

[DefaultInactive]
public class MissionDetailPanelMain : BelradorBehaviour {
  [SerializeField, AssertNotNull] private UILabel m_type;
  [SerializeField, AssertNotNull] private UILabel m_title;
  [SerializeField, AssertNotNull] private UILabel m_clearCondition;
  [SerializeField, AssertNotNull] private GameObject m_stamp;
  [SerializeField, AssertNotNull] private UISprite m_progressGauge;
  [SerializeField, AssertNotNull] private UIGrid m_rewardsGrid;
  [SerializeField, AssertNotNull] private UIButton m_receiveButton;
  [SerializeField, AssertNotNull] private L2DPrincessController m_l2dPrincess;
  [SerializeField, AssertNotNull] private GameObject m_rewardPrefab;
  [SerializeField, AssertNotNull] private GameObject m_priOffset;
  [SerializeField, AssertNotNull] private SerifFrame m_serifFrame;
  [SerializeField, AssertNotNull] private UILabel m_remainRewards;

  /// <summary>
  /// Full gauge width captured in Awake; State_Init scales it by the ratio, e.g. 200 px at ratio
  /// 0.25 gives 50 px.
  /// </summary>
  private int m_originalGaugeWidth;
  /// <summary>
  /// Pending state, run by Update on the next frame; null means idle, which OnReceive requires.
  /// </summary>
  private Action m_currentState;
  private MissionInfo m_info;
  private CommonUIMain.UIState m_uiState;
  /// <summary>
  /// The label's authored text is kept as a format template, because State_Init overwrites the
  /// label with the formatted count.
  /// </summary>
  private string m_formatRemainRewards;
  /// <summary>
  /// Saved by ShowPrincessAtOffsetPosition and restored by HidePrincessAndResetPosition, so the two
  /// must be called in that order.
  /// </summary>
  private Vector3 m_priOriginalPos;

  public MissionInfo MissionInfo { get { return m_info; } set { m_info = value; } }

  protected override void Awake()
  {
    base.Awake();
    m_originalGaugeWidth = m_progressGauge.width;
    m_serifFrame.EnableTouchLayer = false;
    m_formatRemainRewards = m_remainRewards.text;
  }

  void OnEnable()
  {
    // Re-running State_Init on every enable redraws the panel for whatever MissionInfo was
    // assigned before it opened.
    m_currentState = State_Init;
  }
  
  void OnDisable()
  {
    m_l2dPrincess.ResetEmotion();
  }
  
  void Update()
  {
    if (m_currentState != null) {
      m_currentState();
    }
  }

  private void HideUI()
  {
    // The returned state is what RestoreUI needs, so every HideUI call must be followed by exactly
    // one RestoreUI.
    m_uiState = CommonUIMain.Instance.HideCommonUI(true, true, true, true);
  }
  private void RestoreUI()
  {
    CommonUIMain.Instance.RestoreUIState(m_uiState);
  }
  public void OnReceive()
  {
    // Ignores the press while a state is pending, e.g. during the two frames in which State_Init
    // and State_ShowSerif run after enabling.
    if (m_currentState != null) {
      return; // Exclusive
    }
    m_currentState = State_ReceiveRewards;
  }

  public void ShowPrincessAtOffsetPosition()
  {
    // Captured before moving so the hide method can put the model back.
    m_priOriginalPos = m_l2dPrincess.transform.position;

    m_l2dPrincess.transform.position = m_priOffset.transform.position;
    m_l2dPrincess.gameObject.SetActive(true);
    m_l2dPrincess.TouchEnabled = false;
  }
  
  public void HidePrincessAndResetPosition()
  {
    m_l2dPrincess.gameObject.SetActive(false);
    m_l2dPrincess.transform.position = m_priOriginalPos;
    m_l2dPrincess.TouchEnabled = true;
  }
  
  private void State_Init()
  {
    m_currentState = null;

    // cleared ===================================
    m_type.text = m_info.MissionTypeName;
    m_title.text = m_info.Title;
    m_clearCondition.text = m_info.Contents;

    // A stamp needing animation plays its tween with a sound at the end; otherwise the tween is
    // fast-forwarded straight to its final state.
    if (m_info.IsStamped) {
      if (m_info.IsNeedStampAnimation) {
        Action animEnd = () => SoundManager.Instance.PlaySE("SE_025");
        TweenManager.PlayTween(m_stamp, true, false, animEnd);
      }
      else {
        m_stamp.gameObject.SetActive(true);
        TweenManager.FastFoward(m_stamp);
      }
    }
    else {
      m_stamp.SetActive(false);
    }

    // progress ===================================
    m_progressGauge.width = (int)(m_originalGaugeWidth * m_info.ProgressRatio);
    // The gauge is hidden at ratio 0 so no zero-width sprite remains.
    m_progressGauge.gameObject.SetActive(m_info.ProgressRatio > 0);

    // rewards ===================================
    GameObjectUtil.ClearGrid(m_rewardsGrid);

    // Only the first three rewards get rows; with 5 rewards, 3 rows are built and the label
    // reports the remaining 2.
    var rewards = new List<RewardBaseInfo>(m_info.Rewards);
    foreach (var the in rewards.GetRange(0, Math.Min(rewards.Count, 3))) {
      var child = Instantiate(m_rewardPrefab) as GameObject;
      m_rewardsGrid.AddChild(child.transform);
      child.transform.localScale = Vector3.one;

      var controller = child.GetComponent<MissionRewardRowController>();
      controller.IconSource = the.ToRewardItem();
      controller.Count = the.RewardNum;
    }
    // Lays the grid out once, after all rows are added.
    m_rewardsGrid.Reposition();

    // Math.Max keeps the count at 0 when there are three or fewer rewards, which hides the label.
    var remainRewards = Math.Max(0, rewards.Count - 3);
    if (0 < remainRewards) {
      m_remainRewards.gameObject.SetActive(true);
      m_remainRewards.text = m_formatRemainRewards.FormatWith(remainRewards);
    }
    else {
      m_remainRewards.gameObject.SetActive(false);
    }
    m_receiveButton.isEnabled = m_info.CanReceiveRewards;

    // confirm ===================================
    if (m_info.IsNeedConfirm) {
      // Fire-and-forget: the panel does not wait for the confirmation, and a failure is only
      // logged.
      Server.Instance.MissionsConfirm(m_info.MstMissionCode)
        .Then(() => Debug.Log("ミッションの確認（完了）"))
        .Catch((ex) => Debug.LogError("ミッションの確認に失敗 ex: " + ex));
    }

    // State : ShowSerif ===================================
    m_currentState = State_ShowSerif;
  }

  private void State_ShowSerif() {
    m_currentState = null;

    var princess = DataManager.Instance.User.Princess;
    var word = princess.GetMissionWord(m_info.WordPatternEnum, m_info.ProgressEnum);
    m_serifFrame.PutSerif(princess.Name, word.Text);
    m_l2dPrincess.Live2DModel.PlayMotion(word.MotionType, false);
    m_l2dPrincess.SetEmotion(word.EmotionType);
  }

  private void State_ReceiveRewards()
  {
    m_currentState = null;
    // Each dialog outcome (yes then success, yes then failure, or no) ends in RestoreUI.
    this.HideUI();
    YesNoDialog.Open(gameObject,
                     "ミッション報酬受け取り",
                     "メッセージボックスが一杯の場合、報酬を受け取ることができません。\n受け取りますか？",
                     () => {
        Server.Instance.MissionsReceive(m_info.MstMissionCode, null)
          .Then((res) => {
            Debug.LogError("ミッション報酬受取完了");
            // Both success and failure leave this panel via ExecuteBack before restoring the
            // common UI.
            CommonUIMain.Instance.ExecuteBack();
            this.RestoreUI();
          })
          .Catch((ex) => {
            Debug.LogError("ミッション報酬受取に失敗 ex: " + ex);
            CommonUIMain.Instance.ExecuteBack();
            this.RestoreUI();
          });
      },
      () => {
        this.RestoreUI();
      }
    );
  }
}
