using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the MuMaYi SDK's messages (sent to MainObject by name).
/// </summary>
public class MuMaYiSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        MuMaYiSdkWrapper.Me.LoginSucceed(MuMaYiSdkWrapper.Me.getSid(), 0, null);
    }
}
