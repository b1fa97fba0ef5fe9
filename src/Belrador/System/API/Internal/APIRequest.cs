namespace Belrador.System.API.Internal
{
	/// <summary>
	/// API リクエストの基底クラス。
	/// Server.SendRequest は this を ObjectPacker でそのまま pack して送るので、
	/// 派生クラスの public フィールドがそのまま API のパラメータ（snake_case のキー）になる。
	/// </summary>
	public abstract class APIRequest
	{
		public APIRequest()
		{
		}

		/// <summary>
		/// Server から渡された値を、呼び出し順のままパラメータのフィールドに格納する。
		/// </summary>
		public abstract void SetParam( params object[] requestParams );
	}
}
