using System;

using UnityEngine;
using Platforms.SdkWrapper;

 
public class QiHooSdkCallbackComponent : MonoBehaviour
{

    public void onSwitchAccountSucceed(string param)
    {
    }

    public void OnLogined(string param)
    {
        QiHooSdkWrapper.Me.LoginSucceed(param, 0, null);
    }

    public void OnExited(string param)
    {
		#if UNITY_EDITOR
        Debug.Log("Application.Quit");
	    #elif UNITY_ANDROID
	    Application.Quit();
	    #endif
    }
}

namespace Platforms.SdkWrapper
{
public class QiHooSdkWrapper : IPlatformSdkWrapper
{
    public static QiHooSdkWrapper Me;

    public override int PlatformID
    { get { return (int)PlatformsID.QiHoo; } }

    string m_Sid = "";

    public override void initSdk()
    {
        Me = this;
        MainObject.Me.gameObject.AddComponent<QiHooSdkCallbackComponent>();
        QiHooSdk.initSdk();
    }

    public override void exitSdk()
    {
        QiHooSdk.doSdkQuit();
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
		UInt16 zoneId = LoginSystem.Me.LastZoneId;

        uint priceFen = stone.Price*100;
		QiHooSdk.doSdkPay(m_Sid, priceFen.ToString(), stone.Name, stone_id.ToString(), 
			PlatformInfo.PayNotifyUri, EntityUtil.GetEntityId(ep.EntityID).ToString (), ep.GetValueT<string>("EntityName"), orderId, m_UID.ToString(), zoneId.ToString());
    }

    public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
    {
        QiHooSdk.doSdkLogin();
    }

    public override void relogin()
    {
        QiHooSdk.doSdkLogin();
    }

    public override bool logined
    {
        get { return !string.IsNullOrEmpty(m_Sid); }
    }

    public override void logout()
    {
        QiHooSdk.doSdkLogout();
        m_Sid = "";
    }

    public override string getSid()
    {
        return m_Sid;
    }

    public override void LoginSucceed(string sid, uint uid, byte[] token)
    {
        base.LoginSucceed(sid, uid, token);
        m_Sid = sid;
        if (LoginPanel.Me != null && LoginPanel.Me.SubPanelSdkLogin != null)
        {
            LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
        }
    }
}
} // end of namespace Platforms.SdkWrapper
