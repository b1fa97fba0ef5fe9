/*
 * Reads quest campaign rows from the mst_quest_campaigns SQLite table and wraps each one as a
 * read-only object. The static constructor builds the column list once and keeps it in m_table,
 * which CreateTable, DropTable and the queries' table name all use. FindByCode wraps one code in
 * an array and defers to FindByCodes. FindByCodes asks SQLite for rows that match any of the given
 * quest codes and whose period contains the current server time, then maps each row through
 * ToMstQuestCampaign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;

/// <summary>
/// クエストキャンペーンマスタ (期間マスタ)。1行が1つのクエストへのキャンペーンで、
/// 期間 period_start_at〜period_end_at の間だけ効く。
/// </summary>
public class MstQuestCampaign
{
	private string code;
	private string name;
	private string mst_quest_code;
	private int quest_campaign_type;
	/// <summary>
	/// Stored as the double read from the table; CampaignValue hands it out narrowed to float, so
	/// 10.0 becomes 10f and values beyond float precision get rounded.
	/// </summary>
	private double campaign_value;
	private string period_start_at;
	private string period_end_at;

	public MstQuestCampaign(string code, string name, string mst_quest_code, int quest_campaign_type,
		double campaign_value, string period_start_at, string period_end_at)
	{
		this.code = code;
		this.name = name;
		this.mst_quest_code = mst_quest_code;
		this.quest_campaign_type = quest_campaign_type;
		this.campaign_value = campaign_value;
		this.period_start_at = period_start_at;
		this.period_end_at = period_end_at;
	}

	/// キャンペーン名
	public string Name { get { return name; } }

	/// キャンペーン種別。1 は消費APの割引 (CampaignValue が割引率 %)
	public int QuestCampaignType { get { return quest_campaign_type; } }

	/// キャンペーンの値
	public float CampaignValue { get { return (float)campaign_value; } }

	/// 終了日時 (ISO8601)
	public string PeriodEndAt { get { return period_end_at; } }

	public override string ToString()
	{
		return string.Format("[MstQuestCampaign: code={0}, name={1}, mst_quest_code={2}, quest_campaign_type={3}, campaign_value={4}, period_start_at={5}, period_end_at={6}]",
			code, name, mst_quest_code, quest_campaign_type, campaign_value, period_start_at, period_end_at);
	}

	#region テーブル操作用
	/// <summary>
	/// Set by the static constructor, which C# runs before any static member is used, so every
	/// static method here finds it ready.
	/// </summary>
	private static SQLiteTableUtil<MstQuestCampaign> m_table;

	/// 期間中の条件。? には同じ現在日時を2回渡す。
	private const string CURRENT_CONDITION =
		"datetime(period_start_at) <= datetime(?) AND datetime(?) < datetime(period_end_at)";

	static MstQuestCampaign()
	{
		var tableName = "mst_quest_campaigns";
		// The column names here must match the strings that ToMstQuestCampaign reads; code is the
		// key column.
		var columns = new List<SQLiteTableUtil<MstQuestCampaign>.ColumnInfo> {
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "mst_quest_code", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "quest_campaign_type", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "campaign_value", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Double },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "period_start_at", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text },
			new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo { Name = "period_end_at", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstQuestCampaign>(tableName, columns);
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
	/// クエストコードを指定して、今 (ServerDate.Now) 期間中のキャンペーンを返す。無ければ空の配列。
	/// </summary>
	public static MstQuestCampaign[] FindByCode(string questCode)
	{
		return FindByCodes(new string[] { questCode });
	}

	/// <summary>
	/// いずれかのクエストコードに今 (ServerDate.Now) 期間中のキャンペーンを返す。無ければ空の配列。
	/// </summary>
	public static MstQuestCampaign[] FindByCodes(string[] questCodes)
	{
		// An empty list returns a new empty array without touching the database; a null array
		// throws here on Length.
		if (questCodes.Length == 0)
		{
			return new MstQuestCampaign[0];
		}
		// One timestamp is taken and bound to both placeholders of CURRENT_CONDITION, so the start
		// and the end are checked against the same instant.
		var now = ServerDate.Now.ToISO8601();
		// Binding order must follow placeholder order: the quest codes fill the IN list first,
		// then the two now values fill CURRENT_CONDITION. For codes a and b the IN list becomes
		// ?,? and the bindings are [a, b, now, now].
		var bindings = new List<object>(questCodes);
		bindings.Add(now);
		bindings.Add(now);
		// SQLite's datetime() brings both sides into one text form, so the comparison runs by
		// time. The start is included and the end excluded. A row whose dates don't parse yields
		// NULL and is left out, and repeated input codes do not repeat rows.
		return SQLiteUtil.Find(
			string.Format("SELECT * FROM {0} WHERE mst_quest_code IN ({1}) AND {2}",
				m_table.TableName,
				string.Join(",", questCodes.Select(c => "?").ToArray()),
				CURRENT_CONDITION),
			bindings.ToArray(),
			ToMstQuestCampaign).ToArray();
	}

	/// <summary>
	/// Builds one object from the current query row; the argument order must match the
	/// constructor's positional parameters.
	/// </summary>
	private static MstQuestCampaign ToMstQuestCampaign(SQLiteQuery qr)
	{
		return new MstQuestCampaign(
			SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "code"),
			SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "name"),
			SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "mst_quest_code"),
			SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "quest_campaign_type"),
			SQLiteTableUtil<MstQuestCampaign>.GetDouble(qr, "campaign_value"),
			SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_start_at"),
			SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_end_at"));
	}
	#endregion
}
