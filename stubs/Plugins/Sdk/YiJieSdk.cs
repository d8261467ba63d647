// Stand-in for the YiJie platform SDK: calls are recorded (SdkCalls); it never signs anyone in by itself.
namespace YiJieSdk
{
	public static class YiJieSdk
	{
		/// <summary>Signed in or not; false until a test sets it.</summary>
		public static bool bLogined;

		/// <summary>The user id getUserId answers; empty until a test sets it.</summary>
		public static string UserId = "";

		public static void setLoginListener() { SdkCalls.Record("YiJieSdk", "setLoginListener"); }
		public static void exit() { SdkCalls.Record("YiJieSdk", "exit"); }
		public static void login() { SdkCalls.Record("YiJieSdk", "login"); }

		public static void logout()
		{
			SdkCalls.Record("YiJieSdk", "logout");
			bLogined = false;
		}

		public static void pay(string name, int price, int count, string orderId, string notifyUri)
		{
			SdkCalls.Record("YiJieSdk", "pay", name, price, count, orderId, notifyUri);
		}

		public static void setRoleData(string roleId, string roleName, string level, string zoneId, string zoneName)
		{
			SdkCalls.Record("YiJieSdk", "setRoleData", roleId, roleName, level, zoneId, zoneName);
		}

		public static string getUserId()
		{
			return UserId;
		}
	}
}
