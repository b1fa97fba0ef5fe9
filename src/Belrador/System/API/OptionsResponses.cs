/*
 * Request and reply types for /options: redeeming a serial code, whose reply has no data part, and
 * updating push-notification settings, whose reply returns the flag the server kept.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /options/serial_code のリクエスト
	/// </summary>
	public class OptionsSerialCodeRequest : APIRequestWithSign
	{
		public string serial_code;

		public override void SetParam( params object[] requestParams )
		{
			this.serial_code = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /options/serial_code のレスポンス
	/// </summary>
	public class OptionsSerialCodeResponse : EmptyResponse
	{
	}

	/// <summary>
	/// /options/push のリクエスト。プッシュ通知の受け取りとトークン。
	/// </summary>
	public class OptionsPushRequest : APIRequestWithSign
	{
		public bool push_require;
		public string push_token;

		public override void SetParam( params object[] requestParams )
		{
			// Argument order is fixed, with the bool flag first and the token string second.
			// Swapping them throws InvalidCastException, but a null token is accepted.
			this.push_require = (bool)requestParams[0];
			this.push_token = (string)requestParams[1];
		}
	}

	/// <summary>
	/// /options/push のレスポンス。サーバに記録された設定。
	/// </summary>
	public class OptionsPushResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public bool push_require;

			public bool PushRequire { get { return push_require; } }
		}
	}
}
