/*
 * Typed view of the /items/element_pieces reply. Data exposes the element-piece counts, and
 * ResponseData adds read-only properties over the fire, water and thunder counts it inherits from
 * ElementPieces.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /items/element_pieces のレスポンス（リクエストは EmptyRequestWithSign）。属性のかけらの所持数。
	/// </summary>
	public class ItemElementPiecesResponse : APIResponse
	{
		public ResponseData data;

		public ResponseData Data { get { return data; } }

		public class ResponseData : ElementPieces
		{
			public int FireNum { get { return fire; } }
			public int WaterNum { get { return water; } }
			public int ThunderNum { get { return thunder; } }
		}
	}
}
