/*
 * Shapes for the reinforcement endpoints: listing and history of helpers, setting your own helper
 * unit and protecting a user. Requests unbox their positional SetParam arguments into fields. Set
 * and protect return EmptyResponse subclasses, so any outcome other than failure carries no data.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /reinforcements/list のレスポンス（リクエストは EmptyRequestWithSign）。選べる助っ人。
	/// </summary>
	public class ReinforcementsListResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public Reinforcement[] reinforcements;

			public Reinforcement[] Reinforcements { get { return reinforcements; } }
		}
	}

	/// <summary>
	/// /reinforcements/histories のレスポンス（リクエストは EmptyRequestWithSign）。助っ人をしてくれたユーザー（新しい順）。
	/// </summary>
	public class ReinforcementsHistoriesResponse : APIResponse
	{
		/// <summary>
		/// Unlike most responses in this set, data here is the array itself, with no ResponseData
		/// wrapper and no property.
		/// </summary>
		public FriendInfo[] data;
	}

	/// <summary>
	/// /reinforcements/set のリクエスト。自分の助っ人ユニットを設定する。
	/// </summary>
	public class ReinforcementsSetRequest : APIRequestWithSign
	{
		public int unit_id;
		/// <summary>
		/// 助っ人に持たせる武器（指定しなければ null）
		/// </summary>
		public int? item_id;

		/// <summary>
		/// Takes two arguments, a boxed int unit id and then a nullable weapon id. Both must be
		/// present even when no weapon is given.
		/// </summary>
		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			// Unboxing to int? accepts either a boxed int or null. Passing null at index 1 leaves
			// item_id without a value.
			this.item_id = (int?)requestParams[1];
		}
	}

	/// <summary>
	/// /reinforcements/set のレスポンス
	/// </summary>
	public class ReinforcementsSetResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /reinforcements/protect のリクエスト
	/// </summary>
	public class ReinforcementsProtectRequest : APIRequestWithSign
	{
		public int user_id;
		public bool protect;

		public override void SetParam( params object[] requestParams )
		{
			this.user_id = (int)requestParams[0];
			// Must be a boxed bool. Passing null throws NullReferenceException, because bool is
			// not nullable.
			this.protect = (bool)requestParams[1];
		}
	}

	/// <summary>
	/// /reinforcements/protect のレスポンス
	/// </summary>
	public class ReinforcementsProtectResponse : EmptyResponse
	{
	}
}
