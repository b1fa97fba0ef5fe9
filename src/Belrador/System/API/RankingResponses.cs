/*
 * Request and response shapes for the ranking endpoints. Each request class copies positional
 * arguments from SetParam into public fields. Each response class holds its payload in a nested
 * ResponseData, whose public snake_case fields are read back through read-only properties that
 * return them as is. Nothing here fills in defaults, so every array or string stays null until
 * something assigns it.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// イベントを指定するリクエスト
	/// </summary>
	public class RankingQuestHighRankersRequest : APIRequestWithSign
	{
		public string mst_event_code;

		/// <summary>
		/// Expects requestParams[0] to be a string. A missing element throws
		/// IndexOutOfRangeException and a non-string throws InvalidCastException. A null element
		/// simply leaves mst_event_code null.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.mst_event_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /rankings/quests/high_rankers のレスポンス。イベントの上位ランカー。
	/// </summary>
	public class RankingQuestHighRankersResponse : APIResponse
	{
		public ResponseData data;

		/// <summary>
		/// Returns the very instance held in data, so it is null whenever data has not been
		/// assigned.
		/// </summary>
		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// May be null as well as empty, so callers must check both before iterating.
			/// </summary>
			public RankerEntry[] ranker_entries;
			/// <summary>
			/// 最終更新日時（表示用の文字列）
			/// </summary>
			public string updated_at;

			public RankerEntry[] RankerEntries { get { return ranker_entries; } }
			public string UpdatedAt { get { return updated_at; } }
		}
	}

	/// <summary>
	/// /rankings/quests/achieve_rewards のリクエスト
	/// </summary>
	public class RankingQuestAchieveRewardsRequest : APIRequestWithSign
	{
		public string mst_event_code;

		/// <summary>
		/// Same contract as the high rankers request: one string at index 0, and a null becomes a
		/// null field.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.mst_event_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /rankings/quests/achieve_rewards のレスポンス。イベントのポイント到達報酬。
	/// </summary>
	public class RankingQuestAchieveRewardsResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public PointRewardEntry[] point_reward_entries;

			public PointRewardEntry[] PointRewardEntries { get { return point_reward_entries; } }
		}
	}

	/// <summary>
	/// /rankings/quests/histories のリクエスト
	/// </summary>
	public class RankingQuestHistoriesRequest : APIRequestWithSign
	{
		/// <summary>
		/// Ranking.RankingType の値
		/// </summary>
		public int ranking_type;

		public override void SetParam( params object[] requestParams )
		{
			// This is an unbox, so the argument must be a boxed int. A boxed long or other numeric
			// type throws InvalidCastException instead of converting.
			this.ranking_type = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /rankings/quests/histories のレスポンス。過去のイベントでの順位。
	/// </summary>
	public class RankingQuestHistoriesResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// One entry per past event, in whatever order the payload gives them. Nothing here
			/// sorts them.
			/// </summary>
			public RankingHistory[] ranking_histories;

			public RankingHistory[] RankingHistories { get { return ranking_histories; } }
		}
	}

	/// <summary>
	/// /rankings/jiiyas/list のレスポンス（リクエストは EmptyRequestWithSign）。じいやのランキング。
	/// </summary>
	public class RankingJiiyaListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// Can be null if the payload lacks it, because no default array is created.
			/// </summary>
			public RankingInfo[] rankings;

			public RankingInfo[] Rankings { get { return rankings; } }
		}
	}
}
