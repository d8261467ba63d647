// Stand-in for the QiHoo 360 platform SDK: calls are recorded (SdkCalls); it never signs anyone in by itself.
public static class QiHooSdk
{
	public static void initSdk() { SdkCalls.Record("QiHooSdk", "initSdk"); }
	public static void doSdkQuit() { SdkCalls.Record("QiHooSdk", "doSdkQuit"); }
	public static void doSdkLogin() { SdkCalls.Record("QiHooSdk", "doSdkLogin"); }
	public static void doSdkLogout() { SdkCalls.Record("QiHooSdk", "doSdkLogout"); }

	public static void doSdkPay(string sid, string priceFen, string name, string productId, string notifyUri,
		string roleId, string roleName, string orderId, string uid, string zoneId)
	{
		SdkCalls.Record("QiHooSdk", "doSdkPay", sid, priceFen, name, productId, notifyUri, roleId, roleName, orderId, uid, zoneId);
	}
}
