/*
 * Models gacha campaign rows and finds the ones running at the server's current time. The static
 * constructor defines mst_gacha_campaigns, and CreateTable and DropTable rebuild it. Both queries
 * share CURRENT_CONDITION, filled with one ServerDate.Now string, and map rows through
 * ToMstGachaCampaign. A campaign points at its gacha only through the mst_gacha_code text; no
 * query here joins to mst_gachas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;

/// <summary>
/// ガチャキャンペーンマスタ (期間マスタ)。期間 period_start_at〜period_end_at の間、
/// mst_gacha_code のガチャの価格などを変える。
/// </summary>
public class MstGachaCampaign
{
	private string code;
	private string name;
	private string mst_gacha_code;
	private int gacha_campaign_type;
	private int price;
	private int chain_count;
	private int chain_price;
	/// <summary>
	/// Unlike the gacha sale window, an empty period is never treated as open-ended. For NULL,
	/// empty or unparseable text, datetime() returns NULL, so CURRENT_CONDITION is never true for
	/// that row.
	/// </summary>
	private string period_start_at;
	private string period_end_at;

	public MstGachaCampaign(string code, string name, string mst_gacha_code, int gacha_campaign_type,
		int price, int chain_count, int chain_price, string period_start_at, string period_end_at)
	{
		this.code = code;
		this.name = name;
		this.mst_gacha_code = mst_gacha_code;
		this.gacha_campaign_type = gacha_campaign_type;
		this.price = price;
		this.chain_count = chain_count;
		this.chain_price = chain_price;
		this.period_start_at = period_start_at;
		this.period_end_at = period_end_at;
	}

	/// キャンペーン種別。2 は割引 (Price / ChainCount / ChainPrice で置き換える)
	public int GachaCampaignType { get { return gacha_campaign_type; } }

	/// キャンペーン中の1回の価格
	public int Price { get { return price; } }

	/// キャンペーン中の連続回数
	public int ChainCount { get { return chain_count; } }

	/// キャンペーン中の連続価格
	public int ChainPrice { get { return chain_price; } }

	public override string ToString()
	{
		return string.Format("[MstGachaCampaign: code={0}, name={1}, mst_gacha_code={2}, gacha_campaign_type={3}, price={4}, chain_count={5}, chain_price={6}, period_start_at={7}, period_end_at={8}]",
			code, name, mst_gacha_code, gacha_campaign_type, price, chain_count, chain_price, period_start_at, period_end_at);
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstGachaCampaign> m_table;

	/// 期間中の条件。? には同じ現在日時を2回渡す。
	private const string CURRENT_CONDITION =
		"datetime(period_start_at) <= datetime(?) AND datetime(?) < datetime(period_end_at)";

	static MstGachaCampaign()
	{
		var tableName = "mst_gacha_campaigns";
		var columns = new List<SQLiteTableUtil<MstGachaCampaign>.ColumnInfo> {
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "mst_gacha_code", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "gacha_campaign_type", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "price", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "chain_count", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "chain_price", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "period_start_at", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text },
			new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo { Name = "period_end_at", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstGachaCampaign>(tableName, columns);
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
	/// ガチャコードを指定して、今 (ServerDate.Now) 期間中のキャンペーンを返す。無ければ空の配列。
	/// </summary>
	public static MstGachaCampaign[] FindByCodeWithCurrentDate(string gachaCode)
	{
		// Start is inclusive and end exclusive: for a period from S to E, now equal to S matches
		// and now equal to E does not.
		var now = ServerDate.Now.ToISO8601();
		// Placeholders are filled in order: gachaCode for mst_gacha_code, then now twice for the
		// condition. All overlapping campaigns for one gacha are returned, so the array can hold
		// more than one entry.
		return SQLiteUtil.Find(
			string.Format("SELECT * FROM {0} WHERE mst_gacha_code = ? AND {1}", m_table.TableName, CURRENT_CONDITION),
			new object[] { gachaCode, now, now },
			ToMstGachaCampaign).ToArray();
	}

	/// <summary>
	/// どれかのガチャのキャンペーンが期間中かどうか
	/// </summary>
	public static bool IsDuringCampaign
	{
		get
		{
			// Evaluated on each read with no caching, so two reads can differ as the server clock
			// moves.
			var now = ServerDate.Now.ToISO8601();
			// Only existence is checked, so one running campaign for any gacha makes this true.
			return SQLiteUtil.IsExists(
				string.Format("SELECT code FROM {0} WHERE {1}", m_table.TableName, CURRENT_CONDITION),
				new object[] { now, now });
		}
	}

	private static MstGachaCampaign ToMstGachaCampaign(SQLiteQuery qr)
	{
		// Columns are read by name and passed by position, so this order must follow the
		// constructor's parameters.
		return new MstGachaCampaign(
			SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "code"),
			SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "name"),
			SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "mst_gacha_code"),
			SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "gacha_campaign_type"),
			SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "price"),
			SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "chain_count"),
			SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "chain_price"),
			SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "period_start_at"),
			SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "period_end_at"));
	}
	#endregion
}
