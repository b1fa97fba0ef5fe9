/*
 * Declares six saved int settings, a field and a direction for each of the unit, weapon and helper
 * lists, each keyed by a name under the SortSetting prefix.
 */
using Belrador.System;

/// <summary>
/// 一覧の並べ替えの設定。ソート画面で決めた項目と方向を保存し、次に一覧を開いたときに使う。
/// 項目は各 Sorter の Field、方向は Sorter.Direction の値。
/// </summary>
public static class SortSetting
{
	/// <summary>
	/// Until something is saved, each list starts sorted by rarity, descending.
	/// </summary>
	public static AppConfig<int> UnitListSortField = new AppConfig<int>(
		"SortSetting.UnitListSortField", (int)UnitSorter.Field.Rarity, "ユニット一覧のソート項目");

	/// <summary>
	/// The enum values are stored as ints, so readers must cast them back to the sorter's enum.
	/// </summary>
	public static AppConfig<int> UnitListSortDir = new AppConfig<int>(
		"SortSetting.UnitListSortDir", (int)Sorter.Direction.DESC, "ユニット一覧のソート方向");

	public static AppConfig<int> WeaponListSortField = new AppConfig<int>(
		"SortSetting.WeaponListSortField", (int)WeaponSorter.Field.Rarity, "武器一覧のソート項目");

	public static AppConfig<int> WeaponListSortDir = new AppConfig<int>(
		"SortSetting.WeaponListSortDir", (int)Sorter.Direction.DESC, "武器一覧のソート方向");

	public static AppConfig<int> ReinforcementListSortField = new AppConfig<int>(
		"SortSetting.ReinforcementListSortField", (int)ReinforcementSorter.Field.Rarity, "助っ人一覧のソート項目");

	public static AppConfig<int> ReinforcementListSortDir = new AppConfig<int>(
		"SortSetting.ReinforcementListSortDir", (int)Sorter.Direction.DESC, "助っ人一覧のソート方向");
}
