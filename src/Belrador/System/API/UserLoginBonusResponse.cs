using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /users/login_bonus のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class UserLoginBonusResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// スタンプ台紙の何日目か
			/// </summary>
			public int bonus_day;
			/// <summary>
			/// 何周目か（0 はじまり）
			/// </summary>
			public int cycle_num;
			/// <summary>
			/// 今日の毎日ボーナスがあるか
			/// </summary>
			public bool daily;
			/// <summary>
			/// 周回ボーナスがあるか
			/// </summary>
			public bool cycle;
			/// <summary>
			/// 受け取ったボーナスの MstLoginBonus のコード（[0] 毎日, [1] 周回）
			/// </summary>
			public string[] bonuses;
			/// <summary>
			/// 助っ人として使われて得たポイント
			/// </summary>
			public Point[] reinforcement_point;

			public int BonusDay { get { return bonus_day; } }
			public int CycleNum { get { return cycle_num; } }
			public bool Daily { get { return daily; } }
			public bool Cycle { get { return cycle; } }
			public string[] Bonuses { get { return bonuses; } }
			public Point[] ReinforcementPoint { get { return reinforcement_point; } }

			/// <summary>
			/// ポイントの変化。どちらか一方だけが入り、[0] が変化前、[1] が変化後。
			/// </summary>
			public class Point
			{
				public int[] friend_point;
				public int[] event_point;

				public int[] FriendPoint { get { return friend_point; } }
				public int[] EventPoint { get { return event_point; } }
			}

			public override string ToString()
			{
				return string.Format( "[ResponseData: bonus_day={0}, cycle_num={1}, daily={2}, cycle={3}, bonuses={4}]", bonus_day, cycle_num, daily, cycle, bonuses == null ? string.Empty : string.Join( ",", bonuses ) );
			}
		}
	}
}
