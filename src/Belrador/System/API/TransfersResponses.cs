/*
 * Shapes for moving an account to another device. Info and issue report whether a transfer code
 * exists and what it is. The transfer request sends a code and password without a signature and
 * gets back an RSA-encrypted user token. The token is decrypted through RSA.decrypt only when the
 * UserToken property is read.
 */
using Belrador.System.API.Internal;
using Belrador.System.Crypt;

namespace Belrador.System.API
{
	/// <summary>
	/// /transfers/info のレスポンス（リクエストは EmptyRequestWithSign）。発行済みの機種変更コード。
	/// </summary>
	public class TransfersInfoResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 有効な機種変更コードがあるか
			/// </summary>
			public bool exists;
			/// <summary>
			/// Only meaningful when exists is true. Otherwise it may be null.
			/// </summary>
			public string transfer_code;

			public bool Exists { get { return exists; } }
			public string TransferCode { get { return transfer_code; } }
		}
	}

	/// <summary>
	/// /transfers/issue のリクエスト。機種変更コードを発行する。
	/// </summary>
	public class TransfersIssueRequest : APIRequestWithSign
	{
		public string password;

		public override void SetParam( params object[] requestParams )
		{
			this.password = (string)requestParams[0];
		}
	}

	/// <summary>
	/// /transfers/issue のレスポンス
	/// </summary>
	public class TransfersIssueResponse : APIResponse
	{
		/// <summary>
		/// Reuses the info response's ResponseData type, so issuing returns the same exists and
		/// transfer_code pair.
		/// </summary>
		public TransfersInfoResponse.ResponseData data;

		public TransfersInfoResponse.ResponseData Data { get { return data; } }
	}

	/// <summary>
	/// /transfers/transfer のリクエスト。引き継ぎ先の端末はまだ引き継ぐユーザーのトークンを持たないので署名しない。
	/// </summary>
	public class TransfersTransferRequest : APIRequest
	{
		/// <summary>
		/// This class derives from APIRequest rather than APIRequestWithSign.
		/// </summary>
		public string transfer_code;
		public string password;

		public override void SetParam( params object[] requestParams )
		{
			this.transfer_code = (string)requestParams[0];
			this.password = (string)requestParams[1];
		}
	}

	/// <summary>
	/// /transfers/transfer のレスポンス。引き継いだユーザーのトークン。
	/// </summary>
	public class TransfersTransferResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// レスポンス用の公開鍵で RSA 暗号化されたユーザートークン
			/// </summary>
			public byte[] user_token;

			/// <summary>
			/// 復号したユーザートークン
			/// </summary>
			public string UserToken
			{
				// Runs RSA.decrypt on every read and caches nothing, so callers that need the
				// token several times should keep the result.
				get { return user_token == null ? null : RSA.decrypt( user_token ); }
			}
		}
	}
}
