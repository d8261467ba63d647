// Stand-in for the UC game SDK: calls are recorded (SdkCalls); it never signs anyone in by itself.
public static class UCGameSdk
{
	public static void setLogLevel(int level) { SdkCalls.Record("UCGameSdk", "setLogLevel", level); }
	public static void setOrientation(int orientation) { SdkCalls.Record("UCGameSdk", "setOrientation", orientation); }
	public static void setLoginUISwitch(int loginUISwitch) { SdkCalls.Record("UCGameSdk", "setLoginUISwitch", loginUISwitch); }
	public static void exitSDK() { SdkCalls.Record("UCGameSdk", "exitSDK"); }
	public static void logout() { SdkCalls.Record("UCGameSdk", "logout"); }

	public static void initSDK(bool debugMode, int logLevel, int cpId, int gameId, int serverId, string serverName,
		bool enablePayHistory, bool enableLogout)
	{
		SdkCalls.Record("UCGameSdk", "initSDK", debugMode, logLevel, cpId, gameId, serverId, serverName, enablePayHistory, enableLogout);
	}

	public static void login(bool enableGuest, string guestUrl)
	{
		SdkCalls.Record("UCGameSdk", "login", enableGuest, guestUrl);
	}

	/// <summary>
	/// This stub only records the call. The UC SDK's pay opens its payment screen and answers
	/// through a callback.
	/// </summary>
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName,
		string grade, string customInfo, string notifyUrl)
	{
		SdkCalls.Record("UCGameSdk", "pay", allowContinuousPay, amount, serverId, roleId, roleName, grade, customInfo, notifyUrl);
	}

	public static void submitExtendData(string type, string json)
	{
		SdkCalls.Record("UCGameSdk", "submitExtendData", type, json);
	}
}
