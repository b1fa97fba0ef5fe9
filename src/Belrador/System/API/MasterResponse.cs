using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /masters のレスポンス（リクエストは EmptyRequestWithSign）。zip 圧縮されたマスタデータ。
	/// </summary>
	public class MasterResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// zip 圧縮されたマスタ（形式は MasterUnzippedData）
			/// </summary>
			public byte[] zipped_masters;

			public byte[] ZippedMasters { get { return zipped_masters; } }

			/// <summary>
			/// 解凍する（時間がかかるので Server はメインスレッド外で呼ぶ）。
			/// </summary>
			public MasterUnzippedData Unzip()
			{
				return MasterUnzippedData.ExtractMastersFromZipData( zipped_masters );
			}
		}
	}

	/// <summary>
	/// /period_masters のレスポンス（リクエストは EmptyRequestWithSign）。zip 圧縮された期間系マスタデータ。
	/// </summary>
	public class PeriodMasterResponse : APIResponse
	{
		public MasterResponse.ResponseData data;

		public MasterResponse.ResponseData Data { get { return data; } }
	}
}
