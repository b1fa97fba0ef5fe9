using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/enhance のリクエスト
	/// </summary>
	public class UnitEnhanceRequest : APIRequestWithSign
	{
		/// <summary>
		/// 強化するユニット
		/// </summary>
		public int unit_id;
		/// <summary>
		/// 1: ユニットを素材にする, 2: 属性のかけらを素材にする
		/// </summary>
		public int enhance_type;
		/// <summary>
		/// 素材にするユニット（enhance_type 1）
		/// </summary>
		public int[] material_unit_ids;
		/// <summary>
		/// 素材にする属性のかけら（enhance_type 2）
		/// </summary>
		public ElementPieces element_pieces;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			this.enhance_type = (int)requestParams[1];
			this.material_unit_ids = (int[])requestParams[2];
			this.element_pieces = (ElementPieces)requestParams[3];
		}
	}

	/// <summary>
	/// /units/enhance のレスポンス
	/// </summary>
	public class UnitEnhanceResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 強化後のユニット
			/// </summary>
			public UnitInfo unit;
			/// <summary>
			/// 0: 成功, 1: 大成功, 2: 超成功
			/// </summary>
			public int success;
			public int total_exp;
			public EnhanceLevelUps level_ups;
			/// <summary>
			/// 奥義のレベルアップ（[0] 変化前, [1] 変化後のスキルコード）。なければ null。
			/// </summary>
			public string[] skilllevelups;
			/// <summary>
			/// 限界突破。なければ null。
			/// </summary>
			public EnhanceLimitBreaks limit_breaks;

			public UnitInfo Unit { get { return unit; } }
			public int Success { get { return success; } }
			public int TotalExp { get { return total_exp; } }
			public EnhanceLevelUps LevelUps { get { return level_ups; } }
			public string[] Skilllevelups { get { return skilllevelups; } }
			public EnhanceLimitBreaks LimitBreaks { get { return limit_breaks; } }
		}
	}
}
