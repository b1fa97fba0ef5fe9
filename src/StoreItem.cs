// The game's store assets for the billing service: the crystal items offered for sale.
using System.Collections.Generic;

public class StoreItem : Soomla.Store.IStoreAssets
{
	private static readonly StoreItem s_instance = new StoreItem();

	private List<ShopItem> m_items = new List<ShopItem>();

	public static StoreItem Instance
	{
		get { return s_instance; }
	}

	/// <summary>The items given to the last Initialize.</summary>
	public List<ShopItem> Items
	{
		get { return m_items; }
	}

	public void Initialize(IEnumerable<ShopItem> items)
	{
		m_items = new List<ShopItem>(items);
	}
}
