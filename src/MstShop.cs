/*
 * Reads shop sale items from mst_shops, one row per item keyed by code, and tells whether a
 * crystal discount is running now. FindByCode fetches one row through the shared table helper and
 * ToMstShop. IsCrystalDiscountSale skips object mapping and asks SQLite whether any crystal row's
 * discount window holds ServerDate.Now. Only the item code and the sale type are exposed as
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System;

/// <summary>
/// ショップマスタ (期間マスタ)。1行が1つの販売品。
/// </summary>
public class MstShop
{
	/// <summary>
	/// 課金時の年齢確認の区分 (AgeVerification が選ぶ)。
	/// </summary>
	public enum AgeRange
	{
		/// <summary>
		/// Values start at 1, so the default value 0 of an AgeRange variable is none of the named
		/// members.
		/// </summary>
		Under16 = 1,	// 16歳未満
		From16To19 = 2,	// 16〜19歳
		Over19 = 3,		// 20歳以上
	}

	/// sale_type: クリスタル (課金で買う販売品)
	private const int SALE_TYPE_CRYSTAL = 1;

	private string code;
	private string name;
	private string mst_item_code;
	private int sale_type;
	private int price;
	/// <summary>
	/// Discount window bounds kept as text; IsCrystalDiscountSale compares them in SQL, and no
	/// instance member reads them except ToString.
	/// </summary>
	private string discount_sale_start_at;
	private string discount_sale_end_at;

	public MstShop(string code, string name, string mst_item_code, int sale_type, int price,
		string discount_sale_start_at, string discount_sale_end_at)
	{
		this.code = code;
		this.name = name;
		this.mst_item_code = mst_item_code;
		this.sale_type = sale_type;
		this.price = price;
		this.discount_sale_start_at = discount_sale_start_at;
		this.discount_sale_end_at = discount_sale_end_at;
	}

	/// 販売するアイテムのコード
	public string MstItemCode { get { return mst_item_code; } }

	/// 販売種別。1 はクリスタル、5 はアイテム
	public int SaleType { get { return sale_type; } }

	public override string ToString()
	{
		return string.Format("[MstShop: code={0}, name={1}, mst_item_code={2}, sale_type={3}, price={4}, discount_sale_start_at={5}, discount_sale_end_at={6}]",
			code, name, mst_item_code, sale_type, price, discount_sale_start_at, discount_sale_end_at);
	}

	#region テーブル操作用
	private static SQLiteTableUtil<MstShop> m_table;

	static MstShop()
	{
		var tableName = "mst_shops";
		var columns = new List<SQLiteTableUtil<MstShop>.ColumnInfo> {
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "mst_item_code", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "sale_type", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "price", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "discount_sale_start_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text },
			new SQLiteTableUtil<MstShop>.ColumnInfo { Name = "discount_sale_end_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text },
		};
		m_table = new SQLiteTableUtil<MstShop>(tableName, columns);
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
	public static MstShop FindByCode(string code)
	{
		// Uses the helper's default lookup on the key column and returns only the first row.
		return m_table.FindByCode(code, ToMstShop)[0];
	}

	/// <summary>
	/// クリスタルの割引販売を今 (ServerDate.Now) やっているかどうか
	/// </summary>
	public static bool IsCrystalDiscountSale
	{
		get
		{
			// One timestamp fills both placeholders, so both ends of the window are tested against
			// the same instant.
			var now = ServerDate.Now.ToISO8601();
			// True when at least one crystal row matches. The start is included and the end
			// excluded, and a row whose discount dates don't parse gives NULL in datetime() and
			// never matches.
			return SQLiteUtil.IsExists(
				string.Format(@"SELECT code FROM {0}
					WHERE sale_type = ?
					AND datetime(discount_sale_start_at) <= datetime(?)
					AND datetime(?) < datetime(discount_sale_end_at)", m_table.TableName),
				new object[] { SALE_TYPE_CRYSTAL, now, now });
		}
	}

	/// <summary>
	/// The argument order follows the constructor's parameters; sale_type and price are both ints,
	/// so swapping them would still compile.
	/// </summary>
	private static MstShop ToMstShop(SQLiteQuery qr)
	{
		return new MstShop(
			SQLiteTableUtil<MstShop>.GetString(qr, "code"),
			SQLiteTableUtil<MstShop>.GetString(qr, "name"),
			SQLiteTableUtil<MstShop>.GetString(qr, "mst_item_code"),
			SQLiteTableUtil<MstShop>.GetInteger(qr, "sale_type"),
			SQLiteTableUtil<MstShop>.GetInteger(qr, "price"),
			SQLiteTableUtil<MstShop>.GetString(qr, "discount_sale_start_at"),
			SQLiteTableUtil<MstShop>.GetString(qr, "discount_sale_end_at"));
	}
	#endregion
}
