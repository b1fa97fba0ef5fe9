using Belrador.System.Crypt;

namespace Belrador.System.API.Internal
{
	/// <summary>
	/// 署名つきリクエストの基底クラス。
	/// 署名は保存されたユーザートークンを、リクエスト用の公開鍵で RSA 暗号化したもの。
	/// サーバは対になる秘密鍵で復号し、ユーザーを特定する。
	/// </summary>
	public abstract class APIRequestWithSign : APIRequest
	{
		/// <summary>
		/// RSA で暗号化されたユーザートークン。
		/// </summary>
		public byte[] signature;

		public APIRequestWithSign() : base()
		{
		}

		/// <summary>
		/// 送信直前に呼ばれる。トークンは送信のたびに読み直すので、
		/// new_play や機種変更でトークンが変わった後の送信にも正しい署名がつく。
		/// </summary>
		public void SetSignature()
		{
			this.signature = RSA.encrypt( ClientInfo.UserToken.Value ?? string.Empty );
		}
	}
}
