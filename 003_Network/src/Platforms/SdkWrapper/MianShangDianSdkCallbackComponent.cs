using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the MianShangDian SDK's messages (sent to MainObject by name).
/// </summary>
public class MianShangDianSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        MianShangDianSdkWrapper.Me.LoginSucceed(MianShangDianSdkWrapper.Me.getSid(), 0, null);
    }
}
