using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the YuMi SDK's messages (sent to MainObject by name).
/// </summary>
public class YuMiSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the sid the SDK sends.
    /// </summary>
    public void OnLogined(string param)
    {
        YuMiSdkWrapper.Me.LoginSucceed(param, 0, null);
    }
}
