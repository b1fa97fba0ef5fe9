/*
 * Runs the quest scene. Start waits for the base class and the sound manager, then reads the scene
 * parameter to open the event, ranking or raid view, and hands StateInitialize to Update.
 * StateInitialize runs once. It loads the rumor quest sections and then the party list. It raises
 * isQuestInit when the sections arrive and isInit once the parties are stored. Party index 5 is
 * treated as the support party, and its members become SupportBonus entries scaled by server-side
 * rates. Child panels call back here for parties, support bonuses, stage icons and the selected
 * raid.
 */
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestMain : BelradorUIMain {

  public static readonly string SceneName = "Quest";

  [SerializeField] UnityEngine.Object m_StageIconPrefab;

  [SerializeField] QuestType m_questType;

  [SerializeField] RaidTopMain m_raidTop;

  /// <summary>
  /// Update invokes this step every frame while it is non-null; each state clears it, so a state
  /// runs once per assignment.
  /// </summary>
  Action m_state;
  Quest m_currentQuest;
  Party[] m_parties;
  /// <summary>
  /// Holds RaidBattleInfo.NULL, not null, until a raid is chosen from the rescue list.
  /// </summary>
  Belrador.System.API.Common.RaidBattleInfo m_selectedRaidInfo = Belrador.System.API.Common.RaidBattleInfo.NULL;
  public Quest CurrentQuest { get { return m_currentQuest; } set { m_currentQuest = value; } }

  Reinforcement m_reinforcement;
  public Reinforcement Reinforcement { get { return m_reinforcement; } set { m_reinforcement = value; } }

  private bool m_isInit = false;
  public bool isInit { get { return m_isInit; } set { m_isInit = value; } }

  private bool m_isQuestInit = false;
  /// <summary>
  /// QuestType polls this flag before reading the rumor quest cache.
  /// </summary>
  public bool isQuestInit { get { return m_isQuestInit; } }

  /// <summary>
  /// The list instance is never replaced, only cleared and refilled, so a reference returned by
  /// GetSupportUnit sees each rebuild.
  /// </summary>
  private readonly List<SupportBonus> m_SupportUnitList = new List<SupportBonus>();

  public Belrador.System.API.Common.RaidBattleInfo selectedRaidInfo { get { return m_selectedRaidInfo; } set { m_selectedRaidInfo = value; } }
  public bool isRaidMode { get; private set; }

  protected override void Awake() {
    base.Awake();
  }
  // Use this for initialization
  protected override IEnumerator Start() {
    yield return StartCoroutine(base.Start());

    CommonUI.InitBackButtonStack();

    SoundManager sm = SoundManager.Instance;
    // Polls once per frame, so the parameter handling below waits until sound is initialized.
    while (!sm.IsInitialized) {
      yield return null;
    }

    // Only a string parameter selects a view; null or any other type just shows the quest type
    // panel. An unrecognised string leaves both panels as they are.
    if (CommonUIMain.CurrentParameter is string) {
      string param = (string)CommonUIMain.CurrentParameter;
      if (param != null) {
        if ("Event" == param) {
          // Cleared before activation so QuestType.Start skips its default rumor-tab layout and
          // keeps the view opened next.
          m_questType.InitRumorFlag = false;
          m_questType.gameObject.SetActive(true);
          m_questType.OnEventButton();
        } else if ("Ranking" == param) {
          // ランキング画面用QuestType設定
          m_questType.InitRumorFlag = false;
          m_questType.gameObject.SetActive(true);
          m_questType.OnEventButtonShowRankingQuest();
        } else if ("Raid" == param) {
          isRaidMode = true;
          m_questType.gameObject.SetActive(false);
          m_raidTop.gameObject.SetActive(true);
        }
      }
    } else {
      m_questType.gameObject.SetActive(true);
    }

    // IsInitialized reports this flag, so the scene counts as not ready until the party list has
    // loaded.
    m_isInit = false;
    m_state = StateInitialize;
  }

  void Update() {
    if (m_state != null)
      m_state();
  }


  void StateInitialize() {
    // A callback passed as the scene parameter receives this instance before any data is
    // requested.
    if (CommonUIMain.CurrentParameter is Action<BelradorUIMain> && CommonUIMain.CurrentParameter != null) {
      var func = CommonUIMain.CurrentParameter as Action<BelradorUIMain>;
      func(this);
    }

    DataManager.Instance.GetRumorQuestSectionList((sections) => {
      m_isQuestInit = true;
      // The party request starts only after the section list callback, so isQuestInit is always
      // raised before isInit.
      DataManager.Instance.GetPartyListAndUpdateUnitCache().Then((parties) => {
        m_parties = parties;
        // サポート分のステータス更新
        SupportList(m_parties[5].GetMember().ToArray());
        DebugCommon.Trace("parties length : "+m_parties.Length);
        m_isInit = true;
        CommonUIMain.Instance.ShowCommonUI(true, true, true);
      }).Catch((Exception ex) => {
        // Failure in the party request, or an exception inside the Then callback, leads back to
        // the Home scene.
        CommonUIMain.GotoNextScene("Home", false);
      });
    });

    // Cleared right after the requests are issued, so they are sent once; their results arrive
    // through the callbacks.
    m_state = null;
  }

  protected override bool IsInitialized {
    get { return m_isInit; }
  }

  /// <summary>
  /// Slots are numbered from 1, so three units fill slots 1, 2 and 3.
  /// </summary>
  private Party CreateParty(Unit[] units) {
    var result = new Party();

    for(var i = 0; i < units.Length; i++) {
      result.AddMemberAt(i + 1, units[i]);
    }

    return result;
  }

  public Party GetPatryData(int num) {
    return m_parties[num];
  }

  /// <summary>
  /// サポートパーティ取得.
  /// </summary>
  public Party GetSupportParty() {
    return m_parties[5];
  }

  public List<SupportBonus> GetSupportUnit() {
    return m_SupportUnitList;
  }

  public GameObject GetStageIcon(GameObject p_obj,MstQuest mst) {
    var stageIcon = Instantiate(m_StageIconPrefab) as GameObject;
    stageIcon.SetActive(true);
    // The stage is looked up by BaseStageCode twice, once for the timeline type and once for the
    // weather type.
    stageIcon.GetComponent<StageIcon>().DispIcon(p_obj, mst.BaseStageCode, MstStage.FindByCode(mst.BaseStageCode).TimelineType, MstStage.FindByCode(mst.BaseStageCode).Weather_type);
    return stageIcon;
  }
  public GameObject GetStageIcon(GameObject p_obj, string code) {
    var stageIcon = Instantiate(m_StageIconPrefab) as GameObject;
    stageIcon.SetActive(true);
    stageIcon.GetComponent<StageIcon>().DispIcon(p_obj, code);
    return stageIcon;
  }

  /// <summary>
  /// Each unit Code must split on '_' into at least four parts, or the comparison throws. For
  /// example, a later unit "a_b_c_d_2" is skipped when an earlier slot holds "a_b_c_d_1".
  /// </summary>
  private void SupportList(Unit[] support) {
    m_SupportUnitList.Clear();
    for (var i = 0; i < support.Length; i++) {
      if (support[i] == null) {
        continue;
      }
      bool same = true;
      for (var n = 0; n < i; n++) {
        // With i at 0 there is no earlier slot, so the unit in slot 0 is always added whatever
        // the other slots hold.
        if (i == 0 && n == 0) {
          same = true;
          break;
        }
        if (support[n] == null) {
          continue;
        }
        if (i == n) {
          continue;
        }
        // 名前取得
        var temp1 = support[i].Code.Split('_');
        var temp2 = support[n].Code.Split('_');
        // IDと進化職、スキルで判定
        if (temp1[0].Equals(temp2[0]) && temp1[1].Equals(temp2[1]) && temp1[2].Equals(temp2[2]) && temp1[3].Equals(temp2[3])) {
          same = false;
          break;
        }
        // A unit is added unless an earlier non-empty slot has the same code in its first four
        // parts.
        same = true;
      }
      if (same) {
        var supportStatus = new SupportBonus();
        supportStatus.Code = support[i].Code;
        supportStatus.Job = support[i].Job;
        // Attack and weapon attack are floored separately. With Attack 1000, weapon 205 and rate
        // 0.1, BaseAtk is 100 + 20 = 120. JobAtk uses the job rate the same way.
        supportStatus.BaseAtk = Mathf.FloorToInt(support[i].Attack * ServerInfo.Setting.SubPartyUnitUprate.Value);
        if (support[i].Weapon != null) {
          supportStatus.BaseAtk += Mathf.FloorToInt(support[i].Weapon.Attack * ServerInfo.Setting.SubPartyUnitUprate.Value);
        }
        supportStatus.BaseHp = Mathf.FloorToInt(support[i].Hp * ServerInfo.Setting.SubPartyUnitUprate.Value);
        supportStatus.JobAtk = Mathf.FloorToInt(support[i].Attack * ServerInfo.Setting.SubPartyJobUprate.Value);
        if (support[i].Weapon != null) {
          supportStatus.JobAtk += Mathf.FloorToInt(support[i].Weapon.Attack * ServerInfo.Setting.SubPartyJobUprate.Value);
        }
        supportStatus.JobHp = Mathf.FloorToInt(support[i].Hp * ServerInfo.Setting.SubPartyJobUprate.Value);
        m_SupportUnitList.Add(supportStatus);
      }
    }
  }
}
