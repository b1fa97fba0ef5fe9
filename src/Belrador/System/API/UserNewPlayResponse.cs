using Belrador.System.API.Internal;
using Belrador.System.Crypt;

namespace Belrador.System.API
{
	/// <summary>
	/// /users/new_play のレスポンス（リクエストは EmptyRequest、署名なし）。
	/// サーバは新しいユーザーを作り、そのユーザートークンを返す。
	/// </summary>
	public class UserNewPlayResponse : APIResponse
	{
		public ResponseData data;

		public class ResponseData
		{
			/// <summary>
			/// レスポンス用の公開鍵で RSA 暗号化されたユーザートークン
			/// </summary>
			public byte[] user_token;

			/// <summary>
			/// 復号したユーザートークン（届いていなければ null）
			/// </summary>
			public string DecryptedUserToken
			{
				get { return user_token == null ? null : RSA.decrypt( user_token ); }
			}
		}
	}
}
