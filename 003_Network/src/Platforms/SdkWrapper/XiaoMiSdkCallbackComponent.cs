using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the XiaoMi SDK's messages (sent to MainObject by name).
/// </summary>
public class XiaoMiSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the sid the SDK sends.
    /// </summary>
    public void OnLogined(string param)
    {
        XiaoMiSdkWarpper.Me.LoginSucceed(param, 0, null);
    }
}
