using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /princesses/temper のリクエスト
	/// </summary>
	public class PrincessesTemperRequest : APIRequestWithSign
	{
		/// <summary>
		/// MstPrincess.FluctuationCause の値
		/// </summary>
		public int cause;
		/// <summary>
		/// ご機嫌の変化量
		/// </summary>
		public int count;

		public override void SetParam( params object[] requestParams )
		{
			this.cause = (int)(MstPrincess.FluctuationCause)requestParams[0];
			this.count = (int)requestParams[1];
		}
	}

	/// <summary>
	/// /princesses/temper のレスポンス
	/// </summary>
	public class PrincessesTemperResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// ご機嫌（[0] 変化前, [1] 変化後）
			/// </summary>
			public int[] temper;

			public int[] Temper { get { return temper; } }
		}
	}
}
