/*
 * Shows one shop item's name and price, and on the purchase event hands that stored item to the
 * stored purchase procedure; SetItem must run first.
 */
using UnityEngine;

public class BattleCrystalShopFrame : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_PriceLabel;

	private PurchaseProcedure m_purchaseProc;
	private ShopItem m_ShopItem;

	public void SetItem(PurchaseProcedure p, ShopItem s)
	{
		m_purchaseProc = p;
		m_ShopItem = s;

		m_NameLabel.text = m_ShopItem.Name;
		m_PriceLabel.text = m_ShopItem.Price.ToString();
	}

	public void OnPurchase()
	{
		m_purchaseProc.Purchase(m_ShopItem);
	}
}
