/*
 * Maps the battle AI master table to AIPatten values. The static constructor defines the table
 * once. CreateTable and DropTable are the delegates that MasterManager.Tables hands to
 * MasterTable, and GetAIPattern reads one row back by code.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 戦闘AIマスタ。行動ごとの確率を AIPatten にして返す。
/// </summary>
public class MstBattleAI
{
	#region テーブル操作用
	private static SQLiteTableUtil<AIPatten> m_table;

	static MstBattleAI()
	{
		var tableName = "mst_battle_ais";
		var columns = new List<SQLiteTableUtil<AIPatten>.ColumnInfo> {
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "normal", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "search", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "attack", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "help", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "defence", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "evasion", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "heal", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
			new SQLiteTableUtil<AIPatten>.ColumnInfo { Name = "sp_skill", ColumnType = SQLiteTableUtil<AIPatten>.ColType.Integer },
		};
		// MasterTable.Import later reads this column list back from the database, so a column
		// added here is filled from the JSON key of the same name.
		m_table = new SQLiteTableUtil<AIPatten>(tableName, columns);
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
	/// AIコードの行動確率を返す。無いコードは MasterRecordNotFoundError。
	/// </summary>
	public static AIPatten GetAIPattern(string code)
	{
		// The values go to AIPatten by position, so their order must follow its constructor's
		// parameters; element 0 of the FindByCode result is returned.
		return m_table.FindByCode(code, qr => new AIPatten(
			SQLiteTableUtil<AIPatten>.GetString(qr, "code"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "normal"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "search"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "attack"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "help"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "defence"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "evasion"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "heal"),
			SQLiteTableUtil<AIPatten>.GetInteger(qr, "sp_skill")))[0];
	}
	#endregion
}
