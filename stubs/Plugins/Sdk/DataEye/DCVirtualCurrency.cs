// Stand-in for the DataEye analytics SDK: payment reports are recorded (SdkCalls).
namespace DataCyber
{
	public static class DCVirtualCurrency
	{
		public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
		{
			SdkCalls.Record("DCVirtualCurrency", "paymentSuccess", orderId, iapId, currencyAmount, currencyType, paymentType);
		}

		public static void paymentSuccessInLevel(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType, string levelId)
		{
			SdkCalls.Record("DCVirtualCurrency", "paymentSuccessInLevel", orderId, iapId, currencyAmount, currencyType, paymentType, levelId);
		}
	}
}
