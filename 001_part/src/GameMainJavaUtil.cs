using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// The device queries the boot makes of the Android side. On this desktop build they ask the
/// operating system; the loopback interface counts as a connection, since the resource server
/// may be on this machine.
/// </summary>
public static class GameMainJavaUtil
{
	static bool AnyUp(bool loopback, params NetworkInterfaceType[] types)
	{
		foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
		{
			bool is_loopback = NetworkInterfaceType.Loopback == ni.NetworkInterfaceType;
			if (is_loopback ? !loopback : OperationalStatus.Up != ni.OperationalStatus)
			{
				continue;
			}
			if (0 == types.Length || System.Array.IndexOf(types, ni.NetworkInterfaceType) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	public static bool isWifiConnected
	{
		get { return AnyUp(false, NetworkInterfaceType.Wireless80211); }
	}

	public static bool isMobileConnected
	{
		get { return AnyUp(false, NetworkInterfaceType.Ppp, NetworkInterfaceType.Wwanpp, NetworkInterfaceType.Wwanpp2); }
	}

	public static bool isNetConnected
	{
		get { return AnyUp(true); }
	}

	/// <summary>
	/// Installing a client build is the Android package installer's work; here it is only logged.
	/// </summary>
	public static void InstallNewApkFile(string path)
	{
		Debug.Log("InstallNewApkFile( " + path + " ): no package installer on this platform");
	}
}
