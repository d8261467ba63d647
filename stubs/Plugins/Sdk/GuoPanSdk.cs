// Stand-in for the GuoPan platform SDK: calls are recorded (SdkCalls); it never signs anyone in by itself.
public static class GuoPanSdk
{
	/// <summary>The signed-in uin getLoginUin answers; empty until a test sets it.</summary>
	public static string LoginUin = "";

	public static void initSdk() { SdkCalls.Record("GuoPanSdk", "initSdk"); }
	public static void doSdkQuit() { SdkCalls.Record("GuoPanSdk", "doSdkQuit"); }
	public static void doSdkLogin() { SdkCalls.Record("GuoPanSdk", "doSdkLogin"); }

	public static void doSdkPay(string price, string name, string desc, string orderId, string productId)
	{
		SdkCalls.Record("GuoPanSdk", "doSdkPay", price, name, desc, orderId, productId);
	}

	public static void UploadPlayerInfo(string level, string roleId, string roleName, string zoneId, string serverName)
	{
		SdkCalls.Record("GuoPanSdk", "UploadPlayerInfo", level, roleId, roleName, zoneId, serverName);
	}

	public static string getLoginUin()
	{
		return LoginUin;
	}
}
