/*
 * Holds one row of mst_stages: a stage's code, name, timeline and weather values, plus asset
 * bundle data that the base class UnityAssetBundleBase keeps. The static constructor lists the
 * eight columns in m_table. FindByCode loads one row by code, and ToMstStage splits it, sending
 * the four bundle columns to the base constructor and the rest to this class's fields.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ステージマスタ
/// </summary>
public class MstStage : UnityAssetBundleBase
{
	private string code;
	private string name;
	private int timeline_type;
	private int weather_type;

	/// <summary>
	/// The last four parameters go straight to the base constructor, so this class stores no bundle
	/// fields of its own.
	/// </summary>
	public MstStage(string code, string name, int timeline_type, int weather_type,
		int bundle_category, string bundle_name, int bundle_version, string bundle_url)
		: base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.timeline_type = timeline_type;
		this.weather_type = weather_type;
	}

	/// ステージコード
	public string Code { get { return code; } }

	/// ステージ名
	public string Name { get { return name; } }

	/// 時間帯 (Stage.TYPE の値)
	public int TimelineType { get { return timeline_type; } }

	/// 天候
	public int Weather_type { get { return weather_type; } }

	/// <summary>
	/// Appends the base class's string, so the bundle data shows up on the same line.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MstStage: code={0}, name={1}, timeline_type={2}, weather_type={3}, base={4}]",
			code, name, timeline_type, weather_type, base.ToString());
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstStage> m_table;

	static MstStage()
	{
		var tableName = "mst_stages";
		// Four stage columns followed by four bundle columns; the names must match the ones
		// ToMstStage reads.
		var columns = new List<SQLiteTableUtil<MstStage>.ColumnInfo> {
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "timeline_type", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "weather_type", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer },
			new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstStage>(tableName, columns);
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
	public static MstStage FindByCode(string code)
	{
		// Returns the first row of the key lookup by code.
		return m_table.FindByCode(code, ToMstStage)[0];
	}

	private static MstStage ToMstStage(SQLiteQuery qr)
	{
		// Bundle values are read here by name and passed by position: category and version as
		// ints, name and url as text, in the order the base constructor expects.
		return new MstStage(
			SQLiteTableUtil<MstStage>.GetString(qr, "code"),
			SQLiteTableUtil<MstStage>.GetString(qr, "name"),
			SQLiteTableUtil<MstStage>.GetInteger(qr, "timeline_type"),
			SQLiteTableUtil<MstStage>.GetInteger(qr, "weather_type"),
			SQLiteTableUtil<MstStage>.GetInteger(qr, "bundle_category"),
			SQLiteTableUtil<MstStage>.GetString(qr, "bundle_name"),
			SQLiteTableUtil<MstStage>.GetInteger(qr, "bundle_version"),
			SQLiteTableUtil<MstStage>.GetString(qr, "bundle_url"));
	}
	#endregion
}
