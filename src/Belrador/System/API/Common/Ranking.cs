namespace Belrador.System.API.Common
{
	/// <summary>
	/// クエスト終了時のランキング（イベントポイント）情報
	/// </summary>
	public class Ranking
	{
		/// <summary>
		/// ランキングの種類。値はランキング履歴 API の ranking_type として送られる。
		/// </summary>
		public enum RankingType
		{
			/// <summary>
			/// ランキングクエスト
			/// </summary>
			Ranking = 1,
			/// <summary>
			/// 共同戦闘
			/// </summary>
			Raid = 2,
		}

		/// <summary>
		/// 今回獲得したポイント
		/// </summary>
		public int point;
		/// <summary>
		/// 累計ポイント
		/// </summary>
		public int total_point;
		/// <summary>
		/// 今回到達したポイント報酬（報酬はメッセージボックスに送られる）
		/// </summary>
		public Reward[] rewards;

		/// <summary>
		/// ポイント到達報酬
		/// </summary>
		public class Reward
		{
			/// <summary>
			/// 到達ポイント
			/// </summary>
			public int achieve_point;

			public override string ToString()
			{
				return string.Format( "[Reward: achieve_point={0}]", achieve_point );
			}
		}

		public override string ToString()
		{
			return string.Format( "[Ranking: point={0}, total_point={1}, rewards={2}]", point, total_point, rewards == null ? 0 : rewards.Length );
		}
	}
}
