using System;

/// <summary>
/// 攻撃属性データクラス
/// </summary>
public class AttributeData
{
    /// <summary>
    /// 敵の種別
    /// </summary>
    public enum ENEMY_TYPE
    {
        /// <summary>
        /// Values after NONE count up from 0 in declaration order, so inserting a member renumbers
        /// every later one; add new members at the end.
        /// </summary>
        NONE = 0,	/// 種別なし
        NORMAL,     /// ノーマル
        MID_BOSS,   /// 中ボス
        BOSS,       /// ボス
        PVP,		/// 対人戦
	}

    /// <summary>
    /// Only the constructors assign these and there are no setters, so an instance never changes
    /// once built.
    /// </summary>
    private int m_Job;
    private int m_Kind;
    private int m_Race;
    private int m_RareRank;
    private int m_Element;
    private int m_ElementLevel;
    private int m_Type;

	/// <summary>
	/// コンストラク
	/// </summary>
	/// <param name="job">攻撃者のジョブ(数値)</param>
	/// <param name="kind">攻撃者の種別(数値)</param>
	/// <param name="race">攻撃者の種族(数値)</param>
	/// <param name="rare">攻撃者のレア度(数値)</param>
	/// <param name="element">属性の種類(数値)</param>
	/// <param name="elementlv">属性のレベル(数値)</param>
	/// <param name="type">攻撃の種類(数値)近接or物理</param>
	public AttributeData(int job,
	                     int kind,
	                     int race,
	                     int rare,
	                     int element,
	                     int elementlv,
	                     int type)
	{
		m_Job = job;
		m_Kind = kind;
		m_Race = race;
		m_RareRank = rare;
		m_Element = element;
		m_ElementLevel = elementlv;
		m_Type = type;
	}

	/// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="attr">コピーを作成するAttributeDataのインスタンス</param>
    public AttributeData(AttributeData attr)
    {
        // Every field is an int, so the copy shares nothing with the source.
        this.m_Job = attr.m_Job;
        this.m_Kind = attr.m_Kind;
        this.m_Race = attr.m_Race;
        this.m_RareRank = attr.m_RareRank;
        this.m_Element = attr.m_Element;
        this.m_ElementLevel = attr.m_ElementLevel;
        this.m_Type = attr.m_Type;
    }

	/// <summary>
	/// ジョブの種類を取得
	/// </summary>
	/// <value>
	/// ジョブの種類(int)
	/// </value>
	public int Job
	{
		get { return m_Job; }
	}
	/// <summary>
	/// 種別を取得
	/// </summary>
	/// <value>
	/// 種別(int)
	/// </value>
	public int Kind
	{
		get { return m_Kind; }
	}
	/// <summary>
	/// 種族の種類を取得
	/// </summary>
	/// <value>
	/// 種族の種類(int)
	/// </value>
	public int Race
	{
		get { return m_Race; }
	}
	/// <summary>
	/// レア度を取得
	/// </summary>
	/// <value>
	/// レア度(int)
	/// </value>
	public int RareRank
	{
		get { return m_RareRank; }
	}
	/// <summary>
	/// 属性を取得
	/// </summary>
	/// <value>
	/// 属性(int)
	/// </value>
	public int Element
	{
		get { return m_Element; }
	}
	/// <summary>
	/// 属性レベルを取得
	/// </summary>
	/// <value>
	/// 属性レベル(int)
	/// </value>
	public int ElementLevel
	{
		get { return m_ElementLevel; }
	}
	/// <summary>
	/// 攻撃の種類を取得
	/// </summary>
	/// <value>
	/// 攻撃の種類(int)
	/// </value>
	public int Type
	{
		get { return m_Type; }
	}
	/// <summary>
	/// 文字列出力
	/// </summary>
	/// <returns>
	/// 文字列
	/// </returns>
    public override string ToString()
    {
        return String.Format("[AttributeData: m_Job={0}, m_Kind={1}, m_Race={2}, m_RareRank={3}, m_Element={4}, m_ElementLevel={5}, m_Type={6}]", 
		                     m_Job, m_Kind, m_Race, m_RareRank, m_Element, m_ElementLevel, m_Type);
    }
}
