/*
 * Models a gacha row and answers which gachas are on sale at the server's current time. The static
 * constructor defines the mst_gachas table, CreateTable and DropTable rebuild it, and every query
 * turns rows into MstGacha objects through ToMstGacha. FindAvailables and IsDuringGachaType share
 * AVAILABLE_CONDITION and fill its placeholders with the same ServerDate.Now string. One
 * sale-window rule therefore covers both the list and the yes/no checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;

/// <summary>
/// ガチャマスタ (期間マスタ)。販売期間 sale_start_at〜sale_end_at が空のガチャは常設。
/// </summary>
public class MstGacha
{
	/// <summary>
	/// gacha_type の値。GachaMain の表示分けと Lot_Moive の並び (Type - 1) に合わせた番号。
	/// </summary>
	public enum GachaTypeEnum
	{
		/// <summary>
		/// These numbers are what the gacha_type column stores; GetGachaTypeString casts the column
		/// value to this enum.
		/// </summary>
		Friend = 1,		// フレンドガチャ
		Event = 2,		// イベントガチャ
		ProScout = 3,	// プロスカウト
		Weapon = 4,		// 武器ガチャ
		Special = 5,	// スペシャルガチャ
	}

	private string code;
	private string name;
	private int gacha_type;
	private int lottery_type;
	private int price;
	private int chain_count;
	private int chain_price;
	private string trade_item_code;
	private int trade_item_num;
	/// <summary>
	/// Kept as the text that was read; comparisons happen only in SQL through datetime(), never in
	/// C#.
	/// </summary>
	private string sale_start_at;
	private string sale_end_at;

	public MstGacha(string code, string name, int gacha_type, int lottery_type, int price, int chain_count, int chain_price,
		string trade_item_code, int trade_item_num, string sale_start_at, string sale_end_at)
	{
		this.code = code;
		this.name = name;
		this.gacha_type = gacha_type;
		this.lottery_type = lottery_type;
		this.price = price;
		this.chain_count = chain_count;
		this.chain_price = chain_price;
		this.trade_item_code = trade_item_code;
		this.trade_item_num = trade_item_num;
		this.sale_start_at = sale_start_at;
		this.sale_end_at = sale_end_at;
	}

	/// ガチャコード
	public string Code { get { return code; } }

	/// ガチャ名
	public string Name { get { return name; } }

	/// ガチャ種別 (GachaTypeEnum の値)
	public int GachaType { get { return gacha_type; } }

	/// 抽選方式 (1: 通常, 2: ボックス)
	public int LotteryType { get { return lottery_type; } }

	/// 1回の価格
	public int Price { get { return price; } }

	/// 連続で引く回数
	public int ChainCount { get { return chain_count; } }

	/// 連続で引く価格
	public int ChainPrice { get { return chain_price; } }

	/// 消費するチケットのアイテムコード
	public string TradeItemCode { get { return trade_item_code; } }

	/// 1回に消費するチケット数
	public int TradeItemNum { get { return trade_item_num; } }

	/// 販売開始日時 (ISO8601)。空なら常設
	public string SaleStartAt { get { return sale_start_at; } }

	/// 販売終了日時 (ISO8601)
	public string SaleEndAt { get { return sale_end_at; } }

	/// <summary>
	/// ガチャ種別の API 名 (Server.GACHA_TYPE_*)。知らない種別は番号をそのまま返す。
	/// </summary>
	public string GetGachaTypeString()
	{
		// Casting an unlisted number such as 9 does not fail; it falls to default and returns "9".
		switch ((GachaTypeEnum)gacha_type)
		{
		case GachaTypeEnum.Friend:
			return Server.GACHA_TYPE_FRIEND;
		case GachaTypeEnum.Event:
			return Server.GACHA_TYPE_EVENT;
		case GachaTypeEnum.ProScout:
			// ProScout is sent under the unit type name, not a name of its own.
			return Server.GACHA_TYPE_UNIT;
		case GachaTypeEnum.Weapon:
			return Server.GACHA_TYPE_WEAPON;
		case GachaTypeEnum.Special:
			return Server.GACHA_TYPE_SPECIAL;
		default:
			return gacha_type.ToString();
		}
	}

	public override string ToString()
	{
		return string.Format("[MstGacha: code={0}, name={1}, gacha_type={2}, lottery_type={3}, price={4}, chain_count={5}, chain_price={6}, trade_item_code={7}, trade_item_num={8}, sale_start_at={9}, sale_end_at={10}]",
			code, name, gacha_type, lottery_type, price, chain_count, chain_price, trade_item_code, trade_item_num, sale_start_at, sale_end_at);
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstGacha> m_table;

	/// <summary>
	/// 販売中の条件。開始・終了が空ならその側は無制限。日時は datetime() で比べるので、
	/// タイムゾーン付きの ISO8601 でも比べられる。? には同じ現在日時を2回渡す。
	/// </summary>
	private const string AVAILABLE_CONDITION =
		@"(sale_start_at IS NULL OR sale_start_at = '' OR datetime(sale_start_at) <= datetime(?))
		  AND (sale_end_at IS NULL OR sale_end_at = '' OR datetime(?) < datetime(sale_end_at))";

	static MstGacha()
	{
		var tableName = "mst_gachas";
		var columns = new List<SQLiteTableUtil<MstGacha>.ColumnInfo> {
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "gacha_type", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "lottery_type", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "price", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "chain_count", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "chain_price", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "trade_item_code", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "trade_item_num", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "sale_start_at", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "sale_end_at", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstGacha>(tableName, columns);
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
	public static MstGacha FindByCode(string code)
	{
		// Builds the object through the same ToMstGacha mapping that FindAvailables uses.
		return m_table.FindByCode(code, ToMstGacha)[0];
	}

	/// <summary>
	/// 今 (ServerDate.Now) 販売中のガチャ。マスタの並び順。
	/// </summary>
	public static MstGacha[] FindAvailables()
	{
		// The start bound is inclusive and the end bound exclusive: when now equals sale_start_at
		// the gacha is listed, and when now equals sale_end_at it is not. A non-empty value that
		// datetime() cannot parse gives NULL, so that row never matches.
		var now = ServerDate.Now.ToISO8601();
		return SQLiteUtil.Find(
			string.Format("SELECT * FROM {0} WHERE {1}", m_table.TableName, AVAILABLE_CONDITION),
			new object[] { now, now },
			ToMstGacha).ToArray();
	}

	/// <summary>
	/// イベントガチャを販売中かどうか
	/// </summary>
	public static bool IsDuringEvent
	{
		get { return IsDuringGachaType(GachaTypeEnum.Event); }
	}

	/// <summary>
	/// スペシャルガチャを販売中かどうか
	/// </summary>
	public static bool IsDuringSpecial
	{
		get { return IsDuringGachaType(GachaTypeEnum.Special); }
	}

	/// <summary>
	/// Runs the query again on every property read and caches nothing, so the answer follows
	/// ServerDate.Now.
	/// </summary>
	private static bool IsDuringGachaType(GachaTypeEnum gachaType)
	{
		var now = ServerDate.Now.ToISO8601();
		// Arguments follow the placeholders in order: the type for gacha_type = ?, then now for
		// the start test and now again for the end test. Several matching gachas still give a
		// single true.
		return SQLiteUtil.IsExists(
			string.Format("SELECT code FROM {0} WHERE gacha_type = ? AND {1}", m_table.TableName, AVAILABLE_CONDITION),
			new object[] { (int)gachaType, now, now });
	}

	private static MstGacha ToMstGacha(SQLiteQuery qr)
	{
		// Columns are read by name, so this order only has to follow the constructor's parameters,
		// not the table definition.
		return new MstGacha(
			SQLiteTableUtil<MstGacha>.GetString(qr, "code"),
			SQLiteTableUtil<MstGacha>.GetString(qr, "name"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "gacha_type"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "lottery_type"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "price"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_count"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_price"),
			SQLiteTableUtil<MstGacha>.GetString(qr, "trade_item_code"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "trade_item_num"),
			SQLiteTableUtil<MstGacha>.GetString(qr, "sale_start_at"),
			SQLiteTableUtil<MstGacha>.GetString(qr, "sale_end_at"));
	}
	#endregion
}
