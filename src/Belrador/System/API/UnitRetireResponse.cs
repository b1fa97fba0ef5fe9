/*
 * Shapes for retiring units. The request sends the unit ids with the gold amount shown on screen.
 * The response lists the retired units and the total gold.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/retire のリクエスト
	/// </summary>
	public class UnitRetireRequest : APIRequestWithSign
	{
		public int[] unit_ids;
		/// <summary>
		/// 画面に表示した支給額
		/// </summary>
		public int gold;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_ids = (int[])requestParams[0];
			// gold is the amount shown to the player, sent alongside the ids. total_gold in the
			// response is a separate value.
			this.gold = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /units/retire のレスポンス
	/// </summary>
	public class UnitRetireResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// Compare these ids with unit_ids to see which units were actually retired.
			/// </summary>
			public RetireUnit[] retire_units;
			public int total_gold;

			public RetireUnit[] Retire_units { get { return retire_units; } }
			public int Total_gold { get { return total_gold; } }

			public class RetireUnit
			{
				public int unit_id;

				public int Unit_id { get { return unit_id; } }
			}
		}
	}
}
