/*
 * Holds one skill's master data: name, code, level, patterns, duration, activation probability,
 * target, an activation condition and six parallel effect slots, along with the constant tables
 * used to read those int fields. The long constructor stores every value as given, and the copy
 * constructor rebuilds another skill slot by slot through its getters. SetChain later scales the
 * probability and some slot values in place using a factor from BattleData. Apart from that, the
 * only setters are HitEffectNo and SkillType. Several constant groups are built from DefineList
 * values, so master ints can be compared with them directly.
 */
using System;
using UnityEngine;

/// <summary>
/// スキルクラス
/// </summary>
[Serializable]
public class Skill {
	//ダメージ量決定ヒットエフェクト
	public enum HIT_EFFECT {
		/// <summary>
		/// HitEffectNo holds these as plain ints; MAX is the count of kinds (4), not a kind itself.
		/// </summary>
		SMALL = 0,
		MIDDLE,
		BIG,
		AERIAL,
		MAX
	}
	
	//スキルの種類
	public enum SKILL_TYPE {
		/// <summary>
		/// EntrySkill stores its eight slots in this same order, ATTACK as index 0 through BIG_SP
		/// as index 7, and its SetSpecialSkill writes index 5, which is SPECIAL.
		/// </summary>
		ATTACK = 0,
		COMBO_ATTACK,
		RUN_ATTACK,
		GARD,
		HEAL,
		SPECIAL,
		LEADER,
		BIG_SP,
		/// <summary>
		/// BLESS is 8, so it has no slot among EntrySkill's eight (0 to 7).
		/// </summary>
		BLESS,
		MAX
	}

	/// <summary>
	/// SkillType / ActionPattern で加護を表す値（SKILL_TYPE.BLESS）
	/// </summary>
	public static class SKILLTYPE {
		public const int BLESS = (int)SKILL_TYPE.BLESS;
	}

	/// <summary>
	/// 検索するスキルの種類（SkillType、SKILL_TYPE の値）
	/// </summary>
	public static class SEARCH_TYPE {
		/// <summary>
		/// SPECIAL is 5, the same value EntrySkill.PATTERN.SP uses.
		/// </summary>
		public const int SPECIAL = (int)SKILL_TYPE.SPECIAL;
	}

	/// <summary>
	/// パラメータの種別（GetParamCase）。DefineList.PARAMETER_LIST と同じ値で、
	/// ステータス変更番号として Status.SetStatusChangeAdd に渡る。FIRE_ADD から5つは属性1〜5の攻撃力。
	/// </summary>
	public static class PLUS_VALUE {
		/// <summary>
		/// These are const ints rather than enum members, so they can be compared directly with the
		/// int returned by GetParamCase.
		/// </summary>
		public const int ATK_UP = (int)DefineList.PARAMETER_LIST.Attack;
		public const int DEF_UP = (int)DefineList.PARAMETER_LIST.Defense;
		public const int HP = (int)DefineList.PARAMETER_LIST.HitPoint;
		public const int SP_CHARGE = (int)DefineList.PARAMETER_LIST.SpGauge;
		public const int MOVE_SPEED_UP = (int)DefineList.PARAMETER_LIST.MoveSpeed;
		public const int ACT_SPEED_UP = (int)DefineList.PARAMETER_LIST.ActionSpeed;
		public const int HEALING = (int)DefineList.PARAMETER_LIST.Heal;
		public const int CRITICAL = (int)DefineList.PARAMETER_LIST.Critical;
		public const int CRITICAL_DAMAGE = (int)DefineList.PARAMETER_LIST.CriticalDamage;
		public const int S_SPEED_SPEED_UP = (int)DefineList.PARAMETER_LIST.SpGaugeCharge;
		public const int GAUGE_DOWN = (int)DefineList.PARAMETER_LIST.SpGaugeAutoCharge;
		public const int S_DAMAGE_UP = (int)DefineList.PARAMETER_LIST.SpDamage;
		public const int DAMEGE = (int)DefineList.PARAMETER_LIST.Damage;
		public const int DAMAGE_CUT = (int)DefineList.PARAMETER_LIST.DamageCut;
		/// <summary>
		/// GARD_DAMEGE_CUT and DAMAGE_CUT both take DefineList.PARAMETER_LIST.DamageCut, so a case
		/// value alone cannot tell them apart.
		/// </summary>
		public const int GARD_DAMEGE_CUT = (int)DefineList.PARAMETER_LIST.DamageCut;
		public const int FIRE_ADD = (int)DefineList.PARAMETER_LIST.Fire;
		public const int WATER_ADD = (int)DefineList.PARAMETER_LIST.Water;
		public const int EARTH_ADD = (int)DefineList.PARAMETER_LIST.Thunder;
		public const int FIRE_WATER_ADD = (int)DefineList.PARAMETER_LIST.Light;
		public const int LIGHT_DARK_ADD = (int)DefineList.PARAMETER_LIST.Dark;
		public const int ELEMENT_ADD = (int)DefineList.PARAMETER_LIST.ElementAll;
		public const int RESISTANCE = (int)DefineList.PARAMETER_LIST.Resistance;
		public const int UNIT_SIZE = (int)DefineList.PARAMETER_LIST.Size;
		public const int FIX_PARA = (int)DefineList.PARAMETER_LIST.Piece;
		public const int MAGIC_ATK_UP = (int)DefineList.PARAMETER_LIST.Attack_Add;
		public const int POISON_ADD = (int)DefineList.PARAMETER_LIST.PoizonDamage;
		public const int HEAT_ADD = (int)DefineList.PARAMETER_LIST.HeatDamage;
		public const int CURSE_ADD = (int)DefineList.PARAMETER_LIST.CurseDamage;
		public const int BLIND_PERA = (int)DefineList.PARAMETER_LIST.BlindPara;
		public const int REGEN_ADD = (int)DefineList.PARAMETER_LIST.RegenHeal;
		public const int HOLY_WATER_ADD = (int)DefineList.PARAMETER_LIST.HolyHeal;
		public const int HAPPINESS_ADD = (int)DefineList.PARAMETER_LIST.HappinessHeal;
		public const int RIES_ADD = (int)DefineList.PARAMETER_LIST.RiesAbso;
		public const int GAIN_ADD = (int)DefineList.PARAMETER_LIST.GainAbso;
		public const int BARRIER = (int)DefineList.PARAMETER_LIST.BarrierPower;
		public const int WIND_PERA = (int)DefineList.PARAMETER_LIST.WindPara;
		public const int POISON_UP = (int)DefineList.PARAMETER_LIST.PoizonDamageUp;
		public const int HEAT_UP = (int)DefineList.PARAMETER_LIST.HeatDamageUp;
		public const int CURSE_UP = (int)DefineList.PARAMETER_LIST.CurseDamageUp;
	}

	/// <summary>
	/// 効果の対象のパラメータ種別（GetParamCase）。DefineList.PARAMETER_LIST（MAX まで）の後に続く値。
	/// </summary>
	public static class EFFICACY_TARGET {
		/// <summary>
		/// Adding 1 to 3 to PARAMETER_LIST.MAX keeps these values above every parameter kind up to
		/// MAX, so a single ParamCase slot can hold either a parameter kind or one of these targets
		/// without the two colliding.
		/// </summary>
		public const int SUBJECTIVITY = (int)DefineList.PARAMETER_LIST.MAX + 1;  // 使った本人
		public const int DESTINATION = (int)DefineList.PARAMETER_LIST.MAX + 2;   // 当たった相手
		public const int BATTLE_RESET = (int)DefineList.PARAMETER_LIST.MAX + 3;  // バトルの状態を戻す
	}

	/// <summary>
	/// スキルの効果の向き（Target）
	/// </summary>
	public static class TARGET {
		/// <summary>
		/// Compared with the value returned by Target.
		/// </summary>
		public const int OPPONENT_SIDE = (int)DefineList.TARGET_LIST.EnemyAll;
		public const int ALLY_SIDE = (int)DefineList.TARGET_LIST.PartyAll;
		public const int ALL = (int)DefineList.TARGET_LIST.All;
	}

	/// <summary>
	/// 押し出しの方向（DefineList.PUSH_LIST）
	/// </summary>
	public enum PUSH {
		PUSH = (int)DefineList.PUSH_LIST.Push,
		PULL = (int)DefineList.PUSH_LIST.Pull,
		UP = (int)DefineList.PUSH_LIST.Up,
		DOWN = (int)DefineList.PUSH_LIST.Down,
		TOP = (int)DefineList.PUSH_LIST.Top,
		BOTTOM = (int)DefineList.PUSH_LIST.Bottom,
	}

	/// <summary>
	/// 発動条件: 誰の（ConditionalWho、DefineList.CONDITION_WHO_LIST）。0 は指定なし。
	/// </summary>
	public static class WHO_CONDITIONS {
		public const int LEADER = (int)DefineList.CONDITION_WHO_LIST.Self;
		public const int ENEMY = (int)DefineList.CONDITION_WHO_LIST.Enemy;
		public const int PARTY = (int)DefineList.CONDITION_WHO_LIST.Party;
	}

	/// <summary>
	/// 発動条件: 何を（ConditionalParam）。0 は指定なし。
	/// </summary>
	public static class PARAM_CONDITIONS {
		/// <summary>
		/// Unlike the neighbouring groups, these are literal numbers and are not taken from
		/// DefineList.
		/// </summary>
		public const int HP = 1;
		public const int FIRE_ELEMENT = 2;
		public const int WATER_ELEMENT = 3;
		public const int WIND_ELEMENT = 4;
		public const int LIGHT_ELEMENT = 5;
		public const int DARK_ELEMENT = 6;
	}

	/// <summary>
	/// 発動条件: 比べ方（ConditionalComp、DefineList.CONDITION_COMP_LIST）。0 は指定なし。
	/// </summary>
	public static class COMP_CONDITIONS {
		public const int LESS = (int)DefineList.CONDITION_COMP_LIST.NotMore;
		public const int MORE_AND_EQUAL = (int)DefineList.CONDITION_COMP_LIST.AndOver;
		public const int LESS_AND_EQUAL = (int)DefineList.CONDITION_COMP_LIST.Under;
		public const int MORE = (int)DefineList.CONDITION_COMP_LIST.Over;
		public const int EQUAL = (int)DefineList.CONDITION_COMP_LIST.Equals;
		/// <summary>
		/// NO_EQUAL is EQUAL's counterpart; like the other members here, it is compared with
		/// ConditionalComp.
		/// </summary>
		public const int NO_EQUAL = (int)DefineList.CONDITION_COMP_LIST.NotEquals;
	}
	
	/// <summary>
	/// スキルを使うときのパラメータを指定できる数
	/// </summary>
	public static int PARAM_MAX = 6;
	
	private string		m_Name = null;
	private string		m_Code = null;
	private string		m_Explanation = null;
	private int			m_Level = 0;
	private int			m_ActionPattern = 0;
	private int			m_SupportPattern = 0;
	private string		m_Specially = null;
	private float		m_Time = 0.0f;
	private float		m_Probability = 0.0f;
	private int			m_Target = 0;
	/// <summary>
	/// The four Conditional fields together describe one activation test: whose value (Who), which
	/// value (Param), how to compare it (Comp), and against what (ConditionalNumber).
	/// </summary>
	private int			m_ConditionalWho = 0;
	private int			m_ConditionalParam = 0;
	private float		m_ConditionalNumber = 0.0f;
	private int			m_ConditionalComp = 0;
	private int			m_ConditionalReserve = 0;
	/// <summary>
	/// Starts as SMALL (0). Neither constructor sets it; only the HitEffectNo setter changes it.
	/// </summary>
	private int			m_HitEffectno = (int)HIT_EFFECT.SMALL; //ヒットエフェクト
	/// <summary>
	/// No constructor sets this, so it stays 0, the value of SKILL_TYPE.ATTACK, until the SkillType
	/// setter is called.
	/// </summary>
	private int			m_SkillType;
	/// <summary>
	/// These three arrays run in parallel: slot i holds a kind in m_ParamCase, its amount in
	/// m_Param, and how it is added in m_ParamPatten.
	/// </summary>
	private int[]		m_ParamCase = new int[PARAM_MAX];
	private float[]		m_Param = new float[PARAM_MAX];
	private int[]		m_ParamPatten = new int[PARAM_MAX];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="name">名前</param>
	/// <param name="code">コード</param>
	/// <param name="plan">説明</param>
	/// <param name="lv">レベル</param>
	/// <param name="action">行動パターン</param>
	/// <param name="support">支援パターン</param>
	/// <param name="specially">スペシャルの情報</param>
	/// <param name="time">スキルの持続時間</param>
	/// <param name="pro">スキル発動確率</param>
	/// <param name="target">効果対象</param>
	/// <param name="c_who">どっちの発動条件かどうか</param>
	/// <param name="c_param">発動条件の種類</param>
	/// <param name="c_num">発動条件の値</param>
	/// <param name="c_comp">条件比較方法</param>
	/// <param name="c_reserve">発動条件に用意されているパラメーター</param>
	/// <param name="case0~5">スキルのタイプ</param>
	/// <param name="param0~5">スキルパラメータ</param>
	/// <param name="patten0~5">加算方法</param>
	public Skill(string name,
	             string code,
	             string plan,
	             int lv,
	             int action,
	             int support,
	             string specially,
	             float time,
	             float pro,
	             int target,
	             int c_who,
	             int c_param,
	             float c_num,
	             int c_comp,
	             int c_reserve,
	             int case0, float param0, int patten0,
	             int case1, float param1, int patten1,
	             int case2, float param2, int patten2,
	             int case3, float param3, int patten3,
	             int case4, float param4, int patten4,
	             int case5, float param5, int patten5)
	{
		// Values are stored exactly as passed, with no range checks.
		m_Name = name;
		m_Code = code;
		m_Explanation = plan;
		m_Level = lv;
		m_ActionPattern = action;
		m_SupportPattern = support;
		m_Specially = specially;
		m_Time = time;
		m_Probability = pro;
		m_Target = target;
		m_ConditionalWho = c_who;
		m_ConditionalParam = c_param;
		m_ConditionalNumber = c_num;
		m_ConditionalComp = c_comp;
		m_ConditionalReserve = c_reserve;
		// Parameter groups case0/param0/patten0 through case5/param5/patten5 fill slots 0 to 5 in
		// turn.
		m_ParamCase[0] = case0;
		m_Param[0] = param0;
		m_ParamPatten[0] = patten0;
		m_ParamCase[1] = case1;
		m_Param[1] = param1;
		m_ParamPatten[1] = patten1;
		m_ParamCase[2] = case2;
		m_Param[2] = param2;
		m_ParamPatten[2] = patten2;
		m_ParamCase[3] = case3;
		m_Param[3] = param3;
		m_ParamPatten[3] = patten3;
		m_ParamCase[4] = case4;
		m_Param[4] = param4;
		m_ParamPatten[4] = patten4;
		m_ParamCase[5] = case5;
		m_Param[5] = param5;
		m_ParamPatten[5] = patten5;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	/// <param name="sk">コピーを作成するSkillのインスタンス</param>
	public Skill(Skill sk)
	{
		// HitEffectNo and SkillType are not copied, so the new skill starts with SMALL and 0
		// whatever the source held.
		m_Name = sk.Name;
		m_Code = sk.Code;
		m_Explanation = sk.Explanation;
		m_Level = sk.Level;
		m_ActionPattern = sk.ActionPattern;
		m_SupportPattern = sk.SupportPattern;
		m_Specially = sk.Specially;
		m_Time = sk.Time;
		m_Probability = sk.Probability;
		m_Target = sk.Target;
		m_ConditionalWho = sk.ConditionalWho;
		m_ConditionalParam = sk.ConditionalParam;
		m_ConditionalNumber = sk.ConditionalNumber;
		m_ConditionalComp = sk.ConditionalComp;
		m_ConditionalReserve = sk.ConditionalReserve;
		// Each instance allocates its own arrays, so slots are copied element by element, and a
		// later SetChain on the copy leaves the source unchanged.
		for (int cnt = 0; cnt < PARAM_MAX; cnt++)
		{
			m_ParamCase[cnt] = sk.GetParamCase(cnt);
			m_Param[cnt] = sk.GetParam(cnt);
			m_ParamPatten[cnt] = sk.GetParamPatten(cnt);
		}
	}
	
	/// <summary>
	/// スキルの名称を取得
	/// </summary>
	public string Name
	{
		get { return m_Name; }
	}

	/// <summary>
	/// スキルのコードを取得
	/// </summary>
	public string Code
	{
		get { return m_Code; }
	}
	
	/// <summary>
	/// スキルの説明を取得
	/// </summary>
	public string Explanation
	{
		get { return m_Explanation; }
	}
	/// <summary>
    /// スキルのレベルを取得
    /// </summary>
	public int Level
	{
		get { return m_Level; }
	}
	
	/// <summary>
	/// スキルの行動パターンを取得
	/// </summary>
	public int ActionPattern
	{
		get { return m_ActionPattern; }
	}

	/// <summary>
	/// スキルの支援パターンを取得
	/// </summary>
	public int SupportPattern
	{
		get { return m_SupportPattern; }
	}

    /// <summary>
    /// スキルのスペシャルパターンを取得
    /// </summary>
    public string Specially
    {
        get { return m_Specially; }
    }
	
	/// <summary>
	/// スキルの持続時間を取得
	/// </summary>
	public float Time
	{
		get { return m_Time; }
	}
	
	/// <summary>
	/// スキル発動確率を取得
	/// </summary>
	public float Probability
	{
		get { return m_Probability; }
	}
	
	/// <summary>
	/// 効果対象を取得
	/// </summary>
	public int Target
	{
		get { return m_Target; }
	}

	/// <summary>
	/// 発動条件の判定対象を取得
	/// </summary>
	public int ConditionalWho
	{
		get { return m_ConditionalWho; }
	}
	
	/// <summary>
	/// 発動条件の種類を取得
	/// </summary>
	public int ConditionalParam
	{
		get { return m_ConditionalParam; }
	}
	
	/// <summary>
	/// 発動条件の値を取得
	/// </summary>
	public float ConditionalNumber
	{
		get { return m_ConditionalNumber; }
	}

	/// <summary>
    /// 発動条件の比較方法を取得
    /// </summary>
	public int ConditionalComp
	{
		get { return m_ConditionalComp; }
	}

	/// <summary>
	/// 発動条件に用意されているパラメーターを取得
	/// </summary>
	public int ConditionalReserve
	{
		get { return m_ConditionalReserve; }
	}

	/// <summary>
	/// スキルのタイプを取得
	/// </summary>
	/// <param name="num">取得種類の番号</param>
	public int GetParamCase(int num)
	{
		// num must be between 0 and PARAM_MAX-1; any other value throws IndexOutOfRangeException.
		// This applies to GetParam and GetParamPatten as well.
		return m_ParamCase[num];
	}
	
	/// <summary>
	/// スキルパラメータを取得
	/// </summary>
	/// <param name="num">取得種類の番号</param>
	public float GetParam(int num)
	{
		return m_Param[num];
	}

	/// <summary>
    /// スキルパラメータ補正を取得
    /// </summary>
    /// <param name="num">取得種類の番号</param>
	public int GetParamPatten(int num)
	{
		return m_ParamPatten[num];
	}

	/// <summary>
	/// プロパティ　ヒットエフェクト取得・設定
	/// </summary>
	public int HitEffectNo
	{
		set { m_HitEffectno = value; }
		get { return m_HitEffectno; }
	}

	/// <summary>
	/// プロパティ　スキルタイプ取得・設定
	/// </summary>
	public int SkillType
	{
		get { return m_SkillType;  }
		set { m_SkillType = value; }
	}

	/// <summary>
    /// チェイン補正のセット
    /// </summary>
    /// <param name="chain">チェイン数</param>
    public void SetChain(int chain)
    {
        // The probability and the eligible slot values are multiplied in place, so calling
        // SetChain twice compounds the factor. For example, with a factor of 1.5, a probability of
        // 0.4 becomes 0.6 and a slot value of 10 with patten 0 becomes 15.
        this.m_Probability = this.m_Probability * BattleData.GetChainNumber(chain);
        for (int num = 0; num < Skill.PARAM_MAX; num++)
        {
            // Slots with patten 2 keep their value. Patten values other than 0, 1 and 2 fall
            // through every branch and are also left unchanged.
            if (GetParamPatten(num) == 2)
            {
                continue;
            }
            else if (GetParamPatten(num) == 1)
            {
                this.m_Param[num] *= BattleData.GetChainNumber(chain);
            }
            else if (GetParamPatten(num) == 0)
            {
                this.m_Param[num] *= BattleData.GetChainNumber(chain);
            }
        }
    }
}
