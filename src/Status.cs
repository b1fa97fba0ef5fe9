/*
 * Holds the live combat numbers of one unit, along with the bookkeeping that lets timed buffs and
 * debuffs be undone. The nested constant classes give names to values taken from DefineList
 * enumerations; those values index the good- and bad-state arrays and the element levels, or are
 * compared with skill fields. SetStatusChangeAdd applies a change to a stat at once and records it
 * in one of STATUS_CHNAGE_MAX parallel slots. ResetStatusChange, ResetStatusNumber, ResetBadStatus
 * and ResetStatus later subtract the recorded value again, but leave slots with a negative time in
 * place as permanent. DataInit returns every field to its starting value.
 */
using System;
using UnityEngine;

[Serializable]
public class Status {
	public enum TYPE {
		CHARACTER_UNIT,
		ENEMY,
		GIMMICK,
		BOSS_M,
		BOSS_L,
		/// 味方のユニット（CHARACTER_UNIT の別名）
		CHARACTER = CHARACTER_UNIT,
		PLAYER = CHARACTER_UNIT,
		FRIEND = CHARACTER_UNIT,
	};
	
	/// <summary>
	/// Stored by the Look property; DataInit resets it to LEFT.
	/// </summary>
	public enum LOOK{
		LEFT,
		RIGHT,
	};

	/// <summary>
	/// 悪状態の番号（m_BadState の添字）。DefineList.BAD_STATE_LIST と同じ値で、
	/// スキルの SupportPattern 1〜16（DefineList.SUPPORT_LIST）がそのまま悪状態の番号になる。
	/// 9（ノックアウト）は ResetBadStatus で消されない。
	/// </summary>
	public static class BAD_STATE {
		/// <summary>
		/// Each constant is the numeric value of a DefineList.BAD_STATE_LIST member and is used
		/// directly as an index into m_BadState and m_BadStateTime. Those arrays hold 17 entries,
		/// so any value used as an index must stay below 17.
		/// </summary>
		public const int POIZON = (int)DefineList.BAD_STATE_LIST.Poizon;
		public const int STUN = (int)DefineList.BAD_STATE_LIST.Stun;
		public const int PARARYSIS = (int)DefineList.BAD_STATE_LIST.Paralysis;
		public const int SLEEP = (int)DefineList.BAD_STATE_LIST.Sleep;
		public const int STOP = (int)DefineList.BAD_STATE_LIST.Stop;
		public const int FREEZE = (int)DefineList.BAD_STATE_LIST.Freez;
		public const int CARNIVAL = (int)DefineList.BAD_STATE_LIST.Carnival;
		public const int DOWN = (int)DefineList.BAD_STATE_LIST.KnockOut;
		public const int HATE_RATING = (int)DefineList.BAD_STATE_LIST.Hate;
		public const int MOVESPEED_DOWN = (int)DefineList.BAD_STATE_LIST.Delay;
		public const int ABYSS = (int)DefineList.BAD_STATE_LIST.Dark;
		public const int BLIND = (int)DefineList.BAD_STATE_LIST.Blind;
		public const int HEAT = (int)DefineList.BAD_STATE_LIST.Heat;
		public const int CURSE = (int)DefineList.BAD_STATE_LIST.Curse;
		public const int MAX = (int)DefineList.BAD_STATE_LIST.MAX;
	}

	/// <summary>
	/// 悪状態の SupportPattern（BAD_STATE と同じ番号）
	/// </summary>
	public static class BAD {
		/// <summary>
		/// These are further names over the same numbers, so BAD.POISON and BAD_STATE.POIZON
		/// address the same flag. STATUSCHANGE is the only member read straight from BAD_STATE_LIST
		/// instead of through BAD_STATE.
		/// </summary>
		public const int POISON = BAD_STATE.POIZON;
		public const int CURSE = BAD_STATE.CURSE;
		public const int HEAT = BAD_STATE.HEAT;
		public const int BLIND = BAD_STATE.BLIND;
		public const int CONFUSION = BAD_STATE.CARNIVAL;
		public const int WIND = BAD_STATE.ABYSS;
		public const int DEAD = BAD_STATE.DOWN;
		public const int SEAL = BAD_STATE.STOP;
		public const int SEAL_SPECIAL = BAD_STATE.PARARYSIS;
		public const int SEAL_WEAPON = BAD_STATE.STUN;
		public const int SP_CHARGE_DOWN = BAD_STATE.MOVESPEED_DOWN;
		public const int STATUSCHANGE = (int)DefineList.BAD_STATE_LIST.Vague;
	}

	/// <summary>
	/// 戦闘不能（ノックアウト）
	/// </summary>
	public static class BadStatus {
		/// <summary>
		/// Same index as BAD_STATE.DOWN and BAD.DEAD; changing BAD_STATE.DOWN moves all three.
		/// </summary>
		public const int DEAD = BAD_STATE.DOWN;
	}

	/// <summary>
	/// 罠にかかった状態（浮き）
	/// </summary>
	public static class BATTLE_BAD_LIST {
		/// <summary>
		/// This TRAP indexes the bad-state arrays, while BATTLE_GOOD_LIST.TRAP indexes the
		/// good-state arrays. The two share a name but address different arrays.
		/// </summary>
		public const int TRAP = (int)DefineList.BAD_STATE_LIST.Float;
	}

	/// <summary>
	/// 良状態の番号（m_GoodState の添字）。DefineList.GOOD_STATE_LIST と同じ値で、
	/// スキルの SupportPattern から 100 を引いた値（DefineList.SUPPORT_LIST の良い状態）。
	/// </summary>
	public static class GOOD_STATE {
		/// <summary>
		/// Indices into m_GoodState and m_GoodStateTime, which hold 17 entries each.
		/// </summary>
		public const int REGENERATION = (int)DefineList.GOOD_STATE_LIST.Regen;
		public const int RIVES = (int)DefineList.GOOD_STATE_LIST.Ries;
		public const int SPGAIN = (int)DefineList.GOOD_STATE_LIST.Gain;
		public const int HOLY = (int)DefineList.GOOD_STATE_LIST.Holy;
		public const int HAPPINESS = (int)DefineList.GOOD_STATE_LIST.Happiness;
		public const int REVENGE = (int)DefineList.GOOD_STATE_LIST.Revenge;
		public const int ARMOR = (int)DefineList.GOOD_STATE_LIST.Aegis;
		public const int TRAP = (int)DefineList.GOOD_STATE_LIST.Cover;
		public const int REVIVAL = (int)DefineList.GOOD_STATE_LIST.Revival;
		public const int NOHEAL = (int)DefineList.GOOD_STATE_LIST.Fall;
		public const int BARRIER = (int)DefineList.GOOD_STATE_LIST.Barrier;
		public const int WIND = (int)DefineList.GOOD_STATE_LIST.Wind;
		public const int MAX = (int)DefineList.GOOD_STATE_LIST.MAX;
	}

	/// <summary>
	/// 良状態の SupportPattern - 100（GOOD_STATE と同じ番号）
	/// </summary>
	public static class GOOD {
		/// <summary>
		/// ATK_UP to CRITICAL_DAMAGE_UP come straight from GOOD_STATE_LIST. The rest reuse
		/// GOOD_STATE members, so for example GOOD.POISON_UP and GOOD_STATE.ARMOR name the same
		/// index.
		/// </summary>
		public const int ATK_UP = (int)DefineList.GOOD_STATE_LIST.Berserk;
		public const int DEF_UP = (int)DefineList.GOOD_STATE_LIST.Iron;
		public const int CRITICAL_UP = (int)DefineList.GOOD_STATE_LIST.Pierce;
		public const int CRITICAL_DAMAGE_UP = (int)DefineList.GOOD_STATE_LIST.Blood;
		public const int BARRIER = GOOD_STATE.BARRIER;
		public const int WIND_UP = GOOD_STATE.WIND;
		public const int POISON_UP = GOOD_STATE.ARMOR;
		public const int HEAT_UP = GOOD_STATE.TRAP;
		public const int CURSE_UP = GOOD_STATE.REVIVAL;
		public const int BLIND_UP = GOOD_STATE.NOHEAL;
		public const int HYPNOSIS_UP = GOOD_STATE.REVENGE;
	}

	/// <summary>
	/// 罠を仕掛けている状態（カバー）
	/// </summary>
	public static class BATTLE_GOOD_LIST {
		public const int TRAP = GOOD_STATE.TRAP;
	}

	/// <summary>
	/// 良状態を起こした SupportPattern（DefineList.SUPPORT_LIST）。永続かどうかを調べるのに使う。
	/// </summary>
	public static class CHANGE_PATTERN {
		/// <summary>
		/// GetStatusChangeForever matches its st argument against the support number that
		/// SetStatusChangeAdd recorded in a slot. A lookup only finds a slot if the same st value
		/// was passed when the change was added.
		/// </summary>
		public const int ATK_UP = (int)DefineList.SUPPORT_LIST.Ries;
		public const int HIT_UP = (int)DefineList.SUPPORT_LIST.Gain;
		public const int FLEE_UP = (int)DefineList.SUPPORT_LIST.Holy;
		public const int MP_UP = (int)DefineList.SUPPORT_LIST.Regen;
		public const int DEF_UP = (int)DefineList.SUPPORT_LIST.Happiness;
		/// ステータス変更番号の大きさ（DefineList.PARAMETER_LIST.Size）
		public const int BODY_SIZE = (int)DefineList.PARAMETER_LIST.Size;
	}

	/// <summary>
	/// 上の良状態が変えるステータスの番号（DefineList.PARAMETER_LIST）
	/// </summary>
	public static class CONDITION_SKILL {
		/// <summary>
		/// Used as a change number (the no argument). The stat each one moves depends on whether
		/// its numeric value appears in the switch of SetStatusChangeAdd; a value missing there
		/// changes nothing but still occupies a slot.
		/// </summary>
		public const int ATK_UP = (int)DefineList.PARAMETER_LIST.RiesAbso;
		public const int HIT_UP = (int)DefineList.PARAMETER_LIST.GainAbso;
		public const int FLEE_UP = (int)DefineList.PARAMETER_LIST.HolyHeal;
		public const int MP_UP = (int)DefineList.PARAMETER_LIST.RegenHeal;
		public const int DEF_UP = (int)DefineList.PARAMETER_LIST.HappinessHeal;
	}

	/// <summary>
	/// 属性（m_ElementLevel の添字、DefineList.ELEMENT_LIST）
	/// </summary>
	public static class ELEMENT_TYPE {
		/// <summary>
		/// Indices into m_ElementLevel, which has 6 entries (0 to 5). SetStatusChangeAdd change
		/// numbers 18 to 22 add to element indices 1 to 5.
		/// </summary>
		public const int FIRE = (int)DefineList.ELEMENT_LIST.FIRE;
		public const int WATER = (int)DefineList.ELEMENT_LIST.WATER;
		public const int WIND = (int)DefineList.ELEMENT_LIST.THUNDER;
		public const int LIGHT = (int)DefineList.ELEMENT_LIST.LIGHT;
		public const int DARK = (int)DefineList.ELEMENT_LIST.DARK;
	}

	/// <summary>
	/// スキルの行動パターン（Skill.ActionPattern、DefineList.ACTION_TYPE）。ヒット情報の番号と同じ。
	/// </summary>
	public static class ACTION_PATTERN {
		public const int ATTACK = (int)DefineList.ACTION_TYPE.Attack;
		public const int ATTACK_TO_STATUS_UP = (int)DefineList.ACTION_TYPE.Defense;
		public const int STATUS_UP = (int)DefineList.ACTION_TYPE.StatusUp;
		public const int HP_PANY = (int)DefineList.ACTION_TYPE.StatusDown;
		public const int HEAL = (int)DefineList.ACTION_TYPE.Heal;
		public const int DEAD_HEAL = (int)DefineList.ACTION_TYPE.Medical;
		public const int HEAL_PARTY = (int)DefineList.ACTION_TYPE.All;
	}

	/// <summary>
	/// リーダースキルの対象（Skill.Target、DefineList.TARGET_LIST）
	/// </summary>
	public static class TARGET {
		public const int MY = (int)DefineList.TARGET_LIST.Self;
		public const int ALL = (int)DefineList.TARGET_LIST.PartyAll;
		public const int ELEMENT = (int)DefineList.TARGET_LIST.PartyElement;
		/// TARGET_LIST に無い、SPストックを対象にする値
		public const int SP_STOCK = (int)DefineList.TARGET_LIST.MAX;
	}

	/// <summary>
	/// 攻撃・支援スキルの対象（Skill.Target、DefineList.TARGET_LIST）
	/// </summary>
	public static class BATTLE_SKILLTARGET_LIST {
		public const int ONLYONESELF = (int)DefineList.TARGET_LIST.Self;
		public const int INDICATE = (int)DefineList.TARGET_LIST.Enemy;
		public const int PARTY = (int)DefineList.TARGET_LIST.PartyErea;
		public const int RANDOM = (int)DefineList.TARGET_LIST.EnemyErea;
		public const int PARTYEXCEPTONESELF = (int)DefineList.TARGET_LIST.PartyAll;
		public const int ALL = (int)DefineList.TARGET_LIST.EnemyAll;
		public const int ANOTHER_INDICATE = (int)DefineList.TARGET_LIST.TargetEnemyErea;
		public const int EXCEPTONESELF = (int)DefineList.TARGET_LIST.NotSelfPartyErea;
		public const int TRAP = (int)DefineList.TARGET_LIST.AllErea;
	}

	/// <summary>
	/// 追加効果のパラメータ種別（Skill.GetParamCase、DefineList.PARAMETER_LIST）
	/// </summary>
	public static class ADDITIONAL_EFFECT_LIST {
		public const int PUSH_DIRUCT = (int)DefineList.PARAMETER_LIST.FlipDirecttion;  // 吹き飛ばし方向（PUSH_DECTION）
		public const int PUSH_DISTANCE = (int)DefineList.PARAMETER_LIST.Flip;          // 吹き飛ばし距離
	}

	/// <summary>
	/// 吹き飛ばし方向
	/// </summary>
	public static class PUSH_DECTION {
		/// <summary>
		/// Numbered from 1, so 0 matches none of these directions.
		/// </summary>
		public const int FRONT = 1;
		public const int BACK = 2;
		public const int RIGHT = 3;
		public const int LEFT = 4;
		public const int TOP = 5;
		public const int BOTTOM = 6;
	}

    /// <summary>
    /// Sizes the four parallel change arrays, with one change per slot. At most 30 changes can be
    /// active at once, and SetStatusChangeAdd returns false when all slots are taken.
    /// </summary>
    public const int STATUS_CHNAGE_MAX = 30;            /**一時的ステータス */

    /*********************************************
	 * メンバ変数
	 **/
	/**最大体力*/
	private int m_MaxHitPoint;
	/**体力*/
	private int m_HitPoint;
	/**攻撃*/
	private int m_Attack;
	/**防御*/
	private int m_Defense;
    /**移動速度*/
	private float m_MoveSpeed;
	/**行動速度*/
	private float m_ActionSpeed;
	/**SPゲージ*/
	private float m_SpGauge;
	/**SPストック*/
	private int m_SpStock;
	/**SP回復量*/
	private float m_SpGaugecharge;
	/**抵抗*/
	private float m_Resistance;
	/**ダメージカット*/
	private float m_DamageCut;
	/**SP技発動ダメージ*/
	private float m_SpDamage;
	/**クリティカル*/
	private float m_Critical;
	/**クリティカルダメージ*/
	private float m_CriticalDamage;
	/**ユニットサイズ*/
	private float m_UnitSize;
	/**ユニットコライダー半径*/
	private float m_ColliderRadius;
	/**ユニットコライダー高さ*/
	private float m_ColliderHeight;
	/**[耐性]属性レベル(1~5)*/
	private int[] m_ElementLevel = new int[6];
	/**[バッドステータス]良状態*/
	private bool[] m_GoodState = new bool[17];
	/**[バッドステータス]悪状態*/
	private bool[] m_BadState = new bool[17];
	/**[バッドステータス]良状態持続時間*/
	private float[] m_GoodStateTime = new float[17];
	/**[バッドステータス]悪状態持続時間*/
	private float[] m_BadStateTime = new float[17];
	/**[バッドステータス]毒のスリップダメージ*/
	private int m_PoizonHp;
	/**[バッドステータス]鼓舞のスリップダメージ*/
	private int m_HeatHp;
	/**[バッドステータス]呪いのスリップダメージ*/
	private int m_CurseHp;
	/**[バッドステータス]混乱*/
	private float m_BlindPara;
	/**[バッドステータス]回復のスリップダメージ*/
	private int m_RegenHp;
	/**[バッドステータス]聖域のスリップダメージ*/
	private int m_HolyHp;
	/**[バッドステータス]幸せのスリップダメージ*/
	private int m_HappinessHp;
	/**[バッドステータス]抵抗力*/
	private float m_RiesHp;
	/**[バッドステータス]獲得SP増加*/
	private float m_GainSp;
    /**[バッドステータス]やり返し値*/
    private float m_RevengeDamage;
    /**[バッドステータス]やり返しストック蓄積値*/
    private int m_RevengeTatalHp;
	/**バリア値*/
	private int m_BarrierPower;
	/**[バッドステータス]暗黒の波動*/
	private float m_WindPara;
	/**[バッドステータス]毒のスリップダメージアップ*/
	private int m_PoizonDamageUp;
	/**[バッドステータス]鼓舞のスリップダメージアップ*/
	private int m_HeatDamageUp;
	/**[バッドステータス]呪いのスリップダメージアップ*/
	private int m_CurseDamageUp;
    /**嫌われ/引き付けポイント*/
    private bool m_Gard;
	/**ターゲットユニットのオブジェクト番号*/
	private int m_HateTegetObjectID;
    /**ステータス対応番号[なし、攻撃力、防御力]*/
    private int[] m_StatusSupprtNo = new int[STATUS_CHNAGE_MAX];
    /**ステータス変更番号[なし、攻撃力、防御力]*/
    private int[] m_StatusChange = new int[STATUS_CHNAGE_MAX];
    /**ステータス変更の残り時間[秒、0以下：パッシブ]*/
    private float[] m_StatusChangeTime = new float[STATUS_CHNAGE_MAX];
    /**ステータス変更値*/
    private float[] m_StatusChangeValue = new float[STATUS_CHNAGE_MAX];
    /**ユニットタイプ*/
    private TYPE m_Type;
    /**攻撃スキル*/
    private Skill m_AttackSkill;
    /**攻撃スキル2段目(攻撃速度が1.0以上のユニット)*/
    private Skill m_ComboSkill;
    /**走り攻撃スキル*/
    private Skill m_RunAttackSkill;
    /**ガードスキル*/
    private Skill m_GardSkill;
    /**回復スキル*/
    private Skill m_HealSkill;
    /**固有スキル*/
    private Skill m_SpecialSkill;
    /**リーダースキル*/
    private Skill m_LeaderSkill;
    /**大技*/
    private Skill m_BigSpecialSkill;
    /**武器スキル*/
    private Skill m_WeaponSkill;
    /**現在使用中スキル*/
    private Skill m_NowSkill;
    /**リーダースキルが使用されたかどうか*/
    private bool m_LeaderSkillActivate;
    /**顔の向き*/
    private LOOK m_Look;

    /*********************************************
	 * プロパティ
	 **/
	public int MaxHitPoint
	{
		// The setter stores any value with no clamp, and changing MaxHitPoint leaves HitPoint as
		// it is. SetStatusChangeAdd and ResetStatusChange change it through this property.
		get{ return m_MaxHitPoint; }
		set
		{
			this.m_MaxHitPoint = value;
		}
	}
	public int HitPoint
	{
		// HitPoint is neither capped at MaxHitPoint nor floored at 0 here.
		get{ return m_HitPoint; }
		set
		{
			this.m_HitPoint = value;
		}
	}
	public int Attack
	{
		get{ return m_Attack; }
		set
		{
			this.m_Attack = value;
		}
	}
	public int Defense
	{
		get{ return m_Defense; }
		set
		{
			this.m_Defense = value;
		}
	}
	public float ActionSpeed
	{
		get{ return m_ActionSpeed; }
		set
		{
			this.m_ActionSpeed = value;
		}
	}
	public float MoveSpeed
	{
		get{ return m_MoveSpeed; }
		set
		{
			this.m_MoveSpeed = value;
		}
	}
	public float SpGauge
	{
		get{ return m_SpGauge; }
		set
		{
			this.m_SpGauge = value;
		}
	}
	public int SpStock
	{
		get{ return m_SpStock; }
		set
		{
			this.m_SpStock = value;
		}
	}
	public float SpGaugecharge
	{
		get{ return m_SpGaugecharge; }
		set
		{
			this.m_SpGaugecharge = value;
		}
	}
	public float Resistance
	{
		get{ return m_Resistance; }
		set
		{
			this.m_Resistance = value;
		}
	}
	public float DamageCut
	{
		get{ return m_DamageCut; }
		set
		{
			this.m_DamageCut = value;
		}
	}
	public float Critical
	{
		get{ return m_Critical; }
		set
		{
			this.m_Critical = value;
		}
	}
	public float CriticalDamage
	{
		get{ return m_CriticalDamage; }
		set
		{
			this.m_CriticalDamage = value;
		}
	}
	public float UnitSize
	{
		get{ return m_UnitSize; }
		set
		{
			this.m_UnitSize = value;
		}
	}
	public float ColliderRadius
	{
		get{ return m_ColliderRadius; }
		set
		{
			this.m_ColliderRadius = value;
		}
	}
	public float ColliderHeight
	{
		get{ return m_ColliderHeight; }
		set
		{
			this.m_ColliderHeight = value;
		}
	}

	public float SpDamage
	{
		get{ return m_SpDamage; }
		set
		{
			this.m_SpDamage = value;
		}
	}

	public int PoizonHp
	{
		get{ return m_PoizonHp; }
		set
		{
			this.m_PoizonHp = value;
		}
	}
	public int HeatHp
	{
		get{ return m_HeatHp; }
		set
		{
			this.m_HeatHp = value;
		}
	}
	public int CurseHp
	{
		get{ return m_CurseHp; }
		set
		{
			this.m_CurseHp = value;
		}
	}
	public float BlindPara
	{
		get{ return m_BlindPara; }
		set
		{
			this.m_BlindPara = value;
		}
	}
	public int RegenHp
	{
		get{ return m_RegenHp; }
		set
		{
			this.m_RegenHp = value;
		}
	}
	public int HolyHp
	{
		get{ return m_HolyHp; }
		set
		{
			this.m_HolyHp = value;
		}
	}
	public int HappinessHp
	{
		get{ return m_HappinessHp; }
		set
		{
			this.m_HappinessHp = value;
		}
	}
	public float RiesHp
	{
		get{ return m_RiesHp; }
		set
		{
			this.m_RiesHp = value;
		}
	}
	public float GainSp
	{
		get{ return m_GainSp; }
		set
		{
			this.m_GainSp = value;
		}
	}
    public float RevengeDamage {
        get{ return m_RevengeDamage; }
        set{ this.m_RevengeDamage = value; }
    }
    public int RevengeTatalHp {
        get { return m_RevengeTatalHp; }
        set { this.m_RevengeTatalHp = value; }
    }

    public int BarrierPower
	{
		get{ return m_BarrierPower; }
		set
		{
			this.m_BarrierPower = value;
		}
	}
	public float WindPara
	{
		get{ return m_WindPara; }
		set
		{
			this.m_WindPara = value;
		}
	}
	public int PoizonDamageUp
	{
		get{ return m_PoizonDamageUp; }
		set
		{
			this.m_PoizonDamageUp = value;
		}
	}
	public int HeatDamageUp
	{
		get{ return m_HeatDamageUp; }
		set
		{
			this.m_HeatDamageUp = value;
		}
	}
	public int CurseDamageUp
	{
		get{ return m_CurseDamageUp; }
		set
		{
			this.m_CurseDamageUp = value;
		}
	}
    public bool Gard
    {
        get { return m_Gard; }
        set { this.m_Gard = value; }
    }
	public int HateTegetObjectID
	{
		get{ return m_HateTegetObjectID; }
		set
		{
			this.m_HateTegetObjectID = value;
		}
	}
    public TYPE Type
    {
        get { return m_Type; }
        set { this.m_Type = value; }
    }
    public bool LeaderSkillActivate {
        get { return m_LeaderSkillActivate; }
        set { this.m_LeaderSkillActivate = value; }
    }
    /// <summary>
    /// These return the live arrays, not copies. Writing an element through them changes this
    /// unit's state directly, bypassing the set methods and the change-slot bookkeeping.
    /// </summary>
    public bool[] GoodState{ get{return m_GoodState;} }
    public bool[] BadState{ get{return m_BadState;} }
    public int[] StatusChange{ get{return m_StatusChange;} }

    /** ステータスデータ初期化 */
    public void DataInit(){
        // Clears fields in place. The arrays keep their instances, so references taken earlier
        // through GoodState, BadState or StatusChange see the cleared values. Applied changes are
        // not subtracted first; every stat is simply overwritten.
        m_MaxHitPoint = 0;
        m_HitPoint = 0;
        m_Attack = 0;
        m_Defense = 0;
        m_MoveSpeed = 0f;
        m_ActionSpeed = 0f;
        m_SpGauge = 0f;
        m_SpStock = 0;
        m_SpGaugecharge = 0f;
        m_Resistance = 0f;
        m_DamageCut = 0f;
        m_SpDamage = 0f;
        m_Critical = 0f;
        m_CriticalDamage = 0f;
        m_UnitSize = 0f;
        m_ColliderRadius = 0f;
        m_ColliderHeight = 0f;
        for (int i=0;i<6;++i){m_ElementLevel[i] = 0;}
        for (int i=0;i<17;++i) {
            m_BadStateTime[i] = 0;
            m_BadState[i] = false;
        }
        for (int i=0;i<17;++i) {
            m_GoodState[i] = false;
            m_GoodStateTime[i] = 0;
        }
        for (int i=0;i<STATUS_CHNAGE_MAX;++i) {
            m_StatusSupprtNo[i] = 0;
            m_StatusChange[i] = 0;
            m_StatusChangeTime[i] = 0;
            m_StatusChangeValue[i] = 0;
        }
        m_PoizonHp = 0;
        m_HeatHp = 0;
        m_CurseHp = 0;
        // BlindPara starts at 100 while the other numeric stats start at 0; change number 32 adds
        // to and subtracts from this base.
        m_BlindPara = 100f;
        m_RegenHp = 0;
        m_HolyHp = 0;
        m_HappinessHp = 0;
        m_RiesHp = 0;
        m_GainSp = 0;
        m_RevengeDamage = 0f;
        m_RevengeTatalHp = 0;
        m_BarrierPower = 0;
        m_WindPara = 0f;
        m_PoizonDamageUp = 0;
        m_HeatDamageUp = 0;
        m_CurseDamageUp = 0;
        m_Gard = false;
        m_HateTegetObjectID = 0;
        // Type returns to CHARACTER_UNIT and every skill reference to null, so a unit of any other
        // type must have these assigned again after DataInit.
        m_Type = TYPE.CHARACTER_UNIT;
        m_AttackSkill = null;
        m_ComboSkill = null;
        m_RunAttackSkill = null;
        m_GardSkill = null;
        m_HealSkill = null;
        m_SpecialSkill = null;
        m_LeaderSkill = null;
        m_BigSpecialSkill = null;
        m_WeaponSkill = null;
        m_NowSkill = null;
        m_LeaderSkillActivate = false;
        m_Look = LOOK.LEFT;
    }

    /** 属性レベル取得 */
    public int GetElementLevel( int no )
    {
        // no runs from 0 to 5. Change numbers 18 to 22 use indices 1 to 5 and never touch index 0.
        return m_ElementLevel [no];
    }

    /** 属性レベル加算 */
    public void AddElementLevel( int no, int add )
    {
        // The level has no bounds: adding −2 to a level of 1 gives −1, so the 1~5 range in the
        // field comment is kept only by callers.
        m_ElementLevel [no] += add;
    }

    /** ステータス永続変更状態かを調べる */
    public bool GetStatusChangeForever( int st, int no )
    {
        // 変更があるか
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ) {
            // A slot matches only when its change number equals no, its support number equals st,
            // and its remaining time is below 0. A slot whose time is exactly 0 is not counted as
            // permanent here.
            if (no != m_StatusChange [i])
                continue;
            // 対応番号と一致するか
            if (st != m_StatusSupprtNo [i])
                continue;
            // 永続（０秒以下）か
            if (0f <= m_StatusChangeTime [i])
                continue;
            return true;
        }

        return false;
    }

    /** ステータス変更セット(加算式) */
    public bool SetStatusChangeAdd( int st, int no, float time, float val )
    {
        // Takes the first slot whose change number is 0 or less. Slots are never packed, so a
        // freed slot in the middle is reused before any later one.
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ) {
            // ステータス領域があるか
            if ( 0 < m_StatusChange [i] )
                continue;

            //引数確認
            switch (no) {
                // The stat changes at once. Int stats take (int)val, which truncates toward zero:
                // val 25.7 on Attack adds 25 while the slot records 25.7, and ResetStatusChange
                // later subtracts (int)25.7 = 25. A number not listed here changes nothing.
                case 3:    //HP
                    this.MaxHitPoint += (int)val;
                    break;
                case 1:    //攻撃力
                    this.Attack += (int)val;
                    break;
                case 2:    //防御力
                    this.Defense += (int)val;
                    break;
                case 5: //移動速度
                    this.MoveSpeed += val;
                    break;
                case 6: //行動速度
                    this.ActionSpeed += val;
                    break;
                case 17: //ダメージカット
                    this.DamageCut += val;
                    break;
                case 24: //状態異常抵抗力
                    this.Resistance += val;
                    break;
                case 25:    //ユニットサイズ
                    this.UnitSize += val;
                    break;
                case 13:    //SPゲージ
                    this.SpGaugecharge += val;
                    break;
                case 15:    //SP技発動ダメージ
                    this.SpDamage += val;
                    break;
                // Number 10 only takes a slot; SpStock is left as it is.
                case 10:    //SPストック数
                    break;
                case 11:    //クリティカル
                    this.Critical += val;
                    break;
                case 12:    //クリティカルダメージ
                    this.CriticalDamage += val;
                    break;
                // Numbers 1 and 28 both change Attack, so GetStatusNumberValue(1) does not include
                // changes recorded under 28.
                case 28:    //攻撃力
                    this.Attack += (int)val;
                    break;
                case 29:    //毒ダメージ,
                    this.PoizonHp += (int)val;
                    break;
                case 30:    //鼓舞ダメージ
                    this.HeatHp += (int)val;
                    break;
                case 31:    //呪いダメージ
                    this.CurseHp += (int)val;
                    break;
                case 32:    //混乱率
                    this.BlindPara += val;
                    break;
                case 33:    //リジェネ回復,
                    this.RegenHp += (int)val;
                    break;
                case 34:    //聖域回復
                    this.HolyHp += (int)val;
                    break;
                case 35:    //幸せ回復
                    this.HappinessHp += (int)val;
                    break;
                case 36:    //抵抗値,
                    this.RiesHp += val;
                    break;
                case 37:    //獲得SP値
                    this.GainSp += val;
                    break;
                case 27:    //やり返し
                    this.RevengeDamage += val;
                    break;
                case 38:    //バリア,
                    this.BarrierPower += (int)val;
                    break;
                case 39:    //暗黒の波動
                    this.WindPara += val;
                    break;
                case 40:    // 毒ダメージ増減
                    this.PoizonDamageUp += (int)val;
                    break;
                case 41:    // 鼓舞ダメージ増減,
                    this.HeatDamageUp += (int)val;
                    break;
                case 42:    // 呪いダメージ増減
                    this.CurseDamageUp += (int)val;
                    break;
                    //耐性バフ、デバフ
                case 18:
                    // Numbers 18 to 22 map to element indices 1 to 5 in order; for example, number
                    // 20 adds val to element 3.
                    AddElementLevel (1, (int)val);
                    break;
                case 19:
                    AddElementLevel (2, (int)val);
                    break;
                case 20:
                    AddElementLevel (3, (int)val);
                    break;
                case 21:
                    AddElementLevel (4, (int)val);
                    break;
                case 22:
                    AddElementLevel (5, (int)val);
                    break;
            }
            // 変更登録
            this.m_StatusSupprtNo [i] = st;
            // The change is recorded even when the switch ignored its number. A no of 0 or less
            // leaves the slot looking free, so the next call can take the same slot again.
            this.m_StatusChange [i] = no;
            this.m_StatusChangeTime [i] = time;
            this.m_StatusChangeValue [i] = val;
            // Returns after the first free slot, so one call fills exactly one slot.
            return true;
        }
        // All 30 slots hold a change, so nothing is applied and the caller gets false.
        return false;
    }

    /** ステータスを元に戻す */
    public void ResetStatusChange( int no )
    {
        // no is a slot index from 0 to 29, not a change number. A slot with a negative time is
        // left untouched, both its stat and its record, and this is what keeps permanent changes
        // alive through ResetStatus and ResetBadStatus.
        if ( 0f > m_StatusChangeTime[no] )
            return;

        // 変更の取消
        switch (m_StatusChange[no]) {
            // Each case subtracts with the same cast its add used, so int stats lose exactly what
            // was added to them.
            case 3:    //HP
                this.MaxHitPoint -= (int)m_StatusChangeValue[no];
                break;
            case 1:    //攻撃力
                this.Attack -= (int)m_StatusChangeValue[no];
                break;
            case 2:    //防御力
                this.Defense -= (int)m_StatusChangeValue[no];
                break;
            case 5: //移動速度
                this.MoveSpeed -= m_StatusChangeValue[no];
                break;
            case 6: //行動速度
                this.ActionSpeed -= m_StatusChangeValue[no];
                break;
            case 17: //ダメージカット
                this.DamageCut -= m_StatusChangeValue[no];
                break;
            case 24: //状態異常抵抗力
                this.Resistance -= m_StatusChangeValue[no];
                break;
            case 25:    //ユニットサイズ
                this.UnitSize -= m_StatusChangeValue[no];
                break;
            case 13:    //SPゲージ
                this.SpGaugecharge -= m_StatusChangeValue[no];
                break;
            case 15:    //SP技発動ダメージ
                this.SpDamage -= m_StatusChangeValue[no];
                break;
            case 10:    //SPストック数
                break;
            case 11:    //クリティカル
                this.Critical -= m_StatusChangeValue[no];
                break;
            case 12:    //クリティカルダメージ
                this.CriticalDamage -= m_StatusChangeValue[no];
                break;
            case 28:    //攻撃力
                this.Attack -= (int)m_StatusChangeValue[no];
                break;
            case 29:    //毒ダメージ,
                this.PoizonHp -= (int)m_StatusChangeValue[no];
                break;
            case 30:    //鼓舞ダメージ
                this.HeatHp -= (int)m_StatusChangeValue[no];
                break;
            case 31:    //呪いダメージ
                this.CurseHp -= (int)m_StatusChangeValue[no];
                break;
            case 32:    //混乱率
                this.BlindPara -= m_StatusChangeValue[no];
                break;
            case 33:    //リジェネ回復,
                this.RegenHp -= (int)m_StatusChangeValue[no];
                break;
            case 34:    //聖域回復
                this.HolyHp -= (int)m_StatusChangeValue[no];
                break;
            case 35:    //幸せ回復
                this.HappinessHp -= (int)m_StatusChangeValue[no];
                break;
            case 36:    //抵抗値,
                this.RiesHp -= m_StatusChangeValue[no];
                break;
            case 37:    //獲得SP値
                this.GainSp -= m_StatusChangeValue[no];
                break;
            case 27:    //やり返し
                this.RevengeDamage -= m_StatusChangeValue[no];
                break;
            // Numbers 38 and 10 clear the slot without changing any stat, so BarrierPower keeps
            // whatever SetStatusChangeAdd added to it.
            case 38:    //バリア
                break;
            case 39:    //暗黒の波動
                this.WindPara -= m_StatusChangeValue[no];
                break;
            case 40:    // 毒ダメージ増減
                this.PoizonDamageUp -= (int)m_StatusChangeValue[no];
                break;
            case 41:    // 鼓舞ダメージ増減,
                this.HeatDamageUp -= (int)m_StatusChangeValue[no];
                break;
            case 42:    // 呪いダメージ増減
                this.CurseDamageUp -= (int)m_StatusChangeValue[no];
                break;
                //耐性バフ、デバフ
            case 18:
                AddElementLevel (1, -(int)m_StatusChangeValue[no]);
                break;
            case 19:
                AddElementLevel (2, -(int)m_StatusChangeValue[no]);
                break;
            case 20:
                AddElementLevel (3, -(int)m_StatusChangeValue[no]);
                break;
            case 21:
                AddElementLevel (4, -(int)m_StatusChangeValue[no]);
                break;
            case 22:
                AddElementLevel (5, -(int)m_StatusChangeValue[no]);
                break;
        }
        // 変更の削除
        m_StatusSupprtNo[no] = 0;
        // Zeroing the change number frees the slot for SetStatusChangeAdd. On an already empty
        // slot, no case matches and zeros are simply written again.
        m_StatusChange[no] = 0;
        m_StatusChangeTime[no] = 0;
        m_StatusChangeValue[no] = 0;
    }

    /** 指定したステータスを元に戻す */
    public void ResetStatusNumber( int no )
    {
        // no here is a change number. Every slot holding it is undone, except permanent ones,
        // which ResetStatusChange skips.
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ){
            if ( m_StatusChange[i] == no ) {
                ResetStatusChange (i);
            }
        }
    }

    /** 指定したステータス変更値取得 */
    public float GetStatusNumberValue( int no )
    {
        // Sums the recorded values of every slot with this change number, permanent or not: slots
        // holding 10 and −4 under number 2 give 6. The result is 0 when no slot matches.
        float val = 0.0f;
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ){
            if ( m_StatusChange[i] == no ) {
                val += m_StatusChangeValue[i];
            }
        }
        return val;
    }

    /** ステータス残り時間設定 */
    public void SetStatusChangeTime( int no, float time )
    {
        // no is a slot index. A negative time makes the slot permanent for every reset method; a
        // time of 0 or more lets the resets undo it.
        m_StatusChangeTime [no] = time;
    }

    /** ステータス変更番号取得 */
    public int GetStatusChange( int no ){return m_StatusChange [no];}
    /** ステータス残り時間取得 */
    public float GetStatusChangeTime( int no ){return m_StatusChangeTime [no];}
    /** ステータス変更値取得 */
    public float GetStatusChangeValue( int no ){return m_StatusChangeValue [no];}

    /** 良状態設定 */
    public void SetGoodState( int no, bool sw ){m_GoodState[no] = sw;}
    /** 良状態取得 */
    public bool GetGoodState( int no ){return m_GoodState[no];}
    /** 悪状態設定 */
    public void SetBadState( int no, bool sw ){m_BadState[no] = sw;}
    /** 悪状態取得 */
    public bool GetBadState( int no ){return m_BadState[no];}
    /** 良状態持続時間設定 */
    public void SetGoodStateTime( int no, float time ){m_GoodStateTime[no] = time;}
    /** 良状態持続時間取得 */
    public float GetGoodStateTime( int no ){return m_GoodStateTime[no];}
    /** 悪状態持続時間設定 */
    public void SetBadStateTime( int no, float time ){m_BadStateTime[no] = time;}
    /** 悪状態持続時間取得 */
    public float GetBadStateTime( int no ){return m_BadStateTime[no];}

    /** 永続以外のバッドステータスを解除 */
    public void ResetBadStatus() {
        // Index 9 is kept, and so is any state whose time is negative; every other state loses
        // both its flag and its time.
        for ( int i=0;i<17;i++ ) {
            if (i == 9)
                continue;
            if (0f > m_BadStateTime [i])
                continue;
            m_BadStateTime [i] = 0.0f;
            m_BadState [i] = false;
        }

        // ステータスを戻す
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ) {
            // Here the test is on the value, not the time. Slots whose recorded value is below 0
            // go to ResetStatusChange, which still keeps those with a negative time. Slots with a
            // positive value stay applied.
            if (0f > m_StatusChangeValue [i]) {
                ResetStatusChange (i);
            }
        }
    }

    /** ステータスの変動を元に戻す */
    public void ResetStatus()
    {
        // 永続以外のバッドステータスを無効にする
        for ( int i=0;i<17;i++ ) {
            if (i == 9)
                continue;
            if (0f > m_BadStateTime [i])
                continue;
            m_BadState [i] = false;
            m_BadStateTime [i] = 0.0f;
        }
        // 永続以外の良状態を無効にする
        for ( int i=0;i<17;i++ ) {
            // Good states have no index excluded; only a negative time keeps one.
            if (0f > m_GoodStateTime [i])
                continue;
            m_GoodState [i] = false;
            m_GoodStateTime [i] = 0.0f;
        }

        // ステータスを戻す
        for ( int i=0; i<STATUS_CHNAGE_MAX; i++ ) {
            // Every slot is passed on regardless of the sign of its value, so, unlike
            // ResetBadStatus, all non-permanent changes are undone.
            ResetStatusChange (i);
        }
    }

    /** バッドスティタスを受けたか */
    public bool GetHitBadStatus()
    {
        // 悪状態確認
        for ( int c=0; c<17; c++ ) {
            // Index 9 does not count here, so a unit with only that state set gets nothing from
            // this loop.
            if (c == 9)
                continue;
            if (m_BadState [c])
                return true;
        }

        // ステータス変更確認
        for( int c=0; c<STATUS_CHNAGE_MAX; c++ ) {
            // Any slot with a negative recorded value counts, including permanent ones. Free slots
            // hold 0 and never count.
            if (0.0f > m_StatusChangeValue [c])
                return true;
        }
        return false;
    }


    /** 攻撃スキル */
    public Skill AttackSkill
    {
        // Skill references are stored as given; null is allowed and is what DataInit sets.
        get { return m_AttackSkill; }
        set { this.m_AttackSkill = value; }
    }
    /** 攻撃スキル2段目(攻撃速度が1.0以上のユニット)*/
    public Skill ComboSkill {
        get { return m_ComboSkill; }
        set { m_ComboSkill = value; }
    }

    /** 走り攻撃スキル */
    public Skill RunAttackSkill
    {
        get { return m_RunAttackSkill; }
        set { this.m_RunAttackSkill = value; }
    }
    /** ガードスキル */
    public Skill GardSkill
    {
        get { return m_GardSkill; }
        set { this.m_GardSkill = value; }
    }
    /** 回復スキル */
    public Skill HealSkill
    {
        get { return m_HealSkill; }
        set { this.m_HealSkill = value; }
    }
    /** 固有スキル */
    public Skill SpecialSkill
    {
        get { return m_SpecialSkill; }
        set { this.m_SpecialSkill = value; }
    }
    /** リーダースキル */
    public Skill LeaderSkill
    {
        get { return m_LeaderSkill; }
        set { this.m_LeaderSkill = value; }
    }
    /** 大技 */
    public Skill BigSpecialSkill
    {
        get { return m_BigSpecialSkill; }
        set { this.m_BigSpecialSkill = value; }
    }
    /** 武器スキル */
    public Skill WeaponSkill
    {
        get { return m_WeaponSkill; }
        set { this.m_WeaponSkill = value; }
    }
    /** 現在使用中スキル */
    public Skill NowSkill
    {
        // Apart from this setter, only DataInit changes NowSkill here.
        get { return m_NowSkill; }
        set { this.m_NowSkill = value; }
    }

    /** 向き */
    public LOOK Look {
        get { return m_Look; }
        set { m_Look = value; }
    }
}
