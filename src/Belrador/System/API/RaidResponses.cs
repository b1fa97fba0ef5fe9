/*
 * Request and reply types for raid battles. /raid/info returns the player's own raid and its
 * unconfirmed rewards, and /raid/rescues returns the rescue requests received. /raid/results
 * returns one page of results, and /raid/request_rescue asks for help with a raid chosen by id.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /raid/info のリクエスト
	/// </summary>
	public class RaidInfoRequest : APIRequestWithSign
	{
		/// <summary>
		/// 状態を読み直すか
		/// </summary>
		public bool reload;

		public override void SetParam( params object[] requestParams )
		{
			// The value must be a boxed bool, because a null throws on unboxing.
			this.reload = (bool)requestParams[0];
		}
	}

	/// <summary>
	/// /raid/info のレスポンス。自分の共同戦闘。
	/// </summary>
	public class RaidInfoResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// The player's raid. RaidRescuesResponse uses the same RaidBattleInfo type for each
			/// rescue request.
			/// </summary>
			public RaidBattleInfo raid;
			/// <summary>
			/// 討伐した共同戦闘の報酬（確認前のもの）
			/// </summary>
			public RewardBaseInfo[] rewards;

			public RaidBattleInfo Raid { get { return raid; } }
			public RewardBaseInfo[] Rewards { get { return rewards; } }
		}
	}

	/// <summary>
	/// /raid/rescues のレスポンス（リクエストは EmptyRequestWithSign）。届いている救援要請。
	/// </summary>
	public class RaidRescuesResponse : APIResponse
	{
		public RaidBattleInfo[] data;

		public RaidBattleInfo[] Data { get { return data; } }
	}

	/// <summary>
	/// /raid/results のリクエスト
	/// </summary>
	public class RaidResultsRequest : APIRequestWithSign
	{
		public int page;

		/// <summary>
		/// A page number as in MissionsListRequest, with the paging fields of the reply coming from
		/// AbstractPagenateData.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.page = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /raid/results のレスポンス。討伐結果一覧の1ページ。
	/// </summary>
	public class RaidResultsResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData : AbstractPagenateData
		{
			public RaidResultDetailInfo[] results;

			public ResponseData()
			{
			}

			public RaidResultDetailInfo[] Results { get { return results; } }
		}
	}

	/// <summary>
	/// /raid/request_rescue のリクエスト（レスポンスは EmptyResponse）
	/// </summary>
	public class RaidRequestRescueRequest : APIRequestWithSign
	{
		public int raid_battle_id;
		/// <summary>
		/// 救援を頼む相手（Constant.MAILBOX_RESCUE_REQUEST_TYPE の値）
		/// </summary>
		public int target;

		public override void SetParam( params object[] requestParams )
		{
			// Both values must be boxed ints, in this order: the raid id, then the target.
			this.raid_battle_id = (int)requestParams[0];
			this.target = (int)requestParams[1];
		}
	}
}
