/*
 * Defines the skill master record: a row object that takes its values through one long constructor
 * and exposes them through read-only properties, plus static helpers that map it to the mst_skills
 * SQLite table. The static constructor declares the columns once and builds a single shared
 * SQLiteTableUtil, and CreateTable, DropTable, ImportTable and FindByCode all go through it.
 * ImportTable flattens each record into a positional object array, while FindByCode rebuilds a
 * record by reading each column by name. The MstSkillSpecial property looks up the linked
 * special-skill record through another master class and caches it on the instance.
 */
using System;using System.Collections.Generic;using System.Collections;
/// <summary>
/// MstSkill class
/// </summary>
public class MstSkill : UnityAssetBundleBase
{
	/// <summary>
	/// Set once by its initializer and never changed; ToString prints it first, ahead of the
	/// record's own fields.
	/// </summary>
	public static readonly string PluralName = "MstSkills";
	/// <summary>
	/// Initializes a new instance of the <see cref="MstSkill"/> class.
	/// </summary>
	/// <param name="code">Code.</param>
	/// <param name="name">Name.</param>
	/// <param name="description">Description.</param>
	/// <param name="skill_type">Skill type.</param>
	/// <param name="level">Level.</param>
	/// <param name="bind_skill_code">Bind skill code.</param>
	/// <param name="effect_type">Effect type.</param>
	/// <param name="add_effect_type">Add effect type.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="probability">Probability.</param>
	/// <param name="target">Target.</param>
	/// <param name="mst_skill_special_code">Mst skill special code.</param>
	/// <param name="cond_who">Cond who.</param>
	/// <param name="cond_what">Cond what.</param>
	/// <param name="cond_value">Cond value.</param>
	/// <param name="cond_compare">Cond compare.</param>
	/// <param name="cond_reserve">Cond reserve.</param>
	/// <param name="param_type1">Param type1.</param>
	/// <param name="param_value1">Param value1.</param>
	/// <param name="param_type2">Param type2.</param>
	/// <param name="param_value2">Param value2.</param>
	/// <param name="param_type3">Param type3.</param>
	/// <param name="param_value3">Param value3.</param>
	/// <param name="param_type4">Param type4.</param>
	/// <param name="param_value4">Param value4.</param>
	/// <param name="param_type5">Param type5.</param>
	/// <param name="param_value5">Param value5.</param>
	/// <param name="param_type6">Param type6.</param>
	/// <param name="param_value6">Param value6.</param>
	/// <param name="series_rank">Series rank.</param>
	/// <param name="series_code">Series code.</param>
	/// <param name="evolved_master_code">Evolved master code.</param>
	/// <param name="bundle_category">Bundle category.</param>
	/// <param name="bundle_name">Bundle name.</param>
	/// <param name="bundle_version">Bundle version.</param>
	/// <param name="bundle_url">Bundle URL.</param>
	public MstSkill(string code, string name, string description, int skill_type, int level, string bind_skill_code, int effect_type, int add_effect_type, double duration, double probability, int target, string mst_skill_special_code, int series_rank, string series_code, string evolved_master_code, int cond_who, int cond_what, double cond_value, int cond_compare, string cond_reserve, int param_type1, string param_value1, int param_type2, string param_value2, int param_type3, string param_value3, int param_type4, string param_value4, int param_type5, string param_value5, int param_type6, string param_value6, int bundle_category, string bundle_name, int bundle_version, string bundle_url)
		: base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		// Code
		this.code = code;
		// Name
		this.name = name;
		// Description
		this.description = description;
		// Skill type
		this.skill_type = skill_type;
		// Level
		this.lv = level;
		// Bind skill code
		this.bind_skill_code = bind_skill_code;
		// Effect type
		this.effect_type = effect_type;
		// Add effect type
		this.add_effect_type = add_effect_type;
		// Duration
		this.duration = duration;
		// Probability
		this.probability = probability;
		// Target
		this.target = target;
		// Series_rank
		this.series_rank = series_rank;
		// Series_code
		this.series_code = series_code;
		// Evolved_master_code
		this.evolved_master_code = evolved_master_code;
		// Mst skill special code
		this.mst_skill_special_code = mst_skill_special_code;
		// Cond who
		this.cond_who = cond_who;
		// Cond what
		this.cond_what = cond_what;
		// Cond value
		this.cond_value = cond_value;
		// Cond compare
		this.cond_compare = cond_compare;
		// Cond reserve
		this.cond_reserve = cond_reserve;
		// Param type1
		this.param_type1 = param_type1;
		// Param value1
		this.param_value1 = param_value1;
		// Param type2
		this.param_type2 = param_type2;
		// Param value2
		this.param_value2 = param_value2;
		// Param type3
		this.param_type3 = param_type3;
		// Param value3
		this.param_value3 = param_value3;
		// Param type4
		this.param_type4 = param_type4;
		// Param value4
		this.param_value4 = param_value4;
		// Param type5
		this.param_type5 = param_type5;
		// Param value5
		this.param_value5 = param_value5;
		// Param type6
		this.param_type6 = param_type6;
		// Param value6
		this.param_value6 = param_value6;
	}

	/** ヌルデータ用 */
	public static MstSkill NULL = new MstSkill(
		string.Empty // code
		, "---" // name
		, "---" // description
		, 0 // skill_type
		, 0 // level
		, string.Empty // bind_skill_code
		, 0 // effect_type
		, 0 // add_effect_type
		, 0.0 // duration
		, 0.0 // probability
		, 0 // target
		, string.Empty // mst_skill_special_code
		, 0 // series_rank
		, string.Empty // series_code
		, string.Empty // evolved_master_code
		, 0 // cond_who
		, 0 // cond_what
		, 0.0 // cond_value
		, 0 // cond_compare
		, string.Empty // cond_reserve
		, 0 // param_type1
		, string.Empty // param_value1
		, 0 // param_type2
		, string.Empty // param_value2
		, 0 // param_type3
		, string.Empty // param_value3
		, 0 // param_type4
		, string.Empty // param_value4
		, 0 // param_type5
		, string.Empty // param_value5
		, 0 // param_type6
		, string.Empty // param_value6
		, 0 // bundle_category
		, string.Empty // bundle_name
		, 0 // bundle_version
		, string.Empty // bundle_url
	);
	//-----------------------------------------------------------------------------
	#region インスタンス

	private string code;
	/// 文字列コード
	public string Code { get { return code; } }

	private string name;
	/// スキル名称
	public string Name { get { return name; } }

	private string description;
	/// スキル詳細
	public string Description { get { return description; } }

	private int skill_type;
	/// スキルタイプ
	public int SkillType { get { return skill_type; } }

	/// <summary>
	/// Backing field for Level; the constructor parameter and the table column are both named
	/// level, and only this field is called lv.
	/// </summary>
	private int lv;
	/// スキルレベル
	public int Level { get { return lv; } }

	private string bind_skill_code;
	/// バインドスキルコード
	public string BindSkillCode { get { return bind_skill_code; } }

	private int effect_type;
	/// スキル効果値は自身ステータス値か
	public int EffectType { get { return effect_type; } }

	private int add_effect_type;
	/// スキル効果種別
	public int AddEffectType { get { return add_effect_type; } }

	/// <summary>
	/// Duration and probability are doubles that ImportTable writes as invariant-culture text, so
	/// 1.5 becomes "1.5" even under a culture that uses a comma as the decimal separator;
	/// FindByCode reads them back with GetDouble.
	/// </summary>
	private double duration;
	/// スキル効果時間
	public double Duration { get { return duration; } }

	private double probability;
	/// スキル効果確率
	public double Probability { get { return probability; } }

	private int target;
	/// スキル効果タイミング
	public int Target { get { return target; } }


	/// <summary>
	/// Key that the MstSkillSpecial property uses to fetch the linked record; it is the only field
	/// this class uses to look up another record.
	/// </summary>
	private string mst_skill_special_code;
	/// スキル特殊データコード
	public string MstSkillSpecialCode { get { return mst_skill_special_code; } }


	/// <summary>
	/// cond_who, cond_what, cond_value, cond_compare and cond_reserve have no access modifier, so
	/// they are private like the fields above.
	/// </summary>
	int cond_who;
	/// スキル発動条件対象
	public int CondWho { get { return cond_who; } }

	int cond_what;
	/// スキル発動条件種類
	public int CondWhat { get { return cond_what; } }

	double cond_value;
	/// スキル発動条件値
	public double CondValue { get { return cond_value; } }

	int cond_compare;
	/// スキル発動条件比較タイプ
	public int CondCompare { get { return cond_compare; } }
	
	string cond_reserve;
	/// スキル発動条件予約
	public string CondReserve { get { return cond_reserve; } }

	/// <summary>
	/// The six param_typeN/param_valueN pairs each join an integer type to a string value; the
	/// string is stored and returned as given, with no parsing in this class.
	/// </summary>
	int param_type1;
	/// スキルパラメータタイプ1
	public int ParamType1 { get { return param_type1; } }

	string param_value1;
	/// スキルパラメータ値1
	public string ParamValue1 { get { return param_value1; } }

	int param_type2;
	/// スキルパラメータタイプ2
	public int ParamType2 { get { return param_type2; } }

	string param_value2;
	/// スキルパラメータ値2
	public string ParamValue2 { get { return param_value2; } }

	int param_type3;
	/// スキルパラメータタイプ3
	public int ParamType3 { get { return param_type3; } }

	string param_value3;
	/// スキルパラメータ値3
	public string ParamValue3 { get { return param_value3; } }

	int param_type4;
	/// スキルパラメータタイプ4
	public int ParamType4 { get { return param_type4; } }

	string param_value4;
	/// スキルパラメータ値4
	public string ParamValue4 { get { return param_value4; } }

	int param_type5;
	/// スキルパラメータタイプ5
	public int ParamType5 { get { return param_type5; } }

	string param_value5;
	/// スキルパラメータ値5
	public string ParamValue5 { get { return param_value5; } }

	int param_type6;
	/// スキルパラメータタイプ6
	public int ParamType6 { get { return param_type6; } }

	string param_value6;
	/// スキルパラメータ値6
	public string ParamValue6 { get { return param_value6; } }

	/// <summary>
	/// series_rank, series_code and evolved_master_code come after mst_skill_special_code here and
	/// in the constructor's parameters, but before it in the column list and in the import array.
	/// </summary>
	int series_rank;
	public int Series_rank { get { return series_rank; } }

	string series_code;
	public string Series_code { get { return series_code; } }

	string evolved_master_code;
	public string Evolved_master_code { get { return evolved_master_code; } }

    #endregion インスタンス
    //-----------------------------------------------------------------------------

    /// <summary>
    /// マスタスキル効果値参照スキルを取得
    /// </summary>
    MstSkillSpecial m_mstSkillSpecial;
    /// <summary>
    /// Loads the linked record on first access and keeps it on this instance. Because the cache
    /// test is a null check, a lookup that returns null is repeated on every later access. Any
    /// exception from MstSkillSpecial.FindByCode reaches the caller of this getter.
    /// </summary>
    public MstSkillSpecial MstSkillSpecial {
        get {
            if (m_mstSkillSpecial == null) {
                m_mstSkillSpecial = MstSkillSpecial.FindByCode(mst_skill_special_code);
            }
            return m_mstSkillSpecial;
        }
    }

	//-----------------------------------------------------------------------------
	#region ユーティリティ
	public override string ToString()
	{
		// The format has 33 placeholders, {0} to {32}, matched one for one by the arguments below.
		// The bundle values from the base class are not included. Adding a field means adding a
		// placeholder and an argument at the same position.
		return string.Format("[MstSkill: PluralName={0}, code={1}, name={2}, description={3}, skill_type={4}, lv={5}, bind_skill_code={6}, effect_type={7}, add_effect_type={8}, duration={9}, probability={10}, target={11}, mst_skill_special_code={12}, series_rank={13}, series_code={14}, evolved_master_code={15}, cond_who={16}, cond_what={17}, cond_value={18}, cond_compare={19}, cond_reserve={20}, param_type1={21}, param_value1={22}, param_type2={23}, param_value2={24}, param_type3={25}, param_value3={26}, param_type4={27}, param_value4={28}, param_type5={29}, param_value5={30}, param_type6={31}, param_value6={32}]"
			, PluralName
			, code
			, name
			, description
			, skill_type
			, lv
			, bind_skill_code
			, effect_type
			, add_effect_type
			, duration
			, probability
			, target
			, mst_skill_special_code
			, series_rank
			, series_code
			, evolved_master_code
			, cond_who
			, cond_what
			, cond_value
			, cond_compare
			, cond_reserve
			, param_type1
			, param_value1
			, param_type2
			, param_value2
			, param_type3
			, param_value3
			, param_type4
			, param_value4
			, param_type5
			, param_value5
			, param_type6
			, param_value6
		);
	}
	#endregion ユーティリティ
	//-----------------------------------------------------------------------------

	//-----------------------------------------------------------------------------
	#region テーブル操作用
	// テーブルに作成するカラムの情報
	static private List<SQLiteTableUtil<MstSkill>.ColumnInfo> m_columnInfoList;
	// テーブル操作用ユーティリティ
	static private SQLiteTableUtil<MstSkill> m_table;
	
	/// <summary>
	/// Runs once before the class is first used. Static field initializers such as NULL run before
	/// this body, so m_table is still null while NULL is built; the instance constructor only
	/// assigns fields and never touches it.
	/// </summary>
	static MstSkill()
	{
		// テーブル名
		string tableName = "mst_skills";
		
		// テーブルに作成するカラムの情報
		m_columnInfoList = new List<SQLiteTableUtil<MstSkill>.ColumnInfo>();
		// code is the only column flagged IsPrimaryKey, and it is the value FindByCode passes to
		// the table helper.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text, IsPrimaryKey = true });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "name", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "description", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "skill_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		// The column is named level while the field is lv; FindByCode reads it back under this
		// name.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "level", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "bind_skill_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "effect_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "add_effect_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		// Duration, probability and cond_value are declared Double; ImportTable hands them over as
		// invariant-culture strings, which the REAL columns store as numbers.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "duration", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "probability", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "target", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		// ImportTable's array follows this column order, in which series_rank, series_code and
		// evolved_master_code come before mst_skill_special_code.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "series_rank", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "series_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "evolved_master_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "mst_skill_special_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "cond_who", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "cond_what", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "cond_value", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "cond_compare", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "cond_reserve", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		// Each param_typeN column is Integer and each param_valueN column is Text, matching the
		// field types.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type1", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value1", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type2", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value2", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type3", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value3", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type4", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value4", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type5", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value5", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_type6", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "param_value6", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		// The four bundle columns come last and hold the base-class values, which ImportTable
		// reads through the inherited BundleCategory, BundleName, BundleVersion and BundleUrl
		// properties.
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "bundle_category", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "bundle_name", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "bundle_version", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer });
		m_columnInfoList.Add(new SQLiteTableUtil<MstSkill>.ColumnInfo{ Name = "bundle_url", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text });

		// Built only after the list is complete; this one shared instance serves every static
		// method below.
		m_table = new SQLiteTableUtil<MstSkill>(tableName, m_columnInfoList);
	}

	/// <summary>
	/// テーブルを作成する
	/// </summary>
	public static void CreateTable()
	{
		// Delegates to the shared table helper, which holds the table name and the columns
		// declared above.
		m_table.CreateTable();
	}
	
	/// <summary>
	/// テーブルを破棄する
	/// </summary>
	public static void DropTable()
	{
		// Delegates to the same shared helper as CreateTable.
		m_table.DropTable();
	}
	
	/// <summary>
	/// テーブルにデータを登録する
	/// </summary>
	public static void ImportTable(MstSkill[] masterData, Action<float> progressFunc)
	{
		// Each record becomes an object array that carries no column names, so position alone
		// pairs each value with a column from the static constructor; keep the two lists in step.
		// The three doubles are passed as invariant-culture strings, and every other value is
		// passed as its own type. progressFunc is handed to the helper unchanged.
		m_table.ImportTable(
			masterData
			, (mst) =>
				{ return new object[] {
						mst.Code
						, mst.Name
						, mst.Description
						, mst.SkillType
						, mst.Level
						, mst.BindSkillCode
						, mst.EffectType
						, mst.AddEffectType
						, mst.Duration.ToString(System.Globalization.CultureInfo.InvariantCulture)
						, mst.Probability.ToString(System.Globalization.CultureInfo.InvariantCulture)
						, mst.Target
						, mst.Series_rank
						, mst.Series_code
						, mst.Evolved_master_code
						, mst.MstSkillSpecialCode
						, mst.CondWho
						, mst.CondWhat
						, mst.CondValue.ToString(System.Globalization.CultureInfo.InvariantCulture)
						, mst.CondCompare
						, mst.CondReserve
						, mst.ParamType1
						, mst.ParamValue1
						, mst.ParamType2
						, mst.ParamValue2
						, mst.ParamType3
						, mst.ParamValue3
						, mst.ParamType4
						, mst.ParamValue4
						, mst.ParamType5
						, mst.ParamValue5
						, mst.ParamType6
						, mst.ParamValue6
						, mst.BundleCategory
						, mst.BundleName
						, mst.BundleVersion
						, mst.BundleUrl
				}; }
			, progressFunc
			);
	}
	
	/// <summary>
	/// キーを指定してオブジェクトを返す
	/// </summary>
	public static MstSkill FindByCode(string code)
	{
		// Rebuilds the record by reading each column by name, so the constructor's different
		// parameter order does not matter here, and the three Double columns are read with
		// GetDouble. Only element [0] of the helper's result is returned, and any failure inside
		// the helper reaches the caller.
		return m_table.FindByCode( code, (qr) =>
			{ return new MstSkill(
					SQLiteTableUtil<MstSkill>.GetString(qr, "code")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "name")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "description")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "skill_type")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "level")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "bind_skill_code")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "effect_type")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "add_effect_type")
					, SQLiteTableUtil<MstSkill>.GetDouble(qr, "duration")
					, SQLiteTableUtil<MstSkill>.GetDouble(qr, "probability")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "target")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "mst_skill_special_code")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "series_rank")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "series_code")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "evolved_master_code")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_who")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_what")
					, SQLiteTableUtil<MstSkill>.GetDouble(qr, "cond_value")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_compare")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "cond_reserve")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type1")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value1")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type2")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value2")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type3")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value3")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type4")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value4")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type5")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value5")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type6")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "param_value6")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "bundle_category")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "bundle_name")
					, SQLiteTableUtil<MstSkill>.GetInteger(qr, "bundle_version")
					, SQLiteTableUtil<MstSkill>.GetString(qr, "bundle_url")
			); })[0];
	}
	#endregion テーブル操作用
	//-----------------------------------------------------------------------------
}
