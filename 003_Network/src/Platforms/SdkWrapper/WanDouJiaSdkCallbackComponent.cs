using UnityEngine;
using Platforms.SdkWrapper;

/// <summary>
/// On MainObject: receives the WanDouJia SDK's messages (sent to MainObject by name).
/// </summary>
public class WanDouJiaSdkCallbackComponent : MonoBehaviour
{
    /// <summary>
    /// Signed in: the wrapper reads the sid from the SDK.
    /// </summary>
    public void OnLogined(string param)
    {
        WanDouJiaSdkWrapper.Me.LoginSucceed(WanDouJiaSdkWrapper.Me.getSid(), 0, null);
    }
}
