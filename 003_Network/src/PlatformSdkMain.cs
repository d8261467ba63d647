using Platforms;
using Platforms.SdkWrapper;

/// <summary>
/// The platform SDK the game signs in and pays through. Without a platform SDK in the build it is
/// the NullSdkWrapper of the debug platform: the game's own login screen, payments as GM recharge.
/// </summary>
public static class PlatformSdkMain
{
	static IPlatformSdkWrapper ms_Sdk = null;

	public static IPlatformSdkWrapper Sdk
	{
		get
		{
			if (null == ms_Sdk)
			{
				ms_Sdk = new NullSdkWrapper(PlatformsID.Null_Debug);
			}
			return ms_Sdk;
		}
	}

	public static void pay(string orderId, uint productId)
	{
		Sdk.pay(orderId, productId);
	}
}
