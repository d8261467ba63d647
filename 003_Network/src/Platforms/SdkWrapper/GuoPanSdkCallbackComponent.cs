using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the GuoPan SDK's messages (sent to MainObject by name).
/// </summary>
public class GuoPanSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        GuoPanSdkWrapper.Me.LoginSucceed(GuoPanSdkWrapper.Me.getSid(), 0, null);
    }
}
