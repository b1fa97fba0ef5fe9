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
		private static bool s_paidForTest;

		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			Initialized = true;
			return true;
		}

		/// <summary>
		/// Asks the market to sell productId. Nothing is paid here, so the answer is
		/// StoreEvents.OnMarketPurchaseCancelled, unless a test has called SetPaidForTest(true).
		/// </summary>
		public static void BuyMarketItem(string productId, string payload)
		{
			if (s_paidForTest)
			{
				StoreEvents.OnMarketPurchase(productId, payload);
			}
			else
			{
				StoreEvents.OnMarketPurchaseCancelled(productId);
			}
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
