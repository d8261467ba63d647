/*
 * Adapts the YiJie SDK to the platform wrapper interface by delegating to the static
 * YiJieSdk.YiJieSdk class, which also holds the login flag and user id. Besides login and payment,
 * it reports the current role to the SDK through submit_extend_data. That report uses the main
 * player's entity values and the last chosen server.
 */
using Platforms;
using UnityEngine;

namespace Platforms.SdkWrapper
{
    class YiJieSdkWrapper : IPlatformSdkWrapper
    {
        public static YiJieSdkWrapper Me;

        override public int PlatformID { get { return (int)PlatformsID.YiJie; } }

        override public void initSdk()
        {
            Me = this;
            // The callback component is attached before the login listener is registered with the
            // SDK.
            CoreUtility.AttachUniqueComponent<YiJieSdkCallbackComponent>(MainObject.Me.gameObject);
            YiJieSdk.YiJieSdk.setLoginListener();
        }

        override public void exitSdk()
        {
            YiJieSdk.YiJieSdk.exit();
        }

        override public void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            YiJieSdk.YiJieSdk.login();
        }

        override public void relogin()
        {
            YiJieSdk.YiJieSdk.login();
        }

        override public void logout()
        {
            YiJieSdk.YiJieSdk.logout();
        }

        override public bool logined { get { return YiJieSdk.YiJieSdk.bLogined; } }

        override public void pay(string orderId, uint stone_id)
        {
            BuyStarStone bss = RCD.BuyStarStone(stone_id);
            if (bss == null)
            {
                return;
            }

            // Payment also needs the main player component; without it the request is dropped
            // silently.
            MainPlayerBaseComponent mp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mp)
            {
                return;
            }

            int YijieBussiness_Money = (int)bss.Price * 100;

            // The amount goes to the SDK as an int, together with a count of 1, the order id and
            // the payment notify address.
            YiJieSdk.YiJieSdk.pay(bss.Name, YijieBussiness_Money, 1, orderId, PlatformInfo.PayNotifyUri);
        }

        /// <summary>
        /// Public setter for m_ChannelId, so code outside the class can supply the channel id.
        /// </summary>
        public void _setChannelId(string channelId)
        {
            m_ChannelId = channelId;
        }

        string m_ChannelId = "";

        override public void submit_extend_data()
        {
            MainPlayerBaseComponent mp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mp)
                return;

            ServerListInfo lsi = LoginSystem.Me.GetLastServer();
            // With no last server, a default ServerListInfo supplies the zone id and server name
            // instead of failing on null.
            if (null == lsi)
                lsi = new ServerListInfo();

            uint uin = EntityUtil.GetEntityId(mp.EntityID);

            // Role id is the entity id from EntityUtil, and name and level fall back to "" and 0
            // when the player has no such values.
            YiJieSdk.YiJieSdk.setRoleData(uin.ToString(), mp.GetValueT<string>("EntityName", ""),
                mp.GetValueT<uint>("Level", 0u).ToString(), 
                lsi.zone_id.ToString(), lsi.ServerName);
        }

        override public string getSid()
        {
            // The SDK's user id is converted to text to meet the string return of getSid.
            return YiJieSdk.YiJieSdk.getUserId().ToString();
        }


        override public void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }

}
