/*
 * Holds one row of mst_skill_specials: a special effect with its invoke time window, its target
 * filters and six parameter slots. The static constructor lists the twenty-five columns.
 * FindByCode loads one row by its code through m_table and ToMstSkillSpecial, and each column is
 * then exposed unchanged through a read-only property. Nothing here evaluates the window, the
 * filters or the parameters; they are carried as read for other code to use. A new column has to
 * be added in four places kept in the same order: field, constructor parameter, column list and
 * mapper.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スキル特殊効果マスタ。MstSkill.MstSkillSpecialCode が指す行で、BattleData.GetSkillSpecialData が
/// Special に変換する。
/// </summary>
public class MstSkillSpecial
{
	/// <summary>
	/// code is the key column that FindByCode matches.
	/// </summary>
	private string code;
	private string name;
	private string description;
	/// <summary>
	/// Only stored and printed by ToString; nothing in this class branches on it.
	/// </summary>
	private int add_effect_type;
	/// <summary>
	/// Start and end of the invoke window, kept as text; this class never parses or compares them.
	/// </summary>
	private string invoke_start_at;
	private string invoke_end_at;
	/// <summary>
	/// This class applies none of these target filters; it only stores them.
	/// </summary>
	private int target_timeline_type;
	private string target_enemy_code;
	/// <summary>
	/// Kept as a single string; this class does not split it.
	/// </summary>
	private string target_quest_codes;
	private int target_enemy_family;
	private int target_enemy_species;
	private int target_element_type;
	private int target_effect_type;
	/// <summary>
	/// Six type/value pairs: each type is an int and each value is text, so a numeric value must be
	/// parsed by whatever reads it.
	/// </summary>
	private int param_type1;
	private string param_value1;
	private int param_type2;
	private string param_value2;
	private int param_type3;
	private string param_value3;
	private int param_type4;
	private string param_value4;
	private int param_type5;
	private string param_value5;
	private int param_type6;
	private string param_value6;

	/// <summary>
	/// Takes all twenty-five values by position, and many neighbouring parameters share a type.
	/// ToMstSkillSpecial must pass them in exactly this order, or values land in the wrong field
	/// without a compile error.
	/// </summary>
	public MstSkillSpecial(string code, string name, string description, int add_effect_type, string invoke_start_at, string invoke_end_at, int target_timeline_type, string target_enemy_code, string target_quest_codes, int target_enemy_family, int target_enemy_species, int target_element_type, int target_effect_type, int param_type1, string param_value1, int param_type2, string param_value2, int param_type3, string param_value3, int param_type4, string param_value4, int param_type5, string param_value5, int param_type6, string param_value6)
	{
		this.code = code;
		this.name = name;
		this.description = description;
		this.add_effect_type = add_effect_type;
		this.invoke_start_at = invoke_start_at;
		this.invoke_end_at = invoke_end_at;
		this.target_timeline_type = target_timeline_type;
		this.target_enemy_code = target_enemy_code;
		this.target_quest_codes = target_quest_codes;
		this.target_enemy_family = target_enemy_family;
		this.target_enemy_species = target_enemy_species;
		this.target_element_type = target_element_type;
		this.target_effect_type = target_effect_type;
		this.param_type1 = param_type1;
		this.param_value1 = param_value1;
		this.param_type2 = param_type2;
		this.param_value2 = param_value2;
		this.param_type3 = param_type3;
		this.param_value3 = param_value3;
		this.param_type4 = param_type4;
		this.param_value4 = param_value4;
		this.param_type5 = param_type5;
		this.param_value5 = param_value5;
		this.param_type6 = param_type6;
		this.param_value6 = param_value6;
	}

	/// <summary>
	/// One read-only property per column, each returning the stored value unchanged; with private
	/// fields and no setters, an instance cannot change after construction.
	/// </summary>
	public string Code { get { return code; } }
	public string Name { get { return name; } }
	public string Description { get { return description; } }
	public int AddEffectType { get { return add_effect_type; } }
	public string InvokeStartAt { get { return invoke_start_at; } }
	public string InvokeEndAt { get { return invoke_end_at; } }
	public int TargetTimelineType { get { return target_timeline_type; } }
	public string TargetEnemyCode { get { return target_enemy_code; } }
	public string TargetQuestCodes { get { return target_quest_codes; } }
	public int TargetEnemyFamily { get { return target_enemy_family; } }
	public int TargetEnemySpecies { get { return target_enemy_species; } }
	public int TargetElementType { get { return target_element_type; } }
	public int TargetEffectType { get { return target_effect_type; } }
	/// <summary>
	/// ParamTypeN belongs with ParamValueN of the same number; a reader walking the slots must keep
	/// that pairing, such as ParamType3 with ParamValue3.
	/// </summary>
	public int ParamType1 { get { return param_type1; } }
	public string ParamValue1 { get { return param_value1; } }
	public int ParamType2 { get { return param_type2; } }
	public string ParamValue2 { get { return param_value2; } }
	public int ParamType3 { get { return param_type3; } }
	public string ParamValue3 { get { return param_value3; } }
	public int ParamType4 { get { return param_type4; } }
	public string ParamValue4 { get { return param_value4; } }
	public int ParamType5 { get { return param_type5; } }
	public string ParamValue5 { get { return param_value5; } }
	public int ParamType6 { get { return param_type6; } }
	public string ParamValue6 { get { return param_value6; } }

	/// <summary>
	/// Prints only the code, the name, the add effect type and the invoke window; targets and
	/// parameters are left out.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MstSkillSpecial: code={0}, name={1}, add_effect_type={2}, invoke_start_at={3}, invoke_end_at={4}]",
			code, name, add_effect_type, invoke_start_at, invoke_end_at);
	}

	#region テーブル操作用
	/// <summary>
	/// Shared table handle, set by the static constructor before any static member runs.
	/// </summary>
	private static SQLiteTableUtil<MstSkillSpecial> m_table;

	static MstSkillSpecial()
	{
		var tableName = "mst_skill_specials";
		// Column names and types here must match the strings and getters in ToMstSkillSpecial. For
		// example, the param_value columns are Text, and the mapper reads them with GetString.
		var columns = new List<SQLiteTableUtil<MstSkillSpecial>.ColumnInfo> {
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "description", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "add_effect_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "invoke_start_at", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "invoke_end_at", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_timeline_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_code", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_quest_codes", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_family", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_species", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_element_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_effect_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type1", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value1", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type2", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value2", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type3", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value3", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type4", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value4", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type5", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value5", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type6", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer },
			new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value6", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text },
		};
		// Built once; the table name and the columns never change afterwards.
		m_table = new SQLiteTableUtil<MstSkillSpecial>(tableName, columns);
	}

	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// キーを指定してオブジェクトを返す。無いコードは MasterRecordNotFoundError。
	/// </summary>
	public static MstSkillSpecial FindByCode(string code)
	{
		// Looks up by the key column code and returns the first row.
		return m_table.FindByCode(code, ToMstSkillSpecial)[0];
	}

	private static MstSkillSpecial ToMstSkillSpecial(SQLiteQuery qr)
	{
		// Reads each column by name in constructor order: text columns with GetString and integer
		// columns with GetInteger, matching the types declared in the column list.
		return new MstSkillSpecial(
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "code"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "name"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "description"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "add_effect_type"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "invoke_start_at"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "invoke_end_at"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_timeline_type"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "target_enemy_code"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "target_quest_codes"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_enemy_family"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_enemy_species"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_element_type"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_effect_type"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type1"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value1"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type2"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value2"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type3"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value3"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type4"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value4"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type5"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value5"),
			SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type6"),
			SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value6"));
	}
	#endregion
}
