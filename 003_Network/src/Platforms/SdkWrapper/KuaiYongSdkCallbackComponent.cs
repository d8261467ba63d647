using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the KuaiYong SDK's messages (sent to MainObject by name).
/// </summary>
public class KuaiYongSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        KuaiYongSdkWrapper.Me.LoginSucceed(KuaiYongSdkWrapper.Me.getSid(), 0, null);
    }
}
