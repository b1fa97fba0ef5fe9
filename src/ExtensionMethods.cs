/*
 * Global extension methods for strings, dates, byte arrays, generic arrays, GameObject layers and
 * game response data. The string conversions use InvariantCulture, so results do not depend on the
 * device locale, and hashes and hex come out in lowercase. The array helpers return new arrays,
 * except ReplaceFirst, which writes into the source. The party builder returns Party objects and
 * also changes the Unit objects passed in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Belrador.System.API;

/// <summary>
/// 文字列・配列などへの拡張メソッド集（どのファイルからも使えるようグローバル名前空間に置く）。
/// Extensions.X(...) と静的に呼ぶものは Belrador.System.Extensions にある。
/// </summary>
public static class ExtensionMethods
{
	#region string

	/// <summary>
	/// string.Format の拡張メソッド版。"{0}:{1}".FormatWith(a, b)
	/// </summary>
	public static string FormatWith(this string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// FormatWith の短縮形
	/// </summary>
	public static string F(this string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// 整数に変換する。数値として読めない文字列は 0 になる。
	/// </summary>
	public static int ToInteger(this string source)
	{
		int value;
		// NumberStyles.Integer allows a leading sign and surrounding whitespace; null, "abc" and
		// out-of-range text such as "3000000000" all give 0.
		if (int.TryParse(source, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return 0;
	}

	/// <summary>
	/// 符号付きの整数表記かどうか。空文字列は数値ではない。
	/// </summary>
	public static bool IsNumeric(this string source)
	{
		if (string.IsNullOrEmpty(source))
		{
			return false;
		}
		// Unlike ToInteger, whitespace is not allowed and length is not limited, so "99999999999"
		// is numeric yet ToInteger gives 0 for it.
		return Regex.IsMatch(source, @"^[+-]?[0-9]+$");
	}

	/// <summary>
	/// 日時文字列（ISO8601 など）を DateTime に変換する。時差付きの文字列は端末の時刻に直される。
	/// </summary>
	public static DateTime ToDateTime(this string source)
	{
		// Throws on null or text that cannot be parsed, instead of returning a default.
		return DateTime.Parse(source, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// UTF-8 でのMD5ハッシュを小文字16進の文字列で返す
	/// </summary>
	public static string ToMD5(this string source)
	{
		using (var md5 = MD5.Create())
		{
			return md5.ComputeHash(Encoding.UTF8.GetBytes(source)).ToHexString();
		}
	}

	#endregion

	#region DateTime / byte[]

	/// <summary>
	/// "yyyy-MM-ddTHH:mm:ss" 形式の文字列。時差は付けない（SQLの文字列比較で順序が保たれる）。
	/// </summary>
	public static string ToISO8601(this DateTime source)
	{
		// Fractions of a second are dropped, so 12:00:00.900 and 12:00:00.100 give the same
		// string.
		return source.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// バイト列を小文字16進の文字列にする。{ 0x01, 0xAB } は "01ab"
	/// </summary>
	public static string ToHexString(this byte[] source)
	{
		var builder = new StringBuilder(source.Length * 2);
		foreach (byte b in source)
		{
			builder.Append(b.ToString("x2"));
		}
		return builder.ToString();
	}

	#endregion

	#region arrays

	/// <summary>
	/// 各要素の ToString()。null の要素は "null" になる。
	/// </summary>
	public static string[] ToStrings<T>(this T[] source)
	{
		// Also works for value types, where e == null is always false.
		return Array.ConvertAll(source, e => e == null ? "null" : e.ToString());
	}

	/// <summary>
	/// string.Join の拡張メソッド版
	/// </summary>
	public static string Join<T>(this IEnumerable<T> source, string separator)
	{
		return string.Join(separator, source);
	}

	/// <summary>
	/// 各要素を変換した配列を返す
	/// </summary>
	public static TResult[] Convert<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> converter)
	{
		// Eager: the whole source is enumerated here, not later as with LINQ Select.
		var result = new List<TResult>();
		foreach (var e in source)
		{
			result.Add(converter(e));
		}
		return result.ToArray();
	}

	/// <summary>
	/// null の要素を除いた配列
	/// </summary>
	public static T[] NotNull<T>(this T[] source) where T : class
	{
		return Array.FindAll(source, e => e != null);
	}

	/// <summary>
	/// 条件に合う最初の要素を置き換える（配列そのものを書き換える）。置き換えたら true。
	/// </summary>
	public static bool ReplaceFirst<T>(this T[] source, Predicate<T> match, T replacement)
	{
		// Only the first match is replaced; later matches stay as they are.
		int index = Array.FindIndex(source, match);
		if (index < 0)
		{
			return false;
		}
		source[index] = replacement;
		return true;
	}

	/// <summary>
	/// page ページ目（1始まり）の要素。1ページ perPage 個。範囲外のページは空配列。
	/// </summary>
	public static T[] Paginate<T>(this T[] source, int perPage, int page)
	{
		// A bad perPage or page gives an empty array instead of throwing.
		if (perPage <= 0 || page < 1)
		{
			return new T[0];
		}
		// For 7 items, perPage 3 and page 3: start is 6 and count is min(3, 1) = 1, so the last
		// item is returned; page 4 gives start 9, which is at least 7, so the result is empty.
		int start = (page - 1) * perPage;
		if (start >= source.Length)
		{
			return new T[0];
		}
		int count = Math.Min(perPage, source.Length - start);
		var result = new T[count];
		Array.Copy(source, start, result, 0, count);
		return result;
	}

	#endregion

	#region GameObject

	/// <summary>
	/// オブジェクトと子孫すべてのレイヤーを、名前で指定したレイヤーにする
	/// </summary>
	public static void SetLayerRecursively(this UnityEngine.GameObject self, string layerName)
	{
		int layer = UnityEngine.LayerMask.NameToLayer(layerName);
		// The true argument includes inactive descendants.
		foreach (var t in self.GetComponentsInChildren<UnityEngine.Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	#endregion

	#region game data

	/// <summary>
	/// 所持アイテム情報（1件が1個）をアイテムにする
	/// </summary>
	public static Item[] ToItems(this ItemListResponse.ItemInfo[] source)
	{
		// Only Id and MstItemCode are copied; other Item members keep their defaults.
		return Array.ConvertAll(source, info => new Item { Id = info.Id, MstItemCode = info.MstItemCode });
	}

	/// <summary>
	/// マスタコードが一致する最初のアイテム。無ければ null。
	/// </summary>
	public static Item FindItemByCode(this Item[] source, string mstItemCode)
	{
		return Array.Find(source, item => item.MstItemCode == mstItemCode);
	}

	/// <summary>
	/// ユニットに使うアイテム（スキル進化・レベル上限開放）
	/// </summary>
	public static Item[] FindUseItemTypes(this Item[] source)
	{
		return Array.FindAll(source, item => item.MstItem.IsRequireTargetUnit);
	}

	/// <summary>
	/// AP回復アイテム（固定回復・割合回復）
	/// </summary>
	public static Item[] FindApItemTypes(this Item[] source)
	{
		return Array.FindAll(source, item =>
			item.MstItem.UsableItemType == (int)MstItem.UsableItemTypeEnum.ApRecoveryFixed ||
			item.MstItem.UsableItemType == (int)MstItem.UsableItemTypeEnum.ApRecoveryRatio);
	}

	/// <summary>
	/// パーティ情報からパーティを組み立てる。メンバーのユニットには所属パーティと並び順を書き込む。
	/// ユニットIDが 0 や units に無い枠は空きのまま。
	/// </summary>
	public static Party[] GetPartiesAndUpdatePartyUnits(this PartyListResponse.PartyInfo[] source, Unit[] units)
	{
		var parties = new Party[source.Length];
		for (int i = 0; i < source.Length; ++i)
		{
			var info = source[i];
			var party = new Party();
			party.Index = info.PartyIndex;
			// Slots are 1-based: Order1 is slot 1.
			int[] orders = { info.Order1, info.Order2, info.Order3 };
			for (int order = 1; order <= orders.Length; ++order)
			{
				int unitId = orders[order - 1];
				// A unit ID of 0 marks an empty slot.
				if (unitId == 0)
				{
					continue;
				}
				// If one unit ID appears in two parties, the unit keeps the PartyIndex and
				// OrderInParty of whichever party comes later in source.
				var unit = Array.Find(units, u => u.ID == unitId);
				if (unit == null)
				{
					continue;
				}
				unit.PartyIndex = info.PartyIndex;
				unit.OrderInParty = order;
				party.AddMemberAt(order, unit);
			}
			// Every PartyInfo yields a Party, even when all three of its slots are empty.
			parties[i] = party;
		}
		return parties;
	}

	#endregion
}
