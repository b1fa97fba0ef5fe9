/*
 * One list row for an Item and its count. The IListItem members read the name, description, icon
 * and usability from the item's master, Price is fixed at 0, and Count can be changed in place.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// アイテム一覧の1行（同じアイテムをまとめて数を持つ）
	/// </summary>
	public class ItemInventory : IListItem
	{
		/// <summary>
		/// This field must be non-null, since IconSource, Name, Description and CanSubmit all read
		/// through m_item.MstItem.
		/// </summary>
		private Item m_item;
		private int m_count;

		public ItemInventory( Item item, int count )
		{
			m_item = item;
			m_count = count;
		}

		public Item Item { get { return m_item; } }

		public IIconSource IconSource { get { return m_item.MstItem; } }
		public string Name { get { return m_item.MstItem.Name; } }
		public string Description { get { return m_item.MstItem.Description; } }
		/// <summary>
		/// 一覧から使えるアイテムか
		/// </summary>
		public bool CanSubmit { get { return m_item.MstItem.Usable; } }
		public int Count { get { return m_count; } set { m_count = value; } }
		public int Price { get { return 0; } }

		public override string ToString()
		{
			return string.Format( "[ItemInventory: item={0}, count={1}]", m_item, m_count );
		}
	}
}
