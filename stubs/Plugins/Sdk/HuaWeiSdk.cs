// Stand-in for the HuaWei platform SDK: calls are recorded (SdkCalls); it never signs anyone in by itself.
public static class HuaWeiSdk
{
	public static void initSdk() { SdkCalls.Record("HuaWeiSdk", "initSdk"); }
	public static void doSdkLogin() { SdkCalls.Record("HuaWeiSdk", "doSdkLogin"); }

	public static void doSdkPay(string price, string name, string desc, string orderId)
	{
		SdkCalls.Record("HuaWeiSdk", "doSdkPay", price, name, desc, orderId);
	}
}
