/*
 * Shapes for evolving a unit with a recipe code. SetParam unboxes an int unit id at index 0 and a
 * string recipe code at index 1. The response returns the evolved unit in target.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /units/evolve のリクエスト
	/// </summary>
	public class UnitEvolveRequest : APIRequestWithSign
	{
		public int unit_id;
		public string mst_evolve_recipe_code;

		public override void SetParam( params object[] requestParams )
		{
			this.unit_id = (int)requestParams[0];
			// A null recipe code is passed through as null. Only the int at index 0 must be
			// non-null.
			this.mst_evolve_recipe_code = (string)requestParams[1];
		}
	}

	/// <summary>
	/// /units/evolve のレスポンス
	/// </summary>
	public class UnitEvolveResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData
		{
			/// <summary>
			/// 進化後のユニット
			/// </summary>
			public UnitInfo target;

			public UnitInfo Target { get { return target; } }
		}
	}
}
