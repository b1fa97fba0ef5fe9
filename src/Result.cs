/*
 * Runs the post-battle result screen: it reports the battle outcome to the server, animates the
 * experience gained, walks through a chain of reward dialogs and then leaves for the home or
 * item-result scene. Start picks one of three requests (quest end, lose or retire) and waits for
 * the base start. The request's success callback fills the shared fields (per-unit level
 * calculators, per-frame experience increments, reward lists, ranking and raid data) and then
 * installs a per-frame method in m_state, which Update calls every frame. Both per-frame methods
 * switch on m_Sequence, which NEXT_SCENE advances in enum order. Dialog callbacks and the public
 * hooks move the sequence on when a wait ends, and a failed request sends the player home.
 */
using Belrador.System.API;
using Belrador.System.API.Common;
using static Belrador.System.API.Common.LevelUps;
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Per-frame state machine for the result screen. It overrides Start from BelradorUIMain and only
/// sends its server request after the base Start coroutine has finished, so no state method runs
/// before that.
/// </summary>
public class Result : BelradorUIMain
{
    /// <summary>
    /// Slot indexes into the array returned by GetPartyUnit. The helper is treated as the index
    /// right after MEMBER2 (3) and has no member here, no level label and no entry in m_UnitLvBuff.
    /// </summary>
    private enum PARTY
    {
        LEADER,
        MEMBER1,
        MEMBER2
    }

    /// <summary>
    /// NEXT_SCENE advances by incrementing this value, so the declared order is the order of the
    /// steps. The lose/retire path jumps from INIT straight to EXP, skipping BONUS, and only the
    /// win path waits in FRIEND. NONE is set when the screen hands off to another scene; no case
    /// handles it, so both state methods then do nothing.
    /// </summary>
    private enum SEQUENCE
    {
        NONE,
        INIT,
        BONUS,
        EXP,
        LEVEL_UP,
        REWARD,
        FADE,
        FRIEND,
        END
    }

    const float EXP_GAUGE_BLANK = 0.0f;
    /// <summary>
    /// Number of Update calls over which each experience gauge fills. The per-frame step is the
    /// total divided by this, so 900 exp gives 20 per frame, and after 45 frames the full 900 has
    /// been added.
    /// </summary>
    const int COUNT_FRAME = 45;

    [SerializeField]
    private UILabel
        m_Title,
        m_Gold,
        m_GoldBonusNumber,
        m_UesrExp,
        m_UesrExpBonusNumber,
        m_UesrLv,
        m_UesrNextExp,
        m_CharacterUnitExp,
        m_CharacterUnitBonusExpNumber;
    [SerializeField]
    private ShortStorySDUnit
        m_Leader,
        m_Member1,
        m_Member2,
        m_Helper;
    [SerializeField]
    private UILabel
        m_LeaderLv,
        m_Member1Lv,
        m_Member2Lv;
    [SerializeField]
    private GameObject
        m_LeaderLvUp,
        m_Member1LvUp,
        m_Member2LvUp;
    [SerializeField]
    private GameObject m_Next;
    [SerializeField]
    private GameObject
        m_SpeedBonus,
        m_VictimBonus,
        m_EnemyBonus,
        m_FinishBonus,
        m_GoldBonus,
        m_UserExpBonus,
        m_CharacterExpBonus;
    [SerializeField]
    private UISprite
        m_UserNextExpBar,
        m_LeaderNextExpBar,
        m_Member1NextExpBar,
        m_Member2NextExpBar;
    [SerializeField]
    private GameObject m_UserLevelUpObj;
    [SerializeField]
    private UILabel m_UserLevelUpNowLv;
    [SerializeField]
    private UILabel m_UserLevelUpNextLv;
    [SerializeField]
    private UILabel m_UserLevelUpText;
    [SerializeField]
    private CompleteBonus m_CompleteBonusDialog;
    [SerializeField]
    private GameObject m_BoxLabel;
    [SerializeField]
    private RankingPointDialog m_rankingPointDialog;
    [SerializeField]
    private RaidResultDialog m_raidResultDialog;

    /// <summary>
    /// Last displayed level for each of the three party slots, seeded with the unit's level before
    /// rewards. Each frame the calculator's level is compared with it, so the level-up effect and
    /// sound fire once for each level gained rather than on every frame.
    /// </summary>
    private int[] m_UnitLvBuff = new int[3];

    /// <summary>
    /// Gate for the BONUS step. INIT sets it true, then clears it again when any clear bonus
    /// applies, so in that case only OnBonusTween can let the sequence continue.
    /// </summary>
    private bool m_BonusTween = false;
    /// <summary>
    /// Bonus percentage, 10 for each clear bonus earned (0 to 40). It is only displayed and passed
    /// to the ranking and raid dialogs; the gold and experience totals come from the server.
    /// </summary>
    private int m_BonusNumber = 0;
    /// <summary>
    /// Party units indexed by PARTY slot, with the helper at index 3; null entries mark empty slots
    /// and are skipped everywhere.
    /// </summary>
    private Unit[] m_Unit;
    /// <summary>
    /// Method that Update calls each frame. It stays null until the server answers, so the screen
    /// is idle meanwhile, and is then set to StateUpdate, RetireStateInitialize or GotoHome.
    /// </summary>
    private Action m_state;
    private SEQUENCE m_Sequence;
    /// <summary>
    /// User level calculator taken at the end of the win path's INIT step and advanced frame by
    /// frame during EXP.
    /// </summary>
    private LevelCalc m_Calc;
    /// <summary>
    /// Frames left in the user experience animation; the EXP step treats 0 as finished.
    /// </summary>
    private int m_UserExpCount;
    private float m_UserExpAdd;
    /// <summary>
    /// These three arrays are indexed by party slot and sized to the party array; entries for null
    /// slots keep their default values and are never read.
    /// </summary>
    private LevelCalc[] m_UnitCalc;
    private int[] m_UnitExpCount;
    private float[] m_UnitExpAdd;
    /// <summary>
    /// User level-up data from the quest-end response; the EXP step reads it to decide whether to
    /// show the level-up panel. Only the win path sets it.
    /// </summary>
    private LevelupUser.Level m_UserLevelData;
    /// <summary>
    /// The three reward lists are shown in order by the dialog chain: specials, then the sole
    /// reward, then the quest rewards.
    /// </summary>
    private Belrador.System.API.Common.Rewards.Special[] m_RewardSpecial;
    private Belrador.System.API.Common.Rewards.SoleReward m_RewardSole;
    private Belrador.System.API.Common.Rewards.QuestReward[] m_RewardQuest;
    private Ranking m_ranking;
    private RaidResultInfo m_raidResultInfo;
    /// <summary>
    /// Master quest code from the response. IsRankingQuest, IsRaidQuest, GetModeName,
    /// GetEventEndTime and RankingPointReward look records up by it, so they are only meaningful
    /// after a response has arrived.
    /// </summary>
    private string m_mstQuestCode;
    /// <summary>
    /// True at once when the user did not level up; otherwise it stays false until
    /// OnUserLevelUpFix, which holds the win path in LEVEL_UP.
    /// </summary>
    private bool m_UserLevelUpEnd;
    /// <summary>
    /// Moves to the next sequence step but stops at END. For example FRIEND becomes END, and END
    /// stays END on further calls.
    /// </summary>
    private void NEXT_SCENE()
    {
        if (m_Sequence == SEQUENCE.END)
        {
            return;
        }
        m_Sequence++;
    }
    protected override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Fills the labels that show the user's state before the battle, waits for the base start,
    /// then sends exactly one of the lose, retire or quest-end requests.
    /// </summary>
    protected override IEnumerator Start()
    {
        // Set before anything else, so the installed state method begins by waiting for the fade
        // to finish.
        m_Sequence = SEQUENCE.INIT;

        Fade.StartAlphaFade(Color.black, 1, Fade.FADE_TIME);
        // The {0,3} format right-aligns the level in three characters, so level 7 reads "Lv.  7".
        m_UserLevelUpNowLv.text = string.Format("Lv.{0,3}", DataManager.Instance.User.Lv);
        m_Title.text = string.Format("{0}", BattleData.GetResultData().QuestName);

        m_UesrLv.text = string.Format("Lv.{0,3}", DataManager.Instance.User.Lv.ToString());
        LevelCalc calc = DataManager.Instance.User.GetLevelCalc();
        // Experience still needed for the next level, for example a next total of 1200 and a
        // current 950 give 250. At the level cap the label shows 0 instead.
        int exp = (int)(calc.NextTotalExp - calc.CurrentExp);
        if (calc.CurrentLevel >= DataManager.Instance.User.LvMax)
        {
            m_UesrNextExp.text = "0";
        }
        else
        {
            m_UesrNextExp.text = exp.ToString();
        }
        // The server request is only sent after the base UI start has completed.
        yield return StartCoroutine(base.Start());

        // Lose is tested before retire, so if both flags were set the lose request is the one
        // sent.
        if (BattleData.GetResultData().Lose)
        {
            LoseStart();
            yield break;
        }
        else if (BattleData.GetResultData().Retire)
        {
            RitireStart();
            yield break;
        }

        // The first tutorial battle (phase 3, still current until the quest's end answers) clears
        // every clear bonus. It runs before ResultStart, so the server receives false for all four
        // bonuses and no bonus percentage is shown.
        if (TutorialProgress.CurrentPhaseNo.Value == 3)
        {
            BattleData.GetResultData().BonusSpeed = false;
            BattleData.GetResultData().BonusNoDie = false;
            BattleData.GetResultData().BonusMassDefeat = false;
            BattleData.GetResultData().BonusSkillFinish = false;
        }

        // Only a battle that was neither lost nor retired reaches the quest-end request.
        ResultStart();
    }

    /// <summary>
    /// Gauge timing is frame based: each call runs the current step once, so each animation lasts
    /// COUNT_FRAME frames whatever the frame rate.
    /// </summary>
    private void Update()
    {
        if (null != m_state) m_state();
    }

    /// <summary>
    /// Clearing m_state stops Update from calling this again, so the scene change is requested only
    /// once.
    /// </summary>
    private void GotoHome()
    {
        CommonUIMain.GotoNextScene("Home");
        m_state = null;
    }

    /// <summary>
    /// Sends the win result with the four bonus flags, clear time, defeated count and raid boss HP.
    /// The success callback prepares every field StateUpdate reads and installs it last; a failure
    /// installs GotoHome.
    /// </summary>
    private void ResultStart()
    {
        // Captured before the request, so the level-up text compares the new limits with the
        // values from before this quest.
        int now_friend = DataManager.Instance.User.MaxFriends;
        int now_stamina = DataManager.Instance.User.MaxStamina;
        int now_cost = DataManager.Instance.User.DeckCost;

        // Remaining HP of the raid boss is sent with the result; without raid info the request
        // carries 0.
        int rq_boss_hp = 0;
        if (BattleData.GetBattleInfo().HasRaidInfo)
        {
            RaidBattleShortInfo rsi = BattleData.GetBattleInfo().RaidBattleInfo;
            Unit boss = BattleData.GetEnemyDataByPlacementCode(rsi.BossPlacementCode);
            rq_boss_hp = boss.NowStatus.HitPoint;
        }
        Server.Instance.QuestsEnd(BattleData.GetResultData().ID,
                        BattleData.GetResultData().BonusSpeed,
                        BattleData.GetResultData().BonusNoDie,
                        BattleData.GetResultData().BonusMassDefeat,
                        BattleData.GetResultData().BonusSkillFinish,
                        BattleData.GetResultData().ClearedTime,
                        BattleData.GetResultData().DefeatedEnemies,
                        rq_boss_hp,
                        (QuestEndResponse res) =>
                        {
                            m_Gold.text = res.data.rewards.total_gold.ToString();
                            m_UesrExp.text = res.data.rewards.total_user_exp.ToString();
                            m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();
                            m_raidResultInfo = res.data.raid;
                            m_ranking = res.data.ranking;
                            m_mstQuestCode = res.data.mst_quest_code;

                            // Counts the bonus flags, 0 to 4. For example speed plus no-death
                            // gives 2 and 20%. With no bonus the percentage labels are left as
                            // they are and m_BonusNumber stays 0.
                            int count = 0;
                            if (BattleData.GetResultData().BonusSpeed) ++count;
                            if (BattleData.GetResultData().BonusNoDie) ++count;
                            if (BattleData.GetResultData().BonusMassDefeat) ++count;
                            if (BattleData.GetResultData().BonusSkillFinish) ++count;
                            if (0 < count)
                            {
                                switch (count)
                                {
                                    case 1:
                                        m_BonusNumber = 10;
                                        break;
                                    case 2:
                                        m_BonusNumber = 20;
                                        break;
                                    case 3:
                                        m_BonusNumber = 30;
                                        break;
                                    case 4:
                                        m_BonusNumber = 40;
                                        break;
                                }
                                m_GoldBonusNumber.text = string.Format("{0}%", m_BonusNumber);
                                m_UesrExpBonusNumber.text = string.Format("{0}%", m_BonusNumber);
                                m_CharacterUnitBonusExpNumber.text = string.Format("{0}%", m_BonusNumber);
                            }

                            // j tracks the slot index in step with the party array, and the same
                            // index is used for every per-unit array below.
                            m_Unit = BattleData.GetResultData().GetPartyUnit();
                            m_UnitCalc = new LevelCalc[m_Unit.Length];
                            m_UnitExpCount = new int[m_Unit.Length];
                            m_UnitExpAdd = new float[m_Unit.Length];
                            int j = 0;
                            foreach (var unit in m_Unit)
                            {
                                // An empty slot still advances j, so the following unit keeps its
                                // own slot index and the matching labels.
                                if (null == unit)
                                {
                                    j += 1;
                                    continue;
                                }
                                if (j == (int)PARTY.LEADER)
                                {
                                    m_Leader.transform.parent.gameObject.SetActive(true);
                                    m_Leader.CreateInstance(unit);
                                    m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER1)
                                {
                                    m_Member1.transform.parent.gameObject.SetActive(true);
                                    m_Member1.CreateInstance(unit);
                                    m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER2)
                                {
                                    m_Member2.transform.parent.gameObject.SetActive(true);
                                    m_Member2.CreateInstance(unit);
                                    m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if(j == (int)PARTY.MEMBER2 + 1)
                                {
                                    m_Helper.transform.parent.gameObject.SetActive(true);
                                    m_Helper.CreateInstance(unit);
                                }
                                // Every unit in the party, the helper included, gets the whole
                                // total_unit_exp spread over 45 frames. A total of 0 sets the
                                // count to 0, so the EXP step skips that unit at once.
                                m_UnitExpCount[j] = COUNT_FRAME;
                                m_UnitExpAdd[j] = (float)res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
                                if (m_UnitExpAdd[j] == 0.0f)
                                {
                                    m_UnitExpCount[j] = 0;
                                }
                                m_UnitCalc[j] = unit.GetLevelCalc();
                                j += 1;
                            }

                            // Unlike the unit counts, this one is not zeroed when the total is 0.
                            // The user gauge then still runs 45 frames adding 0 each time, and the
                            // BONUS step starts its looping sound.
                            m_UserExpCount = COUNT_FRAME;
                            m_UserExpAdd = (float)res.data.rewards.total_user_exp / (float)COUNT_FRAME;

                            // The drops are written back into the result data, where the FADE step
                            // checks their count to choose between the item-result scene and the
                            // home path.
                            BattleData.GetResultData().Drop = res.data.rewards.drops;
                            m_UserLevelData = res.data.level_ups.user.level;
                            // The text uses the last entry of level_up_params, so after several
                            // level-ups it shows the final limits. For example a cost of 40 before
                            // and a last deck_cost of 45 adds a cost line, while unchanged stamina
                            // adds none. i counts the lines written, so a newline goes only
                            // between lines, and the full-recovery line is always added last.
                            if (m_UserLevelData.level_up)
                            {
                                int i = 0;
                                int l = m_UserLevelData.level_up_params.Length - 1;
                                m_UserLevelUpNextLv.text = string.Format("Lv.{0,3}", m_UserLevelData.level_up_params[l].lv);
                                
                                int count_friend = m_UserLevelData.level_up_params[l].friends - now_friend;
                                int count_stamina = m_UserLevelData.level_up_params[l].stamina - now_stamina;
                                int count_cost = m_UserLevelData.level_up_params[l].deck_cost - now_cost;

                                // Reset before appending; += on a null string treats it as empty,
                                // so the first line starts clean.
                                m_UserLevelUpText.text = null;
                                if (0 < count_cost)
                                {
                                    m_UserLevelUpText.text += string.Format("パーティーコストが {0} から {1} になりました！", now_cost, m_UserLevelData.level_up_params[l].deck_cost);
                                    ++i;
                                }
                                if (0 < count_stamina)
                                {
                                    if (0 < i)
                                    {
                                        m_UserLevelUpText.text += "\n";
                                    }
                                    m_UserLevelUpText.text += string.Format("ＡＰが {0} から {1} になりました！", now_stamina, m_UserLevelData.level_up_params[l].stamina);
                                    ++i;
                                }
                                if (0 < count_friend)
                                {
                                    if (0 < i)
                                    {
                                        m_UserLevelUpText.text += "\n";
                                    }
                                    m_UserLevelUpText.text += string.Format("フレンド枠が {0} から {1} になりました！", now_friend, m_UserLevelData.level_up_params[l].friends);
                                    ++i;
                                }
                                if (0 < i)
                                {
                                    m_UserLevelUpText.text += "\n";
                                }
                                m_UserLevelUpText.text += "ＡＰが全回復しました";
                            }

                            m_RewardSpecial = res.data.rewards.specials;
                            m_RewardSole = res.data.rewards.sole_reward;
                            m_RewardQuest = res.data.rewards.quest_rewards;

                            // Tutorial phases 3, 8 and 17 are marked finished only once the server
                            // has accepted the result. An unfinished tutorial also changes the
                            // FADE step's route.
                            if (!TutorialProgress.IsFinished)
                            {
                                if (TutorialProgress.CurrentPhaseNo.Value == 3
                                || TutorialProgress.CurrentPhaseNo.Value == 8
                                || TutorialProgress.CurrentPhaseNo.Value == 17)
                                    TutorialProgress.FinishCurrentPhase();
                            }

                            // Installed after all fields are set, so the first Update call finds
                            // everything ready.
                            m_state = StateUpdate;
                        }, () =>
                        {
                            m_state = GotoHome;
                        }
                        );
    }

    /// <summary>
    /// Sends the retire request and prepares only unit experience. Gold, user experience, level-up
    /// data and reward lists stay unset, which is why the shorter RetireStateInitialize is
    /// installed instead of StateUpdate.
    /// </summary>
    private void RitireStart()
    {
        Server.Instance.QuestsRetire(
                        BattleData.GetResultData().ID,
                        true,
                        (QuestsRetireResponse res) =>
                        {
                            // The party setup below uses the same slot mapping and per-frame split
                            // as the win path.
                            m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();
                            m_Unit = BattleData.GetResultData().GetPartyUnit();
                            m_UnitCalc = new LevelCalc[m_Unit.Length];
                            m_UnitExpCount = new int[m_Unit.Length];
                            m_UnitExpAdd = new float[m_Unit.Length];
                            m_raidResultInfo = res.data.raid;
                            m_ranking = res.data.ranking;
                            m_mstQuestCode = res.data.mst_quest_code;

                            int j = 0;
                            foreach (var unit in m_Unit)
                            {
                                if (null == unit)
                                {
                                    j += 1;
                                    continue;
                                }
                                if (j == (int)PARTY.LEADER)
                                {
                                    m_Leader.transform.parent.gameObject.SetActive(true);
                                    m_Leader.CreateInstance(unit);
                                    m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER1)
                                {
                                    m_Member1.transform.parent.gameObject.SetActive(true);
                                    m_Member1.CreateInstance(unit);
                                    m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER2)
                                {
                                    m_Member2.transform.parent.gameObject.SetActive(true);
                                    m_Member2.CreateInstance(unit);
                                    m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if(j== (int)PARTY.MEMBER2+1)
                                {
                                    m_Helper.transform.parent.gameObject.SetActive(true);
                                    m_Helper.CreateInstance(unit);
                                }
                                m_UnitCalc[j] = unit.GetLevelCalc();
                                m_UnitExpCount[j] = COUNT_FRAME;
                                m_UnitExpAdd[j] = (float)res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
                                if (m_UnitExpAdd[j] == 0.0f)
                                {
                                    m_UnitExpCount[j] = 0;
                                }
                                j += 1;
                            }

                            m_state = RetireStateInitialize;
                        }, () =>
                        {
                            m_state = GotoHome;
                        }
                        );
    }

    /// <summary>
    /// Sends the lose request with the raid boss's remaining HP (0 without raid info) and prepares
    /// only unit experience. It uses the same state method as the retire path.
    /// </summary>
    private void LoseStart()
    {
        int rq_boss_hp = 0;
        if (BattleData.GetBattleInfo().HasRaidInfo)
        {
            RaidBattleShortInfo rsi = BattleData.GetBattleInfo().RaidBattleInfo;
            Unit boss = BattleData.GetEnemyDataByPlacementCode(rsi.BossPlacementCode);
            rq_boss_hp = boss.NowStatus.HitPoint;
        }
        Server.Instance.QuestsLose(BattleData.GetResultData().ID, rq_boss_hp,
                        (QuestsLoseResponse res) =>
                        {
                            m_CharacterUnitExp.text = res.data.rewards.total_unit_exp.ToString();
                            m_Unit = BattleData.GetResultData().GetPartyUnit();
                            m_UnitCalc = new LevelCalc[m_Unit.Length];
                            m_UnitExpCount = new int[m_Unit.Length];
                            m_UnitExpAdd = new float[m_Unit.Length];
                            m_raidResultInfo = res.data.raid;
                            m_ranking = res.data.ranking;
                            m_mstQuestCode = res.data.mst_quest_code;

                            int j = 0;
                            foreach (var unit in m_Unit)
                            {
                                if (null == unit)
                                {
                                    j += 1;
                                    continue;
                                }
                                if (j == (int)PARTY.LEADER)
                                {
                                    m_Leader.transform.parent.gameObject.SetActive(true);
                                    m_Leader.CreateInstance(unit);
                                    m_LeaderLv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER1)
                                {
                                    m_Member1.transform.parent.gameObject.SetActive(true);
                                    m_Member1.CreateInstance(unit);
                                    m_Member1Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER2)
                                {
                                    m_Member2.transform.parent.gameObject.SetActive(true);
                                    m_Member2.CreateInstance(unit);
                                    m_Member2Lv.text = string.Format("Lv.{0,3}", unit.Parameter.Level);
                                    m_UnitLvBuff[j] = unit.Parameter.Level;
                                }
                                else if (j == (int)PARTY.MEMBER2 + 1)
                                {
                                    m_Helper.transform.parent.gameObject.SetActive(true);
                                    m_Helper.CreateInstance(unit);
                                }
                                m_UnitCalc[j] = unit.GetLevelCalc();
                                m_UnitExpCount[j] = COUNT_FRAME;
                                m_UnitExpAdd[j] = (float)res.data.rewards.total_unit_exp / (float)COUNT_FRAME;
                                if (m_UnitExpAdd[j] == 0.0f)
                                {
                                    m_UnitExpCount[j] = 0;
                                }
                                j += 1;
                            }
                            m_state = RetireStateInitialize;
                        }, () =>
                        {
                            m_state = GotoHome;
                        }
                        );
    }

    /// <summary>
    /// Per-frame steps for the lose and retire paths: wait for the fade, animate unit experience,
    /// show ranking or raid results, then wait for a touch and go home. There is no bonus, user
    /// experience, reward chain, drop or friend step.
    /// </summary>
    private void RetireStateInitialize()
    {
        switch (m_Sequence)
        {
            // Goes straight from INIT to EXP, leaving BONUS unused on this path.
            case SEQUENCE.INIT:
                if (Fade.FadeEnd())
                {
                    m_Sequence = SEQUENCE.EXP;
                }
                break;
            case SEQUENCE.EXP:
                // キャラクター経験値
                bool isExpEnd = true;
                // Each frame, every real, non-helper slot with frames left either adds one step of
                // experience or, at the level cap, pins its gauge empty and its label to the cap.
                for (int i = 0; i < m_UnitCalc.Length; ++i)
                {
                    if (null == m_Unit[i]) continue;
                    if (m_Unit[i].Helper) continue;
                    if (m_UnitExpCount[i] == 0) continue;

                    // A capped unit does not clear isExpEnd and is not counted down, so it never
                    // holds the step open; its bar and label are rewritten on each frame instead.
                    if (m_UnitCalc[i].CurrentLevel >= m_Unit[i].LevelMax)
                    {
                        switch (i)
                        {
                            case (int)PARTY.LEADER:
                                m_LeaderNextExpBar.fillAmount = 0.0f;
                                m_LeaderLv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                            case (int)PARTY.MEMBER1:
                                m_Member1NextExpBar.fillAmount = 0.0f;
                                m_Member1Lv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                            case (int)PARTY.MEMBER2:
                                m_Member2NextExpBar.fillAmount = 0.0f;
                                m_Member2Lv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                        }
                    }
                    else
                    {
                        isExpEnd = false;
                        m_UnitCalc[i].AddExp(m_UnitExpAdd[i]);
                        m_UnitExpCount[i]--;
                        // When the calculator reports no current growth, the experience and count
                        // still advance, but the bar and label are not updated for that frame.
                        if (null == m_UnitCalc[i].currentGrowth)
                        {
                            continue;
                        }

                        if (i == (int)PARTY.LEADER)
                        {
                            // For example, with a buffered level of 10 and the calculator reaching
                            // 11, the level-up marker and sound fire once. The buffer then becomes
                            // 11, so later frames at 11 stay quiet.
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_LeaderLvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_LeaderNextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_LeaderLv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }
                        else if (i == (int)PARTY.MEMBER1)
                        {
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_Member1LvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_Member1NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_Member1Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }
                        else if (i == (int)PARTY.MEMBER2)
                        {
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_Member2LvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_Member2NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_Member2Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }
                    }
                }
                // Ends only when every remaining slot has either used up its frames or reached the
                // level cap.
                if (isExpEnd)
                {
                    NEXT_SCENE();
                }
                break;
            // With no ranking or raid dialog, EndReward moves to REWARD and the NEXT_SCENE below
            // moves on to FADE in the same frame. When a dialog opens, this call moves to REWARD,
            // and the sequence waits there until the dialog chain calls EndReward, which moves to
            // FADE.
            case SEQUENCE.LEVEL_UP:
                //　ランキングクエストかどうか
                //　ランキングクエストならポイント表示
                if (IsRankingQuest())
                {
                    if (m_ranking != null)
                    {
                        // 期間内
                        RankingPoint();
                    }
                    else
                    {
                        // 期間外
                        RankingOutOfTerm();
                    }
                }
                else if (IsRaidQuest())
                {
                    // 救援ポイント表示
                    ShowRaidPoint();
                }
                else
                {
                    EndReward();
                }
                NEXT_SCENE();
                break;
            case SEQUENCE.REWARD:
                break;
            // FADE passes straight to END here; only END waits for input.
            case SEQUENCE.FADE:
                m_Sequence = SEQUENCE.END;
                break;
            case SEQUENCE.END:
                // After the touch, NONE stops this switch from matching again while GotoHome runs
                // on the next frame.
                if (GameTouch.GetTouch(1))
                {
                    SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
                    m_Sequence = SEQUENCE.NONE;
                    m_state = GotoHome;
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame steps for the win path: show the bonuses, animate user and unit experience, show
    /// the user level-up, run the reward dialog chain, then route to item results, a friend request
    /// or home.
    /// </summary>
    private void StateUpdate()
    {
        switch (m_Sequence)
        {
            case SEQUENCE.INIT:
                // The bonus badges appear only after the fade has ended.
                if (Fade.FadeEnd())
                {
                    m_BonusTween = true;
                    if (BattleData.GetResultData().BonusSpeed)
                    {
                        m_SpeedBonus.SetActive(true);
                    }
                    if (BattleData.GetResultData().BonusNoDie)
                    {
                        m_VictimBonus.SetActive(true);
                    }
                    if (BattleData.GetResultData().BonusMassDefeat)
                    {
                        m_EnemyBonus.SetActive(true);
                    }
                    if (BattleData.GetResultData().BonusSkillFinish)
                    {
                        m_FinishBonus.SetActive(true);
                    }
                    // With any bonus, the gate is closed again, so the BONUS step waits for
                    // OnBonusTween; with none, it passes on the next frame.
                    if (0 < m_BonusNumber)
                    {
                        m_GoldBonus.SetActive(true);
                        m_UserExpBonus.SetActive(true);
                        m_CharacterExpBonus.SetActive(true);
                        m_BonusTween = false;
                    }

                    // The user gauge starts from the level calculator returned at this moment and
                    // advances from there.
                    m_Calc = DataManager.Instance.User.GetLevelCalc();
                    NEXT_SCENE();
                }
                break;
            case SEQUENCE.BONUS:
                // →次のシーケンスで経験値演出処理
                if (m_BonusTween)
                {
                    // The experience sound loops through the whole EXP step and is stopped when
                    // that step ends.
                    if (0 < m_UserExpCount)
                    {
                        SoundManager.Instance.PlaySE(SoundManager.SE_13, true);
                    }
                    NEXT_SCENE();
                }
                break;
            case SEQUENCE.EXP:
                bool isUserExpEnd = true;
                // A count of 0 leaves isUserExpEnd true; at the level cap the gauge is emptied and
                // the remaining label shows 0, and the count is not used.
                if (m_UserExpCount == 0)
                {
                    //スキップ
                }
                else if (m_Calc.CurrentLevel >= DataManager.Instance.User.LvMax)
                {
                    m_UserNextExpBar.fillAmount = 0.0f;
                    m_UesrNextExp.text = "0";
                }
                else
                {
                    isUserExpEnd = false;
                    m_Calc.AddExp(m_UserExpAdd);
                    m_UserExpCount--;
                    m_UserNextExpBar.fillAmount = m_Calc.ExpRatio;
                    // The remaining-experience label is recomputed on every frame the same way as
                    // in Start, so it falls toward 0 and starts again after each level-up.
                    int exp = (int)(m_Calc.NextTotalExp - m_Calc.CurrentExp);
                    m_UesrNextExp.text = exp.ToString();
                    m_UesrLv.text = string.Format("Lv.{0,3}", m_Calc.CurrentLevel);
                }

                // キャラクター経験値
                bool isExpEnd = true;
                // Unit gauges follow the same per-frame rules as in RetireStateInitialize, running
                // alongside the user gauge.
                for (int i = 0; i < m_UnitCalc.Length; ++i)
                {
                    if (null == m_Unit[i]) continue;
                    if (m_Unit[i].Helper) continue;
                    if (m_UnitExpCount[i] == 0) continue;

                    if (m_UnitCalc[i].CurrentLevel >= m_Unit[i].LevelMax)
                    {
                        switch (i)
                        {
                            case (int)PARTY.LEADER:
                                m_LeaderNextExpBar.fillAmount = 0.0f;
                                m_LeaderLv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                            case (int)PARTY.MEMBER1:
                                m_Member1NextExpBar.fillAmount = 0.0f;
                                m_Member1Lv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                            case (int)PARTY.MEMBER2:
                                m_Member2NextExpBar.fillAmount = 0.0f;
                                m_Member2Lv.text = string.Format("Lv.{0,3}", m_Unit[i].LevelMax);
                                break;
                        }
                    }
                    else
                    {
                        isExpEnd = false;
                        m_UnitCalc[i].AddExp(m_UnitExpAdd[i]);
                        m_UnitExpCount[i]--;
                        if (null == m_UnitCalc[i].currentGrowth)
                        {
                            continue;
                        }

                        if (i == (int)PARTY.LEADER)
                        {
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_LeaderLvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_LeaderNextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_LeaderLv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }
                        else if (i == (int)PARTY.MEMBER1)
                        {
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_Member1LvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_Member1NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_Member1Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }
                        else if (i == (int)PARTY.MEMBER2)
                        {
                            if (m_UnitCalc[i].CurrentLevel > m_UnitLvBuff[i])
                            {
                                m_Member2LvUp.SetActive(true);
                                SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                            }
                            m_Member2NextExpBar.fillAmount = m_UnitCalc[i].ExpRatio;
                            m_Member2Lv.text = string.Format("Lv.{0,3}", m_UnitCalc[i].CurrentLevel);
                            m_UnitLvBuff[i] = m_UnitCalc[i].CurrentLevel;
                        }

                    }
                }
                // Leaves EXP only when both the user gauge and every unit gauge have finished.
                if (isUserExpEnd && isExpEnd)
                {
                    // The level-up panel stays up until OnUserLevelUpFix sets m_UserLevelUpEnd;
                    // without a level-up the next step goes through at once.
                    if (m_UserLevelData.level_up)
                    {
                        m_UserLevelUpObj.SetActive(true);
                        SoundManager.Instance.PlaySE(SoundManager.SE_14, false);
                        m_UserLevelUpEnd = false;
                    }
                    else
                    {
                        m_UserLevelUpEnd = true;
                    }
                    // Stopped in both cases, so the looping sound never runs past the experience
                    // animation.
                    SoundManager.Instance.StopSE(SoundManager.SE_13);
                    NEXT_SCENE();
                }
                break;
            case SEQUENCE.LEVEL_UP:
                if(m_UserLevelUpEnd)
                {
                    // ユーザーレベルアップ情報
                    m_UserLevelUpObj.SetActive(false);

                    // Starts the reward dialog chain: type-1 special, type-2 special, sole reward,
                    // quest rewards, then ranking or raid results. Each link either opens a dialog
                    // or calls the next link directly, and the chain ends in EndReward, which
                    // moves the sequence from REWARD to FADE.
                    FristSpcialReward();

                    NEXT_SCENE();
                }
                break;
            // Waits here while the reward dialogs are open; only EndReward moves on.
            case SEQUENCE.REWARD:
                break;
            case SEQUENCE.FADE:
                // Nothing happens until a touch. Drops send the player to the item-result scene;
                // with no drops, an unfinished tutorial fades out and ends, and otherwise the
                // helper's friend flag decides whether a friend request dialog comes first.
                if (GameTouch.GetTouch(1))
                {
                    SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
                    if (0 == BattleData.GetResultData().Drop.Length)
                    {
                        if (!TutorialProgress.IsFinished)
                        {
                            Fade.StartAlphaFade(Color.black, 0, Fade.FADE_TIME);
                            m_Sequence = SEQUENCE.END;
                        }
                        else
                        {
                            // Both buttons of the friend dialog call OnFriendRequest, which moves
                            // from FRIEND to END; the friend check is reached only with no drops
                            // and a finished tutorial.
                            if (!BattleData.GetHelperUnitData().Friend)
                            {
                                FriendDialog.Open(this.gameObject, BattleData.GetHelperUnitData(), BattleData.GetBattleInfo().HelperUserID, BattleData.GetBattleInfo().HelperUserName, BattleData.GetBattleInfo().HelperUserLV, () =>
                                {
                                    OnFriendRequest();
                                }, () =>
                                {
                                    OnFriendRequest();
                                });
                                NEXT_SCENE();

                            }
                            else
                            {
                                m_Sequence = SEQUENCE.END;
                            }
                        }
                    }
                    else
                    {
                        CommonUIMain.GotoNextScene("ItemResult");
                        // NONE keeps this switch idle while the item-result scene loads.
                        m_Sequence = SEQUENCE.NONE;
                    }
                }
                break;
            // Waits for the friend dialog to call OnFriendRequest.
            case SEQUENCE.FRIEND:
                break;
            // END hands over to GotoHome, which runs on the next frame and clears m_state.
            case SEQUENCE.END:
                m_state = GotoHome;
                break;
        }
    }

    /// <summary>
    /// Called by either button of the friend dialog; moves FRIEND to END.
    /// </summary>
    private void OnFriendRequest()
    {
        NEXT_SCENE();
    }

    /// <summary>
    /// Public hook that opens the BONUS gate after INIT closed it. Nothing in this class calls it.
    /// </summary>
    public void OnBonusTween()
    {
        m_BonusTween = true;
    }

    /// <summary>
    /// Public hook that ends the wait on the user level-up panel in the LEVEL_UP step.
    /// </summary>
    public void OnUserLevelUpFix()
    {
        m_UserLevelUpEnd = true;
    }

    /// <summary>
    /// Shows only the first special reward of type 1, as a crystal dialog whose OK continues the
    /// chain. With none, the chain continues at once.
    /// </summary>
    private void FristSpcialReward()
    {
        foreach (var special in m_RewardSpecial)
        {
            if (special.special_reward_type == 1)
            {
				OkDialog dialog = OkDialog.Open(this.gameObject, special.description, string.Format("\n\n\nクリスタルを{0}個入手しました", special.crystal), () => CompleteSpcialReward());
                // The window sprite is set to depth 0 and the cover to -1, so the cover sorts
                // below the window. The same adjustment is repeated for each OkDialog opened here.
                Transform mesgBox = dialog.transform.FindChild("Container/Window");
                mesgBox.GetComponent<UISprite>().depth = 0;
                dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
                // A non-interactive crystal icon is placed 80 units above the window centre, in
                // the space the leading newlines leave in the message.
                ItemIcon icon = ItemIcon.CreateItemIcon(mesgBox.gameObject);
                icon.IconTexture = OtherItem.Crystal.IconTexture;
                icon.transform.localPosition = new Vector3(0.0f, 80.0f, 0.0f);
                icon.DisableTouch = true;
                return;
            }
        }
        CompleteSpcialReward();
    }

    /// <summary>
    /// Shows only the first special reward of type 2 in the complete-bonus dialog. Closing it
    /// continues to the sole reward and hides the dialog again. With none, the chain continues at
    /// once.
    /// </summary>
    private void CompleteSpcialReward()
    {
        foreach (var special in m_RewardSpecial)
        {
            if (special.special_reward_type == 2)
            {
                m_CompleteBonusDialog.gameObject.SetActive(true);
                m_CompleteBonusDialog.Open(this.gameObject, special.description, string.Format("\n\n\nクリスタルを{0}個入手しました", special.crystal), () =>
                {
                    SoleRewardReward();
                    m_CompleteBonusDialog.gameObject.SetActive(false);
                });
                return;
            }
        }
        SoleRewardReward();
    }

    /// <summary>
    /// 特別報酬
    /// </summary>
    private void SoleRewardReward()
    {
        // A sole reward is shown with its icon 80 units above the window centre, and OK continues
        // to the quest rewards. Without one the chain continues at once.
        if (m_RewardSole.exists)
        {
            OkDialog dialog = OkDialog.Open(this.gameObject, "特別報酬", "\n\n\n\n\n\n特別報酬は特定のクエストごとに\n一度しか手に入りません。", () => QeustReward());
            Transform mesgBox = dialog.transform.FindChild("Container/Window");
            mesgBox.GetComponent<UISprite>().depth = 0;
            dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
            var tex = SetIconTexture(mesgBox.gameObject, m_RewardSole.reward_type, m_RewardSole.code, m_RewardSole.num, m_RewardSole.is_send_box);
            tex.transform.localPosition = new Vector3(0.0f, 80.0f, 0.0f);
        }
        else
        {
            QeustReward();
        }
    }

    /// <summary>
    /// クエスト報酬
    /// </summary>
    private void QeustReward()
    {
		// With quest rewards, the icons go into the dialog, and its OK runs the same ranking, raid
		// or end branch that is used directly when there are none.
		if (0 < m_RewardQuest.Length)
        {
			OkDialog dialog = OkDialog.Open (this.gameObject, "クエストクリア報酬", string.Empty, () => {
				if (IsRankingQuest ()) {
					if (m_ranking != null) {
						// 期間内
						RankingPoint ();
					} else {
						// 期間外
						RankingOutOfTerm ();
					}
				} else if(IsRaidQuest()) {
					// 救援ポイント表示
					ShowRaidPoint ();
				} else {
					EndReward ();
				}
			});
            Transform mesgBox = dialog.transform.FindChild("Container/Window");
            mesgBox.GetComponent<UISprite>().depth = 0;
            dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
            // Icon slots in reward order: the first is centred on the top row, the second and
            // third flank it, and the fourth and fifth form a lower row. Rewards are matched to
            // slots one by one by index.
            Vector2[] positions = {
                new Vector2( 0.0f, 100.0f),
                new Vector2(-130.0f, 100.0f),
                new Vector2(130.0f, 100.0f),
                new Vector2(-65.0f, -25.0f),
                new Vector2(65.0f, -25.0f)
            };
            int i = 0;
            foreach (var reward in m_RewardQuest)
            {
                var tex = SetIconTexture(mesgBox.gameObject, reward.reward_type, reward.code, reward.num, reward.is_send_box);
                tex.transform.localPosition = positions [i];
                i++;
            }
        }
        else
        {
            if (IsRankingQuest())
            {
                if (m_ranking != null)
                {
                    // 期間内
                    RankingPoint();
                }
                else
                {
                    // 期間外
                    RankingOutOfTerm();
                }
            }
            else if(IsRaidQuest())
            {
                // 救援ポイント表示
                ShowRaidPoint();
            }
            else
            {
                EndReward();
            }
        }
    }

    /// <summary>
    /// クエスト報酬終了
    /// </summary>
    private void EndReward()
    {
        NEXT_SCENE();
    }

    /// <summary>
    /// Opens the raid result dialog with three callbacks: request rescue from everyone, request
    /// rescue from friends, and close. Every route hides the dialog and ends in CheckRankingReward.
    /// After a successful rescue request a confirmation dialog comes first; a failed request skips
    /// it.
    /// </summary>
    private void ShowRaidPoint()
    {
        m_raidResultDialog.Open(gameObject, BattleData.GetBattleInfo().RaidBattleInfo, m_raidResultInfo, m_ranking, m_BonusNumber, () =>
            {
                Server.Instance.RaidRequestRescue(m_raidResultInfo.RaidBattleId, Constant.MAILBOX_RESCUE_REQUEST_TYPE.WORLD, (Belrador.System.API.Common.EmptyResponse res) =>
                    {
                        m_raidResultDialog.Hide(() =>
                            {
                                OkDialog.Open(gameObject, "救援要請", "全騎士団長に救援要請を出しました", () =>
                                    {
                                        CheckRankingReward();
                                    });
                            });
                    }, () =>
                    {
                        m_raidResultDialog.Hide(() =>
                            {
                                CheckRankingReward();
                            });
                    });
            }, () =>
            {
                Server.Instance.RaidRequestRescue(m_raidResultInfo.RaidBattleId, Constant.MAILBOX_RESCUE_REQUEST_TYPE.FRIEND, (Belrador.System.API.Common.EmptyResponse res) =>
                    {
                        m_raidResultDialog.Hide(() =>
                            {
                                OkDialog.Open(gameObject, "救援要請", "フレンドに救援要請を出しました", () =>
                                    {
                                        CheckRankingReward();
                                    });
                            });
                    }, () =>
                    {
                        m_raidResultDialog.Hide(() =>
                            {
                                CheckRankingReward();
                            });
                    });
            }, () =>
            {
                // Closing after the finishing blow shows the participation and final-blow rewards
                // before the ranking check; otherwise the ranking check follows directly.
                if (m_raidResultInfo.FinalAttacked)
                {
                    // 最後にトドメを刺した
                    m_raidResultDialog.Hide(() =>
                        {
                            RaidRewardDialog.OpenDialog(m_raidResultInfo.JoinRewards, m_raidResultInfo.FinalRewards, () =>
                                {
                                    // 撃破報酬
                                    CheckRankingReward();
                                });
                        });
                }
                else
                {
                    m_raidResultDialog.Hide(() =>
                        {
                            CheckRankingReward();
                        });
                }
            });
    }

    /// <summary>
    /// Ranking reward notices come first when the response listed any; otherwise the chain ends in
    /// EndReward.
    /// </summary>
    private void CheckRankingReward()
    {
        if (m_ranking.rewards.Length > 0)
        {
            RankingPointReward();
        }
        else
        {
            EndReward();
        }
    }

    /// <summary>
    /// Shows ranking points for a ranking quest inside its event period: the quest name with the
    /// mode name removed, the mode as a class line, the time left until the event ends, the total
    /// and gained points, and the bonus percentage.
    /// </summary>
    private void RankingPoint()
    {
        m_rankingPointDialog.gameObject.SetActive(true);
        // For example, a quest named "TowerHard" with mode "Hard" gives "Tower" on the first line
        // and the mode's class line below it.
        m_rankingPointDialog.Open(gameObject, 
            string.Format("{0}\n〜{1}クラス〜",BattleData.GetResultData().QuestName.Replace(GetModeName(), string.Empty),GetModeName()),
            DateUtil.GetRelativeDateString(GetEventEndTime().ToDateTime(), string.Empty, string.Empty), m_ranking.total_point, m_ranking.point, m_BonusNumber, () =>
            {
                if (m_ranking.rewards.Length > 0)
                {
                    RankingPointReward();
                }
                else
                {
                    EndReward();
                }
                // Runs after the next link has been started, so a dialog opened there is not what
                // gets hidden.
                m_rankingPointDialog.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// ランキングクエストの各ポイント到達ボーナス
    /// </summary>
    private void RankingPointReward()
    {
        // イベントのコード
        string MstEventCode = MstQuestEventTerm.GetMstEventCode(m_mstQuestCode);

        // イベント
        MstEvent mstEvent = MstEvent.FindByCode(MstEventCode);

        // Collects each reward's achieve_point, then lists each distinct value once with the
        // event's point unit. For example, rewards at 1000, 1000 and 5000 give two lines, one for
        // 1000 and one for 5000.
        List<int> messageList = new List<int>();

        // メッセージ
        string message = string.Empty;

        // リストへ加工
        foreach (Belrador.System.API.Common.Ranking.Reward r in m_ranking.rewards)
        {
            messageList.Add(r.achieve_point);
        }

        // 重複削除してメッセージ化
        foreach (int e in messageList.Distinct())
        {
            message += string.Format("{0} {1}\n", e.ToString(), mstEvent.PointUnit);
        }

        // The title and message both use the event's point unit, and OK ends the chain through
        // EndReward.
        OkDialog dialog = OkDialog.Open(this.gameObject, string.Format("{0}到達ボーナス",mstEvent.PointUnit), string.Format("{0}\n到達のボーナスが\nメッセージボックスに送られました。",message), () => EndReward());

        Transform mesgBox = dialog.transform.FindChild("Container/Window");
        mesgBox.GetComponent<UISprite>().depth = 0;
        dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
    }

    /// <summary>
    /// Used when a ranking quest's response had no ranking data. It shows a notice that the event
    /// period is over and then ends the chain.
    /// </summary>
    private void RankingOutOfTerm()
    {
        OkDialog dialog = OkDialog.Open(this.gameObject, "ランキングクエスト開催期間終了", "ランキングクエストの開催期間が\n終了しています。\n開催期間外に入手したPPは\n集計されません。", () => EndReward());
        Transform mesgBox = dialog.transform.FindChild("Container/Window");
        mesgBox.GetComponent<UISprite>().depth = 0;
        dialog.transform.FindChild("Container/Cover").GetComponent<UISprite>().depth = -1;
    }

    /// <summary>
    /// Builds a non-interactive reward icon under obj and returns its GameObject. Types 4 and 7
    /// create full weapon or unit icons, with the optional box label 55 units below, and return
    /// early. Every other type falls through to a plain item icon with the chosen texture, which
    /// stays null for type 5 or an unmatched element code.
    /// </summary>
    private GameObject SetIconTexture(GameObject obj, int drop_type, string code, int num, bool box)
    {
        Texture tex = null;
        if (drop_type == 1)
        {
            tex = OtherItem.Gold.IconTexture;
        }
        else if (drop_type == 2)
        {
            MstItem mstItem = MstItem.FindByCode(code);
            tex = mstItem.IconTexture;
        }
        else if (drop_type == 3)
        {
            // Type 3 selects the icon by the element name in code; any other string leaves the
            // texture null.
            switch (code)
            {
                case "fire": tex = OtherItem.ElementFire.IconTexture; break;
                case "water": tex = OtherItem.ElementWater.IconTexture; break;
                case "thunder": tex = OtherItem.ElementThunder.IconTexture; break;
                case "light": tex = OtherItem.ElementLight.IconTexture; break;
                case "dark": tex = OtherItem.ElementDark.IconTexture; break;
                default: break;
            }
        }
        else if (drop_type == 4)
        {
            MstItem mstItem = MstItem.FindByCode(code);
            Weapon weapon = new Weapon(mstItem.Code, mstItem.ElementType);
            // A temporary weapon is built from the master item's code and element, so the icon
            // shows it in the level display mode.
            GameObject tmp_item = ItemIcon.CreateInstance(weapon, this.gameObject, IconBase.DISP_TYPE.LV);
            tmp_item.transform.parent = obj.transform;
            tmp_item.transform.localScale = Vector3.one;
            tmp_item.GetComponent<ItemIcon>().DisableTouch = true;
            if (box)
            {
                GameObject boxLabel = (GameObject)GameObject.Instantiate(m_BoxLabel);
                boxLabel.SetActive(true);
                boxLabel.transform.parent = tmp_item.transform;
                boxLabel.transform.localPosition = new Vector3(0, -55f, 0);
                boxLabel.transform.localScale = Vector3.one;

            }
            return tmp_item;
        }
        else if (drop_type == 5)
        {
            // Type 5 only logs an error, then gets the plain icon below with no texture.
            Debug.LogError("ドロップ宝箱（オーパーツ）");
        }
        else if (drop_type == 6)
        {
            MstItem mstItem = MstItem.FindByCode(code);
            tex = mstItem.IconTexture;
        }
        else if (drop_type == 7)
        {
            MstUnit mstUnit = MstUnit.FindByCode(code);
            // A temporary unit is built from the master unit's code, element and rarity purely to
            // draw its icon.
            Unit unit = new Unit(0, mstUnit.Code, mstUnit.ElementType, mstUnit.Rarity, 1);
            GameObject tmp_unit = UnitIcon.CreateInstance(unit, null, this.gameObject, IconBase.DISP_TYPE.LV);
            tmp_unit.transform.parent = obj.transform;
            tmp_unit.transform.localScale = Vector3.one;
            tmp_unit.GetComponent<UnitIcon>().DisableTouch = true;
            if (box)
            {
                GameObject boxLabel = (GameObject)GameObject.Instantiate(m_BoxLabel);
                boxLabel.SetActive(true);
                boxLabel.transform.parent = tmp_unit.transform;
                boxLabel.transform.localPosition = new Vector3(0, -55f, 0);
                boxLabel.transform.localScale = Vector3.one;
            }
            return tmp_unit;
        }
        // Only the plain-icon types reach here; the box flag has no effect for them.
        ItemIcon icon = ItemIcon.CreateItemIcon(obj);
        icon.IconTexture = tex;
        icon.DisableTouch = true;
        // A count is shown only for types 1 and 3; item types show no number.
        if (drop_type == 1
            || drop_type == 3)
        {
            icon.SetNumber(num);
        }
        return icon.gameObject;
    }

    /// <summary>
    /// Public hook that plays SE_22 once, not looped; nothing in this class calls it.
    /// </summary>
    public void BonusSE()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_22, false);
    }

    /// <summary>
    /// ランキングクエストかどうか判定する
    /// </summary>
    /// <returns><c>true</c>, ランキングクエストの場合, <c>false</c> otherwise.</returns>
    private bool IsRankingQuest()
    {
        // Looks up the master quest by the response's quest code, so it must only run after a
        // server response has set m_mstQuestCode.
        return (int)Constant.QUEST_TYPE.RANKING == MstQuest.FindByCode(m_mstQuestCode).QuestType;
    }

    private bool IsRaidQuest()
    {
        // Same lookup as IsRankingQuest, compared with the raid quest type instead.
        return (int)Constant.QUEST_TYPE.RAID == MstQuest.FindByCode(m_mstQuestCode).QuestType;
    }

    /// <summary>
    /// モード名
    /// </summary>
    /// <returns>The mode name.</returns>
    private string GetModeName()
    {
        // Used by RankingPoint both to strip the mode from the quest name and to fill the class
        // line.
        return MstQuest.FindByCode(m_mstQuestCode).ModeName;
    }

    /// <summary>
    /// イベント終了日時
    /// </summary>
    /// <returns>The end time.</returns>
    private string GetEventEndTime()
    {
        // Returns the event end as a string, which RankingPoint converts to a date before
        // formatting the time left.
        return MstQuestEventTerm.FindByCode(m_mstQuestCode).PeriodEndAt;
    }
}
