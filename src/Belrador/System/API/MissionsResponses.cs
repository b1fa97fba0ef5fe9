/*
 * Request and reply types for the /missions endpoints: a flag for unseen missions, a paged list
 * shared by /missions/progress and /missions/cleared, and reward replies for receiving one mission
 * or all of them. Each request class is filled by SetParam from positional values and signed
 * through APIRequestWithSign, and its public fields are the parameters that are sent.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /missions/check のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class MissionsCheckResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 未確認のミッションがあるか
			/// </summary>
			public bool new_mission;

			public bool NewMission { get { return new_mission; } }
		}
	}

	/// <summary>
	/// /missions/progress, /missions/cleared のリクエスト
	/// </summary>
	public class MissionsListRequest : APIRequestWithSign
	{
		public int page;

		public override void SetParam( params object[] requestParams )
		{
			// The value must be a boxed int, because unboxing a null or a boxed long throws.
			this.page = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /missions/progress, /missions/cleared のレスポンス。ミッション一覧の1ページ。
	/// </summary>
	public class MissionsListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		/// <summary>
		/// The paging fields come from AbstractPagenateData, and only the mission array is added
		/// here.
		/// </summary>
		public class ResponseData : AbstractPagenateData
		{
			public MissionInfo[] missions;

			public ResponseData()
			{
			}

			public MissionInfo[] Missions { get { return missions; } }
		}
	}

	/// <summary>
	/// ミッションを指定するリクエスト（/missions/receive, /missions/confirm）
	/// </summary>
	public class MissionsReceiveRequest : APIRequestWithSign
	{
		public string mst_mission_code;

		/// <summary>
		/// The same single code serves both /missions/receive and /missions/confirm.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.mst_mission_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /missions/receive のレスポンス。受け取った報酬（メッセージボックスに送られる）。
	/// </summary>
	public class MissionsReceiveResponse : APIResponse
	{
		/// <summary>
		/// This is a single reward info for the one mission named in the request, while
		/// /missions/receive_all returns an array.
		/// </summary>
		public MissionRewardInfo data;
	}

	/// <summary>
	/// /missions/receive_all のレスポンス（リクエストは EmptyRequestWithSign）
	/// </summary>
	public class MissionsReceiveAllResponse : APIResponse
	{
		public MissionRewardInfo[] data;
	}
}
