/*
 * Maps the growth master table, which holds only a code column. The static constructor defines the
 * table, CreateTable and DropTable are the delegates listed in MasterManager.Tables, and
 * FindByCode reads one row back.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 成長マスタ。レベルごとの経験値は MstGrowthDetail が mst_growth_code で持つ。
/// </summary>
public class MstGrowth
{
	private string code;

	public MstGrowth(string code)
	{
		this.code = code;
	}

	public override string ToString()
	{
		return string.Format("[MstGrowth: code={0}]", code);
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstGrowth> m_table;

	static MstGrowth()
	{
		var tableName = "mst_growths";
		var columns = new List<SQLiteTableUtil<MstGrowth>.ColumnInfo> {
			new SQLiteTableUtil<MstGrowth>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstGrowth>.ColType.Text, IsPrimaryKey = true },
		};
		m_table = new SQLiteTableUtil<MstGrowth>(tableName, columns);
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
	public static MstGrowth FindByCode(string code)
	{
		// The object carries only the code, so a successful lookup just shows that the code exists
		// in the table.
		return m_table.FindByCode(code, qr => new MstGrowth(SQLiteTableUtil<MstGrowth>.GetString(qr, "code")))[0];
	}
	#endregion
}
