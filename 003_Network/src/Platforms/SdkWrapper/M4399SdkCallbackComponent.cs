using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the M4399 SDK's messages (sent to MainObject by name).
/// </summary>
public class M4399SdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        M4399SdkWrapper.Me.LoginSucceed(M4399SdkWrapper.Me.getSid(), 0, null);
    }
}
