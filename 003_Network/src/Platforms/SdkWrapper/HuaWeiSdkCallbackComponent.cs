using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the HuaWei SDK's messages (sent to MainObject by name).
/// </summary>
public class HuaWeiSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the sid the SDK sends.
    /// </summary>
    public void OnLogined(string param)
    {
        HuaWeiSdkWrapper.Me.LoginSucceed(param, 0, null);
    }
}
