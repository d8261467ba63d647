using System;

using UnityEngine;
using Platforms.SdkWrapper;
using quicksdk;

public class QuickSdkCallbackComponent : MonoBehaviour, ISDKListener
{


    public void onInitResult(bool success, int code, string message)
    {
    }

    public void onLoginResult(bool success, int code, string sid, string message)
    {
        if (success)
        {
            QuickSdkWrapper.Me.LoginSucceed(sid, 0, null);
        }
        else if (code == Consts.QUICK_SDK_LOGIN_CANCELED)
        {
            return;
        }
        else
        {
            QuickSdkWrapper.Me.login(Platforms.LoginMethod.LoginMethod_0);
        }
    }

    public void onLogoutResult(bool success, int code, string message)
    {
    }

    public void onExitResult(bool success, int code, string message)
    {
        if (code == Consts.EXIT_DIALOG_BUTTON_CONFIRM)
        {
            #if UNITY_ANDROID
            Application.Quit();
            #endif
        }
        else if (code == Consts.EXIT_DIALOG_BUTTON_CANCEL)
        {
            Debug.LogWarning("user don't quit");
        }
    }

    public void onBackgroundExitResult(int code, string message)
    {
    }

    public void onSwitchAccountResult(bool success, int code, string sid, string message)
    {
        if(success)
        {
            QuickSdkWrapper.Me.LoginSucceed(sid, 0, null);
        }
        else
        {
            Debug.Log("login failed after logout: " + message);
            QuickSdkWrapper.Me.login(Platforms.LoginMethod.LoginMethod_0);
        }

    }

    public void onPayResult(bool success, int code, string message)
    {

    }
}
namespace Platforms.SdkWrapper
{
public class QuickSdkWrapper : IPlatformSdkWrapper
{
    public static QuickSdkWrapper Me;

    public override int PlatformID
    { get { return (int)PlatformsID.QuickSdk; } }

    public override void initSdk()
    {
        Me = this;
        QuickSdkCallbackComponent callback = CoreUtility.AttachUniqueComponent<QuickSdkCallbackComponent>(MainObject.Me.gameObject);
        QuickSDK.getInstance().setListener(callback);
        QuickSDK.getInstance().init();
    }

    public override void exitSdk()
    {
        QuickSDK.getInstance().exit();
    }

    public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
    {
        QuickSDK.getInstance().login();
    }

    public override void relogin()
    {
        login(LoginMethod.LoginMethod_0);
    }

    public override void logout()
    {
        QuickSDK.getInstance().logout();
    }

    public override bool logined
    {
        get
        {
            return !string.IsNullOrEmpty(getSid());
        }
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

        ServerListInfo siLast = LoginSystem.Me.GetLastServer();
        if (siLast == null)
        {
            siLast = new ServerListInfo();
        }

		OrderInfo orderInfo = new OrderInfo();
		orderInfo.goodsID = stone.Id.ToString();
		orderInfo.goodsName = stone.Name;
		orderInfo.goodsDesc = stone.Desc;		
		orderInfo.quantifier = "";
		orderInfo.cpOrderID = orderId;
		orderInfo.callbackUrl = PlatformInfo.PayNotifyUri;
		orderInfo.extrasParams = "";

		orderInfo.amount = (double)stone.Price;
		orderInfo.price = 0.1;			            

		orderInfo.count = (int)System.Math.Floor(orderInfo.amount / orderInfo.price);

        
        GameRoleInfo gameRoleInfo = new GameRoleInfo();
		gameRoleInfo.serverName = siLast.ServerName;
		gameRoleInfo.serverID = siLast.zone_id.ToString();
		gameRoleInfo.gameRoleName = ep.GetValueT<string>("EntityName");
		gameRoleInfo.gameRoleID = EntityUtil.GetEntityId(ep.EntityID).ToString();
		gameRoleInfo.gameRoleBalance = "";
		gameRoleInfo.vipLevel = ep.GetValueT<uint>("VipLevel").ToString();
		gameRoleInfo.gameRoleLevel = ep.GetValueT<uint>("Level").ToString();
		gameRoleInfo.partyName = "";

		QuickSDK.getInstance().pay(orderInfo, gameRoleInfo);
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

        GameRoleInfo gameRoleInfo = new GameRoleInfo();
        gameRoleInfo.serverName = siLast.ServerName;
        gameRoleInfo.serverID = siLast.zone_id.ToString();
        gameRoleInfo.gameRoleName = mep.GetValueT<string>("EntityName");
        gameRoleInfo.gameRoleID = EntityUtil.GetEntityId(mep.EntityID).ToString();
        gameRoleInfo.gameRoleBalance = "";
        gameRoleInfo.vipLevel = mep.GetValueT<uint>("VipLevel").ToString();
        gameRoleInfo.gameRoleLevel = mep.GetValueT<uint>("Level").ToString();
        gameRoleInfo.partyName = "";


		QuickSDK.getInstance().updateRoleInfoWith(gameRoleInfo, false);
    }

    public override string getSid()
    {
        return QuickSDK.getInstance().userId();
    }

    public override void LoginSucceed(string sid, uint uid, byte[] token)
    {
        base.LoginSucceed(sid, uid, token);
    }
}
} // end of namespace Platforms.SdkWrapper
