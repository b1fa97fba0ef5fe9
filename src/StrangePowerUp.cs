/*
 * Plays the result animation after a unit enhancement, then animates the experience bar up to the
 * new total. SetData fills the labels from the unit and the server response, picks the opening
 * motion and gives Update its first state. Each frame, Update calls whatever method m_state holds.
 * The states hand control Success → Rebirth → SkillLevelUp → AddExpUpdate → OnNext; Rebirth and
 * SkillLevelUp run only when the response carries limit breaks or skill level-ups. The effect
 * callback fires when the bar finishes, and the end callback fires on the next touch.
 */
using System;
using UnityEngine;

/// <summary>
/// 強化ガチャエフェクト.
/// </summary>
public class StrangePowerUp : MonoBehaviour {
    /// <summary>
    /// Motion numbers passed as ints to m_Motion.MotionPlay. Each _CONTINUE value is the plain
    /// value plus 10. It is chosen when a rebirth or skill level-up motion is played afterwards.
    /// </summary>
    private enum MOTION {
        SUCCESS                     = 1,    // 成功
        GREATE_SUCCESS              = 2,    // 大成功
        SUPER_SUCCESS               = 3,    // 超成功
        REBIRITHUP                  = 4,
        SKILLLVUP                   = 5,
        SKIP                        = 6,
        SUCCESS_CONTINUE            = 11,   // 成功
        GREATE_SUCCESS_CONTINUE     = 12,   // 大成功
        SUPER_SUCCESS_CONTINUE      = 13,   // 超成功
        REBIRITHUP_CONTINUE         = 14,
    }

    /// <summary>ExpBar上昇単位.</summary>
    private const int COUNT_ADD_EXP = 90;

    [SerializeField] private UILabel m_BaseUnitLv;              // ベースユニットレベル
    [SerializeField] private UILabel m_BaseUnitHp;              // HP
    [SerializeField] private UILabel m_BaseUnitAttack;          // 攻撃力
    [SerializeField] private UILabel m_BaseUnitNextLv;          // 次のレベルまで
    [SerializeField] private UILabel m_BaseUnitSkillLv;         // スキルレベル
    [SerializeField] private UILabel m_BaseUnitRebirthLv;       // 転生レベル.
    [SerializeField] private UISprite m_ExpBar;                 // ExpBar

    [SerializeField] private GameObject m_CharaFlame;           // キャラクター
    [SerializeField] private GameObject m_Success;              // 成功
    [SerializeField] private GameObject m_SuperSuccess;         // 大成功
    [SerializeField] private GameObject m_GreatSuccess;         // 超成功
    [SerializeField] private GameObject m_Rebirithup;           // 転生
    [SerializeField] private GameObject m_MSlevelup;            // マスキャラクレベルアップ

    [SerializeField] private GameObject m_LevelUp;              // レベルアップエフェクト
    [SerializeField] private UITexture  m_UnitTex;              // 対象ユニット

    [SerializeField] private Motion     m_Motion;               // モーション.

    // ユニット関連.
    private LevelCalc m_UnitCalc;                               // ユニットのレベル計算機
    /// <summary>
    /// Experience added per frame in AddExpUpdate, for example 900 gained / 90 = 10 per frame. It
    /// is replaced by a lump sum on a touch skip and by the exact remainder on the final step.
    /// </summary>
    private float m_UnitAddExp;                                 // ユニットに加算される経験値
    /// <summary>
    /// Steps still to run. It starts at COUNT_ADD_EXP, and the animation ends once it drops below
    /// zero.
    /// </summary>
    private int m_ExpCount;                                     // 経験値減算カウンター
    /// <summary>
    /// Level seen on the previous AddExpUpdate frame. A higher current level means a level-up
    /// happened during this frame.
    /// </summary>
    private int m_BuckUpLevel;                                  // レベルアップ用バックアップレベル.
    /// <summary>
    /// Experience the unit must end with: starting experience plus the gain. The last step uses it
    /// to absorb float rounding.
    /// </summary>
    private int m_TotalExp;                                     // 現在の総合経験値.
    /// <summary>
    /// Starting bar fill. Success reapplies it every frame, so the bar stays at the old ratio while
    /// the motion plays.
    /// </summary>
    private float m_FillAmount;                                 // 対象のFillAmount

    // ガチャ強化で使う―.
    private Unit m_BaseUnit;                                    // ベースユニット
    private Belrador.System.API.UnitEnhanceResponse m_Response;   // 返ってきたレスポンス
    private Action m_state;                                     // 動作ステート
  
    private Action m_EffectEndFunc;                             // エフェクト終了後コールバック.
    private Action m_EndFunc;                                   // 全体の終了時コールバック
   void Update()
    {
        if (m_state != null) {
            m_state();
        }
    }
    //============================================================================
    //============================================================================

    /// <summary>
    /// データセット.
    /// </summary>
    public void SetData(Unit baseunit, Belrador.System.API.UnitEnhanceResponse res, Action effectCallback, Action callback)
    {
        // The icon is reparented under m_CharaFlame and then given a fixed local offset and unit
        // scale, so it sits in the character frame.
        var icon = UnitIcon.CreateInstance(baseunit,null, gameObject, IconBase.DISP_TYPE.LV);
        var unitIcon = icon.GetComponent<UnitIcon>();
        unitIcon.DisableTouch = true;
        unitIcon.LevelDisp = false;
        icon.transform.parent = m_CharaFlame.transform;
        icon.transform.localPosition = new Vector3(-144f, 15f,0);
        icon.transform.localScale = Vector3.one;

        m_UnitTex.mainTexture = baseunit.MstUnit.Image;// キャラ画像.
        m_BaseUnitLv.text   = string.Format("{0}/{1}", baseunit.Parameter.Level, baseunit.LevelMax);// レベル
        m_BaseUnitHp.text   = baseunit.Parameter.MaxHitPoint.ToString();                            // HP
        m_BaseUnitAttack.text = baseunit.Parameter.Attack.ToString();                               // 攻撃力.
        m_BaseUnitRebirthLv.text = baseunit.ExtLevelCount.ToString();                               // 転生回数.
        // スキルレベル.
        string skillID = baseunit.EntrySkill.GetEntrySkill(5);
        Skill skill = BattleData.GetSkillData(skillID);
        m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
      
        // 経験値設定.
        m_UnitCalc = baseunit.GetLevelCalc();
        m_BaseUnit = baseunit;
        m_Response = res;
        m_ExpCount = COUNT_ADD_EXP;

        // An already maxed unit gets zero gain per frame, so AddExpUpdate takes its max-level
        // branch on its first frame and ends at once.
        if( m_UnitCalc.CurrentLevel >= m_Response.Data.Unit.RealMaxLv )
        {
            // MAXだったら何もしない.
            m_BaseUnitNextLv.text = "0";
            m_ExpBar.fillAmount = 0;
            m_UnitAddExp = 0;
            m_TotalExp = 0;
            m_FillAmount = 0;
        }
        else
        {
            int nextlevel = (int)m_UnitCalc.NextTotalExp - (int)m_UnitCalc.CurrentExp;
            m_BaseUnitNextLv.text = nextlevel.ToString();
            m_ExpBar.fillAmount = m_UnitCalc.ExpRatio;
            // Float division keeps fractions, for example 100 / 90 ≈ 1.11 per frame.
            m_UnitAddExp = m_Response.Data.TotalExp / (float)COUNT_ADD_EXP;
            m_TotalExp = (int)m_UnitCalc.CurrentExp + res.Data.TotalExp;
            m_FillAmount = m_UnitCalc.ExpRatio;
        }


        // Success values 0, 1 and 2 pick the normal, great and super motions; any other value
        // plays no opening motion.
        if( res.Data.Success == 0 )
        {
            if (m_Response.Data.LimitBreaks != null || m_Response.Data.Skilllevelups != null)
            {
                m_Motion.MotionPlay((int)MOTION.SUCCESS_CONTINUE);
            }
            else
            {
                m_Motion.MotionPlay((int)MOTION.SUCCESS);
            }
        }
        else if (res.Data.Success == 1)
        {
            if (m_Response.Data.LimitBreaks != null || m_Response.Data.Skilllevelups != null)
            {
                m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS_CONTINUE);
            }
            else
            {
                m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS);
            }
        }
        else if( res.Data.Success == 2 )
        {
            if (m_Response.Data.LimitBreaks != null || m_Response.Data.Skilllevelups != null) {
                m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS_CONTINUE);
            }
            else {
                m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS);
            }
        }

        // 転生アップだったら表示事前に、表示あげとく.
        if(m_Response.Data.LimitBreaks != null) {
            // Rebirth count and skill level are shown at their new values before the animation,
            // since no later state touches these labels.
            m_BaseUnitRebirthLv.text = m_Response.Data.Unit.ExtLvCount.ToString();
            m_BaseUnitRebirthLv.color = Color.red;
        }

        // スキルレベルアップだったら表示事前に、表示あげとく.
        if( m_Response.Data.Skilllevelups != null )
        {
            skill = BattleData.GetSkillData(m_Response.Data.Unit.JobSkillCode);
            m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
            m_BaseUnitSkillLv.color = Color.red;
        }

        m_BuckUpLevel = m_BaseUnit.Level;
        m_EndFunc = callback;
        m_EffectEndFunc = effectCallback;
        // m_state is assigned last, so Update starts the state machine with every field already
        // set.
        m_state = Success;

        SoundManager.Instance.PlaySE(SoundManager.SE_11, true);     // 成功サウンド.
        SoundManager.Instance.VolumeBGM(0.0f);                      // BGM をとめる
    }

    /// <summary>
    /// 成功.
    /// </summary>
    private void Success()
    {
        // Moves on once m_Motion.IsPlaying() returns true. With limit breaks it goes to Rebirth,
        // using the continue motion if a skill level-up follows. Otherwise it goes to SkillLevelUp
        // if present, or straight to the bar animation.
        if (m_Motion.IsPlaying())
        {
            // 転生チェック
            if (m_Response.Data.LimitBreaks != null) {
                // スキルレベルチェックも入ってたらコンティニュー.
                if (m_Response.Data.Skilllevelups != null) {
                    m_Motion.MotionPlay((int)MOTION.REBIRITHUP_CONTINUE);
                }
                else {
                    m_Motion.MotionPlay((int)MOTION.REBIRITHUP);
                }
                m_state = Rebirth;
            }
            // スキルレベルUP演出
            else if (m_Response.Data.Skilllevelups != null){
                m_Motion.MotionPlay((int)MOTION.SKILLLVUP);
                m_state = SkillLevelUp;
            }
            else {
                SoundManager.Instance.PlaySE(SoundManager.SE_13, true);     // Expゲージ上昇.
                m_state = AddExpUpdate;
            }
        }
        else if (GameTouch.GetTouch(1))
        {
            // A touch skips every remaining motion and goes directly to the experience animation.
            m_Motion.MotionPlay((int)MOTION.SKIP);
            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);     // Expゲージ上昇.
            m_state = AddExpUpdate;
        }
        m_ExpBar.fillAmount = m_FillAmount;
    }

    /// <summary>
    /// 転生チェック
    /// </summary>
    private void Rebirth()
    {
        // Same pattern as Success: the skill level-up motion follows if present, otherwise the bar
        // animation starts. A touch skips ahead.
        if (m_Motion.IsPlaying()) {
            // スキルレベルUP演出
            if (m_Response.Data.Skilllevelups != null) {
                m_Motion.MotionPlay((int)MOTION.SKILLLVUP);
                m_state = SkillLevelUp;
            }
            else {
                SoundManager.Instance.PlaySE(SoundManager.SE_13, true);     // Expゲージ上昇.
                m_state = AddExpUpdate;
            }
        }
        else if (GameTouch.GetTouch(1)) {
            m_Motion.MotionPlay((int)MOTION.SKIP);
            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);     // Expゲージ上昇.
            m_state = AddExpUpdate;
        }
    }

    private void SkillLevelUp()
    {
        // No touch skip is checked in this state.
        if (m_Motion.IsPlaying())
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_13, true);     // Expゲージ上昇.
            m_state = AddExpUpdate;
        }
    }


    /// <summary>
    /// 経験値追加演出
    /// </summary>
    private void AddExpUpdate()
    {
        // A touch folds all remaining steps into one, for example 10 × 60 = 600 added this frame.
        // With m_ExpCount at 0, the decrement below takes it to -1 and the animation ends this
        // frame.
        if (GameTouch.GetTouch(1)) {
            m_UnitAddExp = m_UnitAddExp * m_ExpCount;  // 残り分すべて足す
            m_ExpCount = 0;
        }
        // m_UnitCalc accumulates the gain itself, so CurrentLevel, CurrentExp and ExpRatio below
        // reflect the new total.
        m_UnitCalc.AddExp(m_UnitAddExp);

        // レベルMaxだったら値を書き換える.
        if(m_UnitCalc.CurrentLevel >= m_Response.Data.Unit.RealMaxLv) {
            // At the response's real max level, the labels are pinned to max and HP and attack are
            // taken from that level's entry. The gauge sound stops, the effect callback fires and
            // the rest of the method is skipped.
            int realmaxlv = m_Response.Data.Unit.RealMaxLv;
            m_BaseUnitNextLv.text = "0";
            m_ExpBar.fillAmount = 0;
            m_BaseUnitLv.text = string.Format("{0}/{1}", realmaxlv, m_Response.Data.Unit.RealMaxLv);
            // 送られてくる最大レベルの値をとる.
            if (m_Response.Data.LevelUps.LevelUpParams != null) {
                foreach (var i in m_Response.Data.LevelUps.LevelUpParams) {
                    if (i.Lv == realmaxlv) {
                        m_BaseUnitHp.text = i.Hp.ToString();
                        m_BaseUnitAttack.text = i.Attack.ToString();
                        break;
                    }
                }
            }

            SoundManager.Instance.StopSE(SoundManager.SE_13); 
            m_state = OnNext;
            m_EffectEndFunc.Invoke();
            return;
        }

        m_ExpBar.fillAmount = m_UnitCalc.ExpRatio;

        int nextexp = (int)m_UnitCalc.NextTotalExp - (int)m_UnitCalc.CurrentExp;
        m_BaseUnitNextLv.text = nextexp.ToString();
        m_BaseUnitLv.text = string.Format("{0}/{1}", m_UnitCalc.CurrentLevel, m_Response.Data.Unit.RealMaxLv);
        
        // レベルアップチェック
        if (m_UnitCalc.CurrentLevel > m_BuckUpLevel) {
            // One effect copy spawns per frame in which the level rose, even if several levels
            // were gained. It is destroyed when the TweenAlpha on it or a parent finishes.
            GameObject LvupObj = Instantiate(m_LevelUp) as GameObject;
            LvupObj.SetActive(true);
            LvupObj.transform.parent = transform;
            LvupObj.transform.localPosition = new Vector3(0.0f, -62.0f, 0.0f);
            LvupObj.GetComponentInParent<TweenAlpha>().SetOnFinished(() => { Destroy(LvupObj); });            // エフェクト削除

            // Stats come from the entry for the level reached this frame, so skipped intermediate
            // levels are never displayed.
            foreach (var i in m_Response.Data.LevelUps.LevelUpParams) {
                if( i.Lv == m_UnitCalc.CurrentLevel) {
                    m_BaseUnitHp.text = i.Hp.ToString();
                    m_BaseUnitAttack.text = i.Attack.ToString();
                    break;
                }
            }
            SoundManager.Instance.PlaySE(SoundManager.SE_14);     // レベルアップサウンド再生.
        }

        // Traced with a count of 90: after the 90th step the count reaches 0 and the next step is
        // set to the exact remainder. That step runs the next frame, the count goes to -1 and the
        // state ends, so a full run takes 91 frames.
        m_ExpCount--;
        if (m_ExpCount == 0) {
            m_UnitAddExp = m_TotalExp - m_UnitCalc.CurrentExp;
        }
        else if (0 > m_ExpCount) {
            SoundManager.Instance.StopSE(SoundManager.SE_13);
            m_state = OnNext;
            m_EffectEndFunc.Invoke();
        }
        m_BuckUpLevel = m_UnitCalc.CurrentLevel;

    }

    /// <summary>
    /// 終了
    /// </summary>
    private void OnNext()
    {
        // Waits for a touch, runs the end callback, then destroys this object. The later sound
        // calls still run because Destroy takes effect at frame end. BGM is restored as the option
        // value × 0.1, for example 10 gives 1.0.
        if (GameTouch.GetTouch(1)) {
            m_EndFunc.Invoke();

            Destroy(gameObject);
            SoundManager.Instance.StopSE(SoundManager.SE_11);

            // BGM再度開始
            SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
        }
    }
  
    #region CommonCallback

    /// <summary>
    /// 通常タップを押したとき
    /// </summary>
    private void OnIconPressRelease()
    {
    }

    #endregion
}
