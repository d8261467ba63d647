// Stand-in for the DataEye analytics SDK: account events are recorded (SdkCalls).
namespace DataCyber
{
	public static class DCAccount
	{
		public static void login(string accountId) { SdkCalls.Record("DCAccount", "login", accountId); }
		public static void logout() { SdkCalls.Record("DCAccount", "logout"); }
		public static void setLevel(int level) { SdkCalls.Record("DCAccount", "setLevel", level); }
	}
}
