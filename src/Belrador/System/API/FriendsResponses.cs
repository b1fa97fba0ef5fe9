/*
 * Request and response types for the friends API. Each request derives from APIRequestWithSign, so
 * it carries the signed user token. Its SetParam copies the caller's positional arguments into
 * public fields, and those fields are packed as the parameters. Responses put their payload in a
 * data field, and actions with no payload reuse EmptyResponse. The closing extension reads the
 * new-offer count without a null check by the caller.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 相手のユーザーを指定するリクエスト（/friends/send_friend_offer, approve_offer, reject_offer, reject_friend）
	/// </summary>
	public class FriendsActionRequest : APIRequestWithSign
	{
		public int user_id;

		public override void SetParam( params object[] requestParams )
		{
			// The same request type serves four endpoints, so only the target user differs.
			// requestParams[0] must be a boxed int: an unboxing cast throws InvalidCastException
			// for any other type, such as a long, and an empty array throws
			// IndexOutOfRangeException.
			this.user_id = (int)requestParams[0];
		}
	}

	/// <summary>
	/// /friends/friends のレスポンス（リクエストは EmptyRequestWithSign）。フレンド一覧。
	/// </summary>
	public class FriendsFriendsResponse : APIResponse
	{
		public FriendInfo[] data;
	}

	/// <summary>
	/// /friends/offereds のレスポンス（リクエストは EmptyRequestWithSign）。届いているフレンド申請。
	/// </summary>
	public class FriendsOfferedsResponse : APIResponse
	{
		public FriendInfo[] data;
	}

	/// <summary>
	/// /friends/send_friend_offer のレスポンス
	/// </summary>
	public class FriendsSendFriendOfferResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /friends/approve_offer のレスポンス
	/// </summary>
	public class FriendsApproveOfferResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /friends/reject_offer のレスポンス
	/// </summary>
	public class FriendsRejectOfferResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /friends/reject_friend のレスポンス
	/// </summary>
	public class FriendsRejectFriendResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /friends/search のリクエスト
	/// </summary>
	public class FriendsSearchRequest : APIRequestWithSign
	{
		public string knights_id;

		public override void SetParam( params object[] requestParams )
		{
			// A null argument passes through the string cast, so knights_id is then sent as null.
			this.knights_id = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /friends/search のレスポンス。見つからなければエラーコード 406。
	/// </summary>
	public class FriendsSearchResponse : APIResponse
	{
		public FriendInfo data;

		public FriendInfo Data { get { return data; } }
	}

	/// <summary>
	/// /friends/protect のリクエスト
	/// </summary>
	public class FriendsProtectRequest : APIRequestWithSign
	{
		public int user_id;
		public bool protect;

		public override void SetParam( params object[] requestParams )
		{
			// Argument order is fixed: user id at index 0, then the protect flag at index 1. Both
			// must be present and of exactly these types.
			this.user_id = (int)requestParams[0];
			this.protect = (bool)requestParams[1];
		}
	}

	/// <summary>
	/// /friends/protect のレスポンス
	/// </summary>
	public class FriendsProtectResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /friends/invite_code のリクエスト（レスポンスは EmptyResponse、受け付けられなければ 400 番台のエラー）
	/// </summary>
	public class FriendsInviteCodeRequest : APIRequestWithSign
	{
		public string invite_code;

		public override void SetParam( params object[] requestParams )
		{
			// The code is sent as given. Any check of its validity is left to the server's error
			// response.
			this.invite_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /friends/fresh_user_count のリクエスト（数える対象を絞るとき）
	/// </summary>
	public class FriendsFreshFriendCountRequest : APIRequestWithSign
	{
		/// <summary>
		/// 数える対象（"friend_offereds" など）
		/// </summary>
		public string target;

		public override void SetParam( params object[] requestParams )
		{
			// target narrows what is counted. Without this request type, EmptyRequestWithSign is
			// used.
			this.target = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /friends/fresh_user_count のレスポンス。新着の件数。
	/// </summary>
	public class FriendsFreshUserCountResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		/// <summary>
		/// One count per category. The lowercase field names are the keys the response is unpacked
		/// from, so renaming them breaks reading.
		/// </summary>
		public class ResponseData
		{
			public int friends;
			public int friend_offereds;
			public int reinforcement_histories;

			public int Friends { get { return friends; } }
			public int Friend_offereds { get { return friend_offereds; } }
			public int Reinforcement_histories { get { return reinforcement_histories; } }

			public override string ToString()
			{
				return string.Format( "[ResponseData: friends={0}, friend_offereds={1}, reinforcement_histories={2}]", friends, friend_offereds, reinforcement_histories );
			}
		}
	}

	/// <summary>
	/// 新着件数の読み出し
	/// </summary>
	public static class FriendsFreshUserCountResponseExtensions
	{
		/// <summary>
		/// 新着のフレンド申請の件数（データがなければ 0）
		/// </summary>
		public static int GetFriendOffereds( this FriendsFreshUserCountResponse.ResponseData data )
		{
			// A missing payload reads as zero. For example, a response whose data is null gives 0,
			// and data with friend_offereds = 3 gives 3.
			return data == null ? 0 : data.friend_offereds;
		}
	}
}
