/// <summary>
/// モンスターのパターン情報クラス
/// </summary>
public class AIPatten {

	/// <summary>
	/// 行動の種類（DefineList.AI_PATTEN_LIST、コンストラクタの確率と同じ順）
	/// </summary>
	public enum TYPE {
		NORMAL = (int)DefineList.AI_PATTEN_LIST.NOMAL,
		SEACH = (int)DefineList.AI_PATTEN_LIST.SEACH,
		ATTACK = (int)DefineList.AI_PATTEN_LIST.ATTACK,
		HELP = (int)DefineList.AI_PATTEN_LIST.HELP,
		DEFENCE = (int)DefineList.AI_PATTEN_LIST.DEFENSE,
		EVASION = (int)DefineList.AI_PATTEN_LIST.EVASION,
		HEAL = (int)DefineList.AI_PATTEN_LIST.HEAL,
		SPECIAL = (int)DefineList.AI_PATTEN_LIST.SPSKILL,
		MAX = (int)DefineList.AI_PATTEN_LIST.MAX
	}

	/// <summary>
	/// Odds are stored exactly as given, with no range check or normalisation; any rule about their
	/// total is up to the code that picks an action.
	/// </summary>
	private string m_Code = null;
	private int m_Normal = 0;
	private int m_Seach = 0;
	private int m_Attack = 0;
	private int m_Help = 0;
	private int m_Defence = 0;
	private int m_Evasionl = 0;
	private int m_Heal = 0;
	private int m_SpSkill = 0;

	/// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="code">コード</param>
    /// <param name="normal">通常確率</param>
    /// <param name="seach">索敵確率</param>
    /// <param name="attack">攻撃確率</param>
    /// <param name="help">支援確率</param>
    /// <param name="defence">防御確率</param>
    /// <param name="evasion">回避確率</param>
    /// <param name="heal">回復確率</param>
    /// <param name="skill">特殊スキル使用確率</param>
	public AIPatten(string code,
	                int normal,
	                int seach,
	                int attack,
	                int help,
	                int defence,
	                int evasion,
	                int heal,
	                int skill)
	{
		// Arguments arrive as normal, search, attack, help, defence, evasion, heal, skill; all are
		// ints, so swapping two still compiles. No setters exist, so values are fixed after
		// construction.
		m_Code = code;
		m_Normal = normal;
		m_Seach = seach;
		m_Attack = attack;
		m_Help = help;
		m_Defence = defence;
		m_Evasionl = evasion;
		m_Heal = heal;
		m_SpSkill = skill;
	}
	/// <summary>
    /// コードを取得
    /// </summary>
    /// <value>
    /// コード(string)
    /// </value>
	public string Code
	{
		get { return m_Code; }
	}
	/// <summary>
    /// 通常確率を取得
    /// </summary>
    /// <value>
    /// 通常確率(int)
    /// </value>
	public int Normal
	{
		get { return m_Normal; }
	}
	/// <summary>
    /// 攻撃確率を取得
    /// </summary>
    /// <value>
    /// 攻撃確率(int)
    /// </value>
	public int Attack
	{
		get { return m_Attack; }
	}
	/// <summary>
    /// 索敵確率を取得
    /// </summary>
    /// <value>
    /// 索敵確率(int)
    /// </value>
	public int Seach
	{
		get { return m_Seach; }
	}
	/// <summary>
	/// 支援確率を取得
	/// </summary>
	/// <value>
	/// 支援確率(int)
	/// </value>
	public int Help
	{
		get { return m_Help; }
	}
	/// <summary>
	/// 防御確率を取得
	/// </summary>
	/// <value>
	/// 防御確率(int)
	/// </value>
	public int Defence
	{
		get { return m_Defence; }
	}
	/// <summary>
	/// 回避確率を取得
	/// </summary>
	/// <value>
	/// 回避確率(int)
	/// </value>
	public int Evasionl
	{
		get { return m_Evasionl; }
	}
	/// <summary>
    /// 回復確率を取得
    /// </summary>
    /// <value>
    /// 回復確率(int)
    /// </value>
	public int Heal
	{
		get { return m_Heal; }
	}
	/// <summary>
    /// スキル使用確率を取得
    /// </summary>
    /// <value>
    /// スキル使用確率(int)
    /// </value>
	public int SpSkill
	{
		get { return m_SpSkill; }
	}
}
