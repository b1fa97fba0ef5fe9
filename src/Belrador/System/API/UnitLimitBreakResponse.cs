using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/limit_break のリクエスト
	/// </summary>
	public class UnitLimitBreakRequset : APIRequestWithSign
	{
		public int unit_id;
		/// <summary>
		/// 使うアイテムの MstItem コード
		/// </summary>
		public string material_code;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			this.material_code = (string)requestParams[1];
		}
	}

	/// <summary>
	/// /units/limit_break のレスポンス
	/// </summary>
	public class UnitLimitBreakResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			public LimitBreaks limit_breaks;
			/// <summary>
			/// 限界突破後の最大レベル
			/// </summary>
			public int real_max_lv;

			public LimitBreaks Limit_breaks { get { return limit_breaks; } }
			public int Real_max_lv { get { return real_max_lv; } }

			public class LimitBreaks
			{
				/// <summary>
				/// 限界突破数（[0] 変化前, [1] 変化後）
				/// </summary>
				public int[] ext_lv_count;

				public int[] Ext_lv_count { get { return ext_lv_count; } }
			}
		}
	}
}
