using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the Vivo SDK's messages (sent to MainObject by name).
/// </summary>
public class VivoSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the sid the SDK sends.
    /// </summary>
    public void OnLogined(string param)
    {
        VivoSdkWrapper.Me.LoginSucceed(param, 0, null);
    }
}
