using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the YiJie SDK's messages (sent to MainObject by name).
/// </summary>
public class YiJieSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        YiJieSdkWrapper.Me.LoginSucceed(YiJieSdkWrapper.Me.getSid(), 0, null);
    }
}
