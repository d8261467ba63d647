using System.Net.NetworkInformation;

/// <summary>
/// Whether the machine has a network to reconnect over. A desktop host has no mobile data, so
/// any working interface counts as Wi-Fi.
/// </summary>
public static class NetworkUtil
{
    public static bool isWifiNetConnect
    {
        get { return NetworkInterface.GetIsNetworkAvailable(); }
    }

    public static bool isMobileNetConnect
    {
        get { return false; }
    }
}
