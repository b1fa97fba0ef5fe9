// Stand-in for the Soomla store (billing): there is no billing service here, so every purchase is answered unpaid.
using System;

namespace Soomla.Store
{
	/// <summary>
	/// The game's catalogue for the store.
	/// </summary>
	public interface IStoreAssets
	{
	}

	public static class SoomlaStore
	{
		public static bool Initialize(IStoreAssets storeAssets)
		{
			return true;
		}

		/// <summary>
		/// Asks the market to sell productId. Nothing is paid here, so the answer is
		/// StoreEvents.OnMarketPurchaseCancelled.
		/// </summary>
		public static void BuyMarketItem(string productId, string payload)
		{
			StoreEvents.OnMarketPurchaseCancelled(productId);
		}
	}

	public static class StoreEvents
	{
		/// <summary>A purchase was paid: product id, payload.</summary>
		public static Action<string, string> OnMarketPurchase = delegate { };

		/// <summary>A purchase ended unpaid: product id.</summary>
		public static Action<string> OnMarketPurchaseCancelled = delegate { };
	}
}
