/*
 * Typed view of the /items/list reply: data carries one ItemInfo per owned item, each with its own
 * id and master item code.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /items/list のレスポンス（リクエストは EmptyRequestWithSign）。所持アイテム一覧（1件1個）。
	/// </summary>
	public class ItemListResponse : APIResponse
	{
		public ItemInfo[] data;

		public ItemInfo[] Data { get { return data; } }

		/// <summary>
		/// 所持アイテム1個
		/// </summary>
		public class ItemInfo
		{
			public int id;
			/// <summary>
			/// Copies of the same item repeat this code with different ids.
			/// </summary>
			public string mst_item_code;

			public int Id { get { return id; } }
			public string MstItemCode { get { return mst_item_code; } }

			public override string ToString()
			{
				return string.Format( "[ItemInfo: id={0}, mst_item_code={1}]", id, mst_item_code );
			}
		}
	}
}
