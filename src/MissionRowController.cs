/*
 * Draws one mission row (new mark, title, type, first reward's icon, progress text and gauge) and
 * forwards taps to the list. Setting missionInfo marks the row dirty and Update redraws it on the
 * next frame, after Start has fetched the icon from its proxy. OnDetail calls the selection
 * callback with this row's mission.
 */
using System;
using System.Linq;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

public class MissionRowController : BelradorBehaviour {
  [AssertNotNull, SerializeField] private UISprite m_newIndicator;
  [SerializeField, AssertNotNull] private UILabel m_title;
  [SerializeField, AssertNotNull] private UILabel m_missionType;
  [SerializeField, AssertNotNull] private PrefabLoader m_iconProxy;
  private ItemIcon m_icon;
  [AssertNotNull, SerializeField] private UISprite m_progressGauge;
  [AssertNotNull, SerializeField] private UILabel m_progress;

  private MissionInfo m_mission;
  private Action<MissionInfo> m_onDetail;

  private bool m_invalidate;
  private string m_formatProgress;
  private int m_originalGaugeWidth;

  protected override void Awake()
  {
    base.Awake();
    // Authored label text and gauge width are captured as the progress format and full width.
    m_formatProgress = m_progress.text;
    m_originalGaugeWidth = m_progressGauge.width;
  }

  void Start()
  {
    m_icon = m_iconProxy.Instance.GetComponent<ItemIcon>();
  }

  void Update()
  {
    if (m_invalidate) {
      DrawMission();
      m_invalidate = false;
    }
  }

  private void DrawMission()
  {
    m_newIndicator.gameObject.SetActive(m_mission.IsNew);
    m_title.text = m_mission.Title;
    m_icon.IconSource = m_mission.Rewards[0].ToRewardItem();
    m_missionType.text = m_mission.MissionTypeName;
    // Fills the format with achieved and target values.
    m_progress.text = m_formatProgress.FormatWith(m_mission.AchievementValue, m_mission.TargetValue);

    // Clamped to 1 so overshoot cannot widen the gauge, e.g. ratio 1.5 draws full width.
    var ratio = Math.Min(m_mission.ProgressRatio, 1);
    m_progressGauge.gameObject.SetActive(ratio > 0);
    m_progressGauge.width = (int)(m_originalGaugeWidth * ratio);
  }

  public Action<MissionInfo> OnSelectFunc { set { m_onDetail = value; } }

  public MissionInfo missionInfo { get { return m_mission; } set { m_mission = value; m_invalidate = true; } }

  public void OnDetail()
  {
    // A row with no callback ignores taps.
    if (m_onDetail == null) {
      return;
    }
    m_onDetail(m_mission);
  }
}
