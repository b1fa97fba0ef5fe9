/*
 * Request and reply types for /items/use_item. The caller passes the master item code as the
 * single SetParam value, and the reply reports the stamina after use together with the point
 * stamina recovery counts from.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /items/use_item のリクエスト
	/// </summary>
	public class ItemsUseItemRequest : APIRequestWithSign
	{
		public string mst_item_code;

		public override void SetParam( params object[] requestParams )
		{
			// A non-string argument throws InvalidCastException, while a null goes through
			// unchanged.
			this.mst_item_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /items/use_item のレスポンス。使用後のスタミナ。
	/// </summary>
	public class ItemsUseItemResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public int stamina;
			/// <summary>
			/// スタミナの回復起点 (ISO8601)
			/// </summary>
			public string stamina_recovered_at;

			public int Stamina { get { return stamina; } }
			public string StaminaRecoveredAt { get { return stamina_recovered_at; } }
		}
	}
}
