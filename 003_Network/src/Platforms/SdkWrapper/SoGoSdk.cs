/*
 * Connects the game's platform layer to a SoGo Android Java class. Each wrapper call becomes a
 * static Java call, and login state and user id are asked of Java each time instead of being kept
 * in C#. initSdk only publishes the wrapper through Me and attaches the callback component; it
 * makes no Java call. The callbacks pass success on to LoginSucceed and start a new login after a
 * failure or a logout.
 */
using System;

using UnityEngine;

using Platforms.SdkWrapper;
using LitJson;

class SoGouSdkCallbackComponent : MonoBehaviour
{
    public void OnLogined(string param)
    {
        // The callback's parameter is ignored; the session id is fetched from Java through getSid,
        // and uid is passed as 0.
        SoGoSdkWrapper.Me.LoginSucceed(SoGoSdkWrapper.Me.getSid(), 0, null);
    }

    public void OnLoginFailed(string param)
    {
        SoGoSdkWrapper.Me.logout();
        // Logout followed by a fresh login means each failure immediately starts another login
        // attempt.
        SoGoSdkWrapper.Me.login();
    }

    public void OnLogout(string param)
    {
        SoGoSdkWrapper.Me.login();
    }
}

namespace Platforms.SdkWrapper
{
public class SoGoSdkWrapper : IPlatformSdkWrapper
{
    public static SoGoSdkWrapper Me;

    AndroidJavaClass _SdkJavaClass;
    public AndroidJavaClass SdkJavaClass
    {
        get
        {
            if (_SdkJavaClass == null)
            {
                _SdkJavaClass = new AndroidJavaClass("com.obbelia.sogogamesdk.SoGoUnityPlayerActivity");
            }

            return _SdkJavaClass;
        }
    }

    void callSdkApi(string apiName, params object[] args)
    {
        Debug.Log("callSdkApi( " + apiName + " )");
        try { SdkJavaClass.CallStatic(apiName, args); }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    T callSdkApiT<T>(string apiName, params object[] args)
    {
        Debug.Log("callSdkApi( " + apiName + " )");
        try
        {
            return SdkJavaClass.CallStatic<T>(apiName, args);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return default(T);
    }

    public override int PlatformID
    { get { return (int)PlatformsID.SoGou; } }

    public override void initSdk()
    {
        Me = this;

        CoreUtility.AttachUniqueComponent<SoGouSdkCallbackComponent>(MainObject.Me.gameObject);
    }

    public override void exitSdk()
    {
        callSdkApi("exitSdk");
    }

    public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
    {
        callSdkApi("login");
    }

    public override void relogin()
    {
        login(LoginMethod.LoginMethod_0);
    }

    public override void logout()
    {
        callSdkApi("logout");
    }

    public override bool logined
    {
        // Asked of Java on each read; an exception yields false, so a failing bridge reads as
        // logged out.
        get { return callSdkApiT<bool>("isLogined"); }
    }

    public override void pay(string orderId, uint stone_id)
    {
        var stone = RCD.BuyStarStone(stone_id);
        if (null == stone)
        {
            return;
        }
        var ep = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null == ep) 
        {
			return;
		}

        int price = (int)stone.Price;
        string name = stone.Name;

        // Price is sent unscaled as an int, along with the stone name and the order id. The player
        // lookup above only acts as a guard, cancelling the payment when there is no main player.
        callSdkApi("payment", price, name, orderId);
    }

    public override void submit_extend_data()
    {
        MainPlayerBaseComponent mep = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mep)
        {
            return;
        }

        ServerListInfo siLast = LoginSystem.Me.GetLastServer();
        if (siLast == null)
        {
            siLast = new ServerListInfo();
        }
    }

    public override string getSid()
    {
        // Reads the user id from Java each time; the result is null if the call fails.
        return callSdkApiT<string>("getUserId");
    }

    public override void LoginSucceed(string sid, uint uid, byte[] token)
    {
        base.LoginSucceed(sid, uid, token);
        if (LoginPanel.Me != null && null != LoginPanel.Me.SubPanelSdkLogin)
        {
            LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
        }
    }
}
} // namespace Platforms.SdkWrapper
