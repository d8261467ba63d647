/*
 * Connects the game's platform layer to a ShunWang Android Java class, and shows the name of the
 * chosen pay item in a UI label. The wrapper turns login, logout, session and payment calls into
 * static Java calls, and it reads the user's identity back from Java on each query. initSdk
 * publishes the wrapper through Me and attaches the callback component. The callbacks then drive
 * the cycle: success goes to LoginSucceed, while a failure or a logout starts a new login.
 */
using System;
using System.Text;

using UnityEngine;

using Platforms.SdkWrapper;

class ShunWangSdkCallbackComponent : MonoBehaviour
{
    public void OnLogined(string param)
    {
        // The string parameter is ignored; the user id is fetched from Java twice, once for the
        // session id and once for the token bytes, and uid is passed as 0.
        ShunWangSdkWrapper.Me.LoginSucceed(ShunWangSdkWrapper.Me.getUserId(), 0, Encoding.Default.GetBytes(ShunWangSdkWrapper.Me.getUserId()));
    }

    public void OnLoginFailed(string param)
    {
        // Logging out before logging in again means each failure leads straight to another login
        // attempt.
        ShunWangSdkWrapper.Me.logout();
        ShunWangSdkWrapper.Me.login();
    }

    public void OnLogout(string param)
    {
        ShunWangSdkWrapper.Me.login();
    }
}

class ShunWangPaySetup:MonoBehaviour
{
    /// <summary>
    /// Runs each time the object becomes enabled. It reads the stone id stored under the TempData
    /// key and sets the text of the "Title-Label" child to that stone's name. The text is left
    /// unchanged if the child, its UILabel or the stone is missing.
    /// </summary>
    void OnEnable()
    {
        var label = CoreUtility.findGameObject(gameObject, "Title-Label");
        if (null != label)
        {
            var ulbl = label.GetComponent<UILabel>();
            if (null != ulbl)
            {
                uint stone_id = TempData.GetValueT<uint>("platform_check_pay_stone_id");
                BuyStarStone stone = RCD.BuyStarStone(stone_id);
                if(null!=stone)
                {
                    ulbl.text = stone.Name;
                }
            }
        }
    }
}

namespace Platforms.SdkWrapper
{
public class ShunWangSdkWrapper : IPlatformSdkWrapper
{
    public static ShunWangSdkWrapper Me;

    AndroidJavaClass _SdkJavaClass;
    public AndroidJavaClass SdkJavaClass
    {
        get
        {
            if (_SdkJavaClass == null)
            {
                _SdkJavaClass = new AndroidJavaClass("com.obbelia.shunwanggamesdk.ShunWangUnityPlayerActivity");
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
            T ret = SdkJavaClass.CallStatic<T>(apiName, args);
            // A null result makes ret.ToString() throw here, so the catch logs it and default(T)
            // is returned instead.
            Debug.Log(apiName + "return : "+ret.ToString());
            return ret;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return default(T);
    }

    public override int PlatformID
    { get { return (int)PlatformsID.ShunWang; } }

    public override void initSdk()
    {
        Me = this;

        CoreUtility.AttachUniqueComponent<ShunWangSdkCallbackComponent>(MainObject.Me.gameObject);
    }

    public override void exitSdk()
    {
        // Quits the application directly; no Java call is made.
        Application.Quit();
    }

    public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
    {
        callSdkApi("login", PlatformInfo.OauthNotifyUri);
    }

    public override void relogin()
    {
        login(LoginMethod.LoginMethod_0);
    }

    public override void logout()
    {
        callSdkApi("logout");
    }

    public void setSession(string accessToken, string refreshToken, string guid)
    {
        callSdkApi("setSession", accessToken, refreshToken, guid);
    }

    public string getUserId()
    {
        return callSdkApiT<string>("getUserId");
    }

    public string getUserGuid()
    {
        return callSdkApiT<string>("getUserGuid");
    }

    public override bool logined
    {
        // Asks Java for the user id on every read, so an empty or null id, or a failed call,
        // counts as not logged in.
        get { return !String.IsNullOrEmpty(getUserId()); }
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

        // Price is passed without scaling, the count comes from FirstStarNum and the item name
        // from Desc.
        int price = (int)stone.Price;
        int count = (int)stone.FirstStarNum;
        string name = stone.Desc;
        // The order id travels as a query parameter on the notify URI; for order id A1,
        // "?customerParams=A1" is appended.
        string callback_uri = PlatformInfo.PayNotifyUri + "?customerParams=" + orderId;

        callSdkApi("payment", price, count, name, callback_uri);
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
        return getUserId();
    }

    public override void LoginSucceed(string sid, uint uid, byte[] token)
    {
        base.LoginSucceed(sid, uid, token);  
        if(LoginPanel.Me!=null && null!= LoginPanel.Me.SubPanelSdkLogin)
        {
            LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
        }
    }
}
} // namespace Platforms.SdkWrapper
