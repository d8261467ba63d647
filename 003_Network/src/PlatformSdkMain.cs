using Platforms;
using Platforms.SdkWrapper;

/// <summary>
/// The platform SDK the game signs in and pays through: the wrapper the channel config names, else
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
				// The channel setting platform_sdk names the wrapper class, e.g. platform_sdk=QuickSdkWrapper
				// (NullSdkWrapper, which takes its platform id, is the default one).
				System.Type type = System.Type.GetType("Platforms.SdkWrapper." + ChannelConfig1.GetValue("platform_sdk"));
				ms_Sdk = (null != type && type.IsSubclassOf(typeof(IPlatformSdkWrapper)) && null != type.GetConstructor(System.Type.EmptyTypes))
					? (IPlatformSdkWrapper)System.Activator.CreateInstance(type)
					: new NullSdkWrapper(PlatformsID.Null_Debug);
			}
			return ms_Sdk;
		}
	}

	public static void pay(long orderId, uint productId)
	{
		Sdk.pay(orderId.ToString(), productId);
	}
}
