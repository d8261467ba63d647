using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the YingYongHui SDK's messages (sent to MainObject by name).
/// </summary>
public class YingYongHuiSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        YingYongHuiSdkWrapper.Me.LoginSucceed(YingYongHuiSdkWrapper.Me.getSid(), 0, null);
    }
}
