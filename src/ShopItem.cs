using System;

/// <summary>
/// ショップの商品1つ（/shops/list の1件）。Code はショップマスタ（MstShop）のコードで、
/// 購入 API にはこのコードを送る。
/// </summary>
public class ShopItem : IListItem
{
	/// <summary>
	/// 販売種別（sale_type）。1 はクリスタル、5 はアイテム（MstShop と同じ値）。
	/// </summary>
	public enum SaleTypes
	{
		Crystal = 1,			// クリスタル（課金で買う）
		UnitExpansion = 2,		// 団員数上限UP
		WeaponExpansion = 3,	// 武器数上限UP
		FriendExpansion = 4,	// フレンド数上限UP
		Item = 5,				// アイテム
		StaminaRecover = 6,		// AP全回復
	}

	private string code;
	private string name;
	private string description;
	private int sale_type;
	private int price;
	/// <summary>
	/// 1回の購入で得る数（クリスタルの個数、上限の増分など）
	/// </summary>
	private int sale_num;
	private string mst_item_code;
	/// <summary>
	/// この姫さま用の商品ならそのコード。空ならどの姫さまにも売る。
	/// </summary>
	private string mst_princess_code;
	/// <summary>
	/// 販売終了日時 (ISO8601)。空なら期限なし。
	/// </summary>
	private string sale_end_at;
	/// <summary>
	/// 割引販売の終了日時 (ISO8601)。空なら割引なし。
	/// </summary>
	private string discount_sale_end_at;
	private int sort_order;

	/// <summary>
	/// The client marks an item it must not sell again (already owned, or a single item just
	/// bought); the server never sends it.
	/// </summary>
	[NonSerialized]
	private bool m_soldOut;

	[NonSerialized]
	private MstItem m_mstItem;

	public ShopItem()
	{
	}

	/// <summary>
	/// ショップマスタのコード
	/// </summary>
	public string Code { get { return code; } }

	public string Name { get { return name; } }

	/// <summary>
	/// 説明。Without its own text, the item master's description.
	/// </summary>
	public string Description
	{
		get
		{
			if (string.IsNullOrEmpty(description) && MstItem != null)
			{
				return MstItem.Description;
			}
			return description;
		}
	}

	public int SaleType { get { return sale_type; } }

	/// <summary>
	/// 価格（クリスタルの商品は円、それ以外はクリスタル）
	/// </summary>
	public int Price { get { return price; } }

	public int SaleNum { get { return sale_num; } }

	public string MstItemCode { get { return mst_item_code; } }

	public string MstPrincessCode { get { return mst_princess_code; } }

	public int SortOrder { get { return sort_order; } }

	/// <summary>
	/// 販売するアイテムのマスタ。null for goods that are no item (crystals, expansions).
	/// </summary>
	public MstItem MstItem
	{
		get
		{
			if (m_mstItem == null && !string.IsNullOrEmpty(mst_item_code))
			{
				m_mstItem = global::MstItem.FindByCode(mst_item_code);
			}
			return m_mstItem;
		}
	}

	/// <summary>
	/// 販売終了日時。DateTime.MaxValue when the sale has no end.
	/// </summary>
	public DateTime SaleEndDate
	{
		get { return string.IsNullOrEmpty(sale_end_at) ? DateTime.MaxValue : DateUtil.Parse(sale_end_at); }
	}

	/// <summary>
	/// 割引販売の終了日時。DateTime.MaxValue when there is no discount.
	/// </summary>
	public DateTime DiscountSaleEndDate
	{
		get { return string.IsNullOrEmpty(discount_sale_end_at) ? DateTime.MaxValue : DateUtil.Parse(discount_sale_end_at); }
	}

	/// <summary>
	/// 売り切れ（購入できない）
	/// </summary>
	public bool SoldOut
	{
		get { return m_soldOut; }
		set { m_soldOut = value; }
	}

	#region IListItem

	/// <summary>
	/// The item's icon; null for goods that are no item.
	/// </summary>
	public IIconSource IconSource { get { return MstItem; } }

	/// <summary>
	/// 売り切れでなければ購入できる
	/// </summary>
	public bool CanSubmit { get { return !m_soldOut; } }

	/// <summary>
	/// 1回の購入で得る数（SaleNum）
	/// </summary>
	public int Count
	{
		get { return sale_num; }
		set { sale_num = value; }
	}

	#endregion

	public override string ToString()
	{
		return string.Format("[ShopItem: code={0}, name={1}, sale_type={2}, price={3}, sale_num={4}, mst_item_code={5}, mst_princess_code={6}, sale_end_at={7}, discount_sale_end_at={8}, sort_order={9}, sold_out={10}]",
			code, name, sale_type, price, sale_num, mst_item_code, mst_princess_code, sale_end_at, discount_sale_end_at, sort_order, m_soldOut);
	}
}
