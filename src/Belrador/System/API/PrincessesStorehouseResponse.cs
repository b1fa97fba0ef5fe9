/*
 * Typed view of the /princesses/storehouse reply. Each PrincessItemInfo holds an item id, its
 * master code and two skill codes, and ToItem turns one into an Item.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// /princesses/storehouse のレスポンス（リクエストは EmptyRequestWithSign）。姫さまの所持アイテム一覧。
	/// </summary>
	public class PrincessesStorehouseResponse : APIResponse
	{
		public PrincessItemInfo[] data;

		public PrincessItemInfo[] Data { get { return data; } }

		/// <summary>
		/// 姫さまの所持アイテム1つ（オーパーツはスキルコードも）
		/// </summary>
		public class PrincessItemInfo
		{
			public int item_id;
			public string mst_item_code;
			public string mst_skill_code;
			public string mst_skill_code2;

			public string MstItemCode { get { return mst_item_code; } }

			/// <summary>
			/// Builds a fresh Item from the four fields on each call, so changing the result leaves
			/// this entry as it was.
			/// </summary>
			public Item ToItem()
			{
				return new Item {
					Id = item_id,
					MstItemCode = mst_item_code,
					MstSkillCode = mst_skill_code,
					MstSkillCode2 = mst_skill_code2
				};
			}

			public override string ToString()
			{
				return string.Format( "[PrincessItemInfo: item_id={0}, mst_item_code={1}, mst_skill_code={2}, mst_skill_code2={3}]", item_id, mst_item_code, mst_skill_code, mst_skill_code2 );
			}
		}
	}
}
