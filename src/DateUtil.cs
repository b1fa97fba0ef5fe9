using System;
using System.Globalization;
using Belrador.System;

/// <summary>
/// 日時の変換と表示用の文字列
/// </summary>
public static class DateUtil
{
	/// <summary>
	/// 日時文字列（ISO8601 など）を DateTime にする
	/// </summary>
	public static DateTime Parse(string source)
	{
		return DateTime.Parse(source, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Parse と同じ
	/// </summary>
	public static DateTime GetDateTime(string source)
	{
		return Parse(source);
	}

	/// <summary>
	/// 日時とサーバの現在時刻を比べる。過去なら負、同時刻なら 0、未来なら正。
	/// </summary>
	public static int GetDateTimeCompare(string source)
	{
		return DateTime.Compare(Parse(source), ServerDate.Now);
	}

	/// <summary>
	/// "yyyy-MM-ddTHH:mm:ss" 形式の文字列（Extensions.ToISO8601 と同じ）
	/// </summary>
	public static string ToISO8601(DateTime source)
	{
		return source.ToISO8601();
	}

	/// <summary>
	/// サーバの現在時刻からの隔たりを「3日」「5時間」「10分」のように一番大きい単位で表し、
	/// 過去なら pastSuffix、未来なら futureSuffix を付ける。1分未満は「1分」とする。
	/// 例: 2時間前の日時と ("前", "後") なら "2時間前"。
	/// </summary>
	public static string GetRelativeDateString(DateTime target, string pastSuffix, string futureSuffix)
	{
		TimeSpan span = target - ServerDate.Now;
		bool isPast = span < TimeSpan.Zero;
		if (isPast)
		{
			span = span.Negate();
		}

		string amount;
		if (span.TotalDays >= 1)
		{
			amount = string.Format("{0}日", (int)span.TotalDays);
		}
		else if (span.TotalHours >= 1)
		{
			amount = string.Format("{0}時間", (int)span.TotalHours);
		}
		else
		{
			amount = string.Format("{0}分", Math.Max(1, (int)span.TotalMinutes));
		}
		return amount + (isPast ? pastSuffix : futureSuffix);
	}
}
