/*
 * Read-only holder for one ranking as the server sends it: title, score unit, update time and the
 * ranked entries.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// ランキング1つ分（タイトル・単位・更新日時と上位ランカー）
	/// </summary>
	public class RankingInfo
	{
		public string title;
		/// <summary>
		/// スコアの単位
		/// </summary>
		public string unit;
		/// <summary>
		/// 最終更新日時（表示用の文字列）
		/// </summary>
		public string updated_at;
		public RankerEntry[] ranker_entries;

		public string Title { get { return title; } }
		public string Unit { get { return unit; } }
		public string UpdatedAt { get { return updated_at; } }
		public RankerEntry[] RankerEntries { get { return ranker_entries; } }

		public override string ToString()
		{
			// Prints the number of entries, 0 when the array is null, not the entries themselves.
			return string.Format( "[RankingInfo: title={0}, unit={1}, updated_at={2}, ranker_entries={3}]", title, unit, updated_at, ranker_entries == null ? 0 : ranker_entries.Length );
		}
	}
}
