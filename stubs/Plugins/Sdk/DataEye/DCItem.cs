// Stand-in for the DataEye analytics SDK: item events are recorded (SdkCalls).
namespace DataCyber
{
	public static class DCItem
	{
		public static void buy(string itemId, string itemType, int itemCount, int virtualCurrency, string currencyType, string consumePoint)
		{
			SdkCalls.Record("DCItem", "buy", itemId, itemType, itemCount, virtualCurrency, currencyType, consumePoint);
		}

		public static void consume(string itemId, string itemType, int itemCount, string reason)
		{
			SdkCalls.Record("DCItem", "consume", itemId, itemType, itemCount, reason);
		}

		public static void get(string itemId, string itemType, int itemCount, string reason)
		{
			SdkCalls.Record("DCItem", "get", itemId, itemType, itemCount, reason);
		}
	}
}
