using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the LieBaoParty SDK's messages (sent to MainObject by name).
/// </summary>
public class LieBaoPartySdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        LieBaoPartySdkWrapper.Me.LoginSucceed(LieBaoPartySdkWrapper.Me.getSid(), 0, null);
    }
}
