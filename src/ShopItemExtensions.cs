using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ショップの商品一覧（/shops/list の data）の絞り込み
/// </summary>
public static class ShopItemExtensions
{
	/// <summary>
	/// 課金で買うクリスタルの商品
	/// </summary>
	public static IEnumerable<ShopItem> FilterCrystals(this IEnumerable<ShopItem> items)
	{
		return items.Where(i => i.SaleType == (int)ShopItem.SaleTypes.Crystal);
	}

	/// <summary>
	/// アイテムショップの商品（販売種別がアイテムのもの）
	/// </summary>
	public static IEnumerable<ShopItem> FilterItems(this IEnumerable<ShopItem> items)
	{
		return items.Where(i => i.SaleType == (int)ShopItem.SaleTypes.Item);
	}

	/// <summary>
	/// その姫さまに売る商品：姫さまの指定が無いものと、その姫さま用のもの
	/// </summary>
	public static IEnumerable<ShopItem> FilterByPrincess(this IEnumerable<ShopItem> items, string mstPrincessCode)
	{
		return items.Where(i => string.IsNullOrEmpty(i.MstPrincessCode) || i.MstPrincessCode == mstPrincessCode);
	}

	/// <summary>
	/// 表示順（sort_order の昇順）。Items with the same order keep the server's order.
	/// </summary>
	public static IEnumerable<ShopItem> OrderBySortOrder(this IEnumerable<ShopItem> items)
	{
		return items.OrderBy(i => i.SortOrder);
	}

	/// <summary>
	/// 団員数上限UP。null when the list has none.
	/// </summary>
	public static ShopItem GetUnitExpansion(this IEnumerable<ShopItem> items)
	{
		return items.FirstOrDefault(i => i.SaleType == (int)ShopItem.SaleTypes.UnitExpansion);
	}

	/// <summary>
	/// 武器数上限UP。null when the list has none.
	/// </summary>
	public static ShopItem GetWeaponExpansion(this IEnumerable<ShopItem> items)
	{
		return items.FirstOrDefault(i => i.SaleType == (int)ShopItem.SaleTypes.WeaponExpansion);
	}

	/// <summary>
	/// フレンド数上限UP。null when the list has none.
	/// </summary>
	public static ShopItem GetFriendExpansion(this IEnumerable<ShopItem> items)
	{
		return items.FirstOrDefault(i => i.SaleType == (int)ShopItem.SaleTypes.FriendExpansion);
	}

	/// <summary>
	/// AP全回復。null when the list has none.
	/// </summary>
	public static ShopItem GetStaminaRecover(this IEnumerable<ShopItem> items)
	{
		return items.FirstOrDefault(i => i.SaleType == (int)ShopItem.SaleTypes.StaminaRecover);
	}
}
