namespace Belrador.System.API.Internal
{
	/// <summary>
	/// API レスポンスの基底クラス。
	/// データ部（data）は派生クラスが持つ。
	/// </summary>
	public class APIResponse
	{
		/// <summary>
		/// ヘッダ部
		/// </summary>
		public ResponseHead head;

		/// <summary>
		/// ヘッダ部
		/// </summary>
		public class ResponseHead
		{
			/// <summary>
			/// 1 なら成功、それ以外はエラー。
			/// </summary>
			public int status;
			/// <summary>
			/// エラーコード（Server.ERR_* など）
			/// </summary>
			public int error_code;
			/// <summary>
			/// エラーメッセージ
			/// </summary>
			public string message;
			/// <summary>
			/// サーバ時刻 (ISO8601)。ない場合は null。
			/// </summary>
			public string server_time;
			/// <summary>
			/// マスタのバージョン。ない場合は null。
			/// </summary>
			public ResponseVersion version;

			public override string ToString()
			{
				return string.Format( "[ResponseHead: status={0}, error_code={1}, message={2}, server_time={3}, version={4}]", status, error_code, message, server_time, version );
			}
		}

		/// <summary>
		/// マスタのバージョン情報
		/// </summary>
		public class ResponseVersion
		{
			public string master_version;
			public string period_master_version;

			public override string ToString()
			{
				return string.Format( "[ResponseVersion: master_version={0}, period_master_version={1}]", master_version, period_master_version );
			}
		}

		public override string ToString()
		{
			return string.Format( "[{0}: head={1}]", GetType().Name, head );
		}
	}
}
