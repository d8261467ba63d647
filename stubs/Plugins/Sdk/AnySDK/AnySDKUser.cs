// Stand-in for the AnySDK user (sign-in) plug-in: login is recorded (SdkCalls) and signs nobody in by itself.
namespace anysdk
{
	public class AnySDKUser
	{
		private static AnySDKUser s_Instance;

		/// <summary>The user id getUserID answers; empty until a test sets it.</summary>
		public string UserID = "";

		public static AnySDKUser getInstance()
		{
			return s_Instance ?? (s_Instance = new AnySDKUser());
		}

		public void login()
		{
			SdkCalls.Record("AnySDKUser", "login");
		}

		public string getUserID()
		{
			return UserID;
		}
	}
}
