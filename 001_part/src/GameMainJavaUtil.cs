using UnityEngine;

/// <summary>
/// The device queries the boot makes of the Android side. The network state is the one Unity
/// reports (Application.internetReachability): Wi-Fi is the local-area network, mobile the carrier's.
/// </summary>
public static class GameMainJavaUtil
{
	public static bool isWifiConnected
	{
		get { return NetworkReachability.ReachableViaLocalAreaNetwork == Application.internetReachability; }
	}

	public static bool isMobileConnected
	{
		get { return NetworkReachability.ReachableViaCarrierDataNetwork == Application.internetReachability; }
	}

	public static bool isNetConnected
	{
		get { return NetworkReachability.NotReachable != Application.internetReachability; }
	}

	/// <summary>
	/// Installing a client build is the Android package installer's work; here it is only logged.
	/// </summary>
	public static void InstallNewApkFile(string path)
	{
		Debug.Log("InstallNewApkFile( " + path + " ): no package installer on this platform");
	}
}
