// Stand-in for the FoxPlugin ad-tracking SDK: nothing is tracked here, so every call records nothing.
public static class FoxPlugin
{
	public static void addParameter(string name, string value)
	{
	}

	public static void sendLtv(int conversionId)
	{
	}

	public static void sendEventPurchase(string eventName, string action, string label, string orderId,
		string sku, string itemName, double price, int quantity, string currency)
	{
	}
}
