using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the Lenovo SDK's messages (sent to MainObject by name).
/// </summary>
public class LenovoSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the sid the SDK sends.
    /// </summary>
    public void OnLogined(string param)
    {
        LenovoSdkWrapper.Me.LoginSucceed(param, 0, null);
    }
}
