/*
 * Adapts the GuoPan SDK to the IPlatformSdkWrapper interface by forwarding init, quit, login,
 * payment and player-info reporting to static GuoPanSdk calls. initSdk attaches
 * GuoPanSdkCallbackComponent to the main object, starts the SDK and only then publishes the
 * instance through Me. Login state is kept in m_Sid: login and logout clear it and LoginSucceed
 * fills it, so logined turns true only once a login success has been delivered. getSid does not
 * read m_Sid but asks GuoPanSdk.getLoginUin each time.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    class GuoPanSdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static GuoPanSdkWrapper Me;

        public override int PlatformID
        {
            get { return (int)PlatformsID.GuoPan; }
        } 

        public override void initSdk()
        {
            Debug.LogError("GuoPan call init");
            MainObject.Me.gameObject.AddComponent<GuoPanSdkCallbackComponent>();
            GuoPanSdk.initSdk();
            Me = this;

        }

        public override void exitSdk()
        {
            GuoPanSdk.doSdkQuit();
        }

        public override void pay(string orderId, uint stone_id)
        {
            Debug.Log("GuoPanpay orderId = " + orderId);
            Debug.Log("GuoPanpay stone_id = " + stone_id.ToString());

            // A stone id with no BuyStarStone entry ends the payment silently, without calling the
            // SDK.
            BuyStarStone info = RCD.BuyStarStone( stone_id);
            if( info == null)
            {
                return;
            }

            // The price goes out as a two-decimal string, so a price of 6 is sent as "6.00", and
            // the item id is sent as a string after the caller's order id.
            GuoPanSdk.doSdkPay(info.Price.ToString("F2"), info.Name, info.Desc, orderId, info.Id.ToString());
        }

        public override void submit_extend_data()
        {//上报信息只要登陆后直接上报就可以了减少时序复杂度
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer)
                return;
            
            // Without a remembered server, an empty ServerListInfo is used, so its default zone_id
            // and ServerName are reported instead of failing on null.
            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server)
                last_server = new ServerListInfo();
            uint roleLevel = mainPlayer.GetValueT<uint>("Level", 0);
            GuoPanSdk.UploadPlayerInfo(roleLevel.ToString(),
                                   EntityUtil.GetEntityId(mainPlayer.EntityID).ToString(),
                                   mainPlayer.GetValueT<string>("EntityName", ""),
                                   last_server.zone_id.ToString(),
                                   last_server.ServerName);
        }
                        
        public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
        	// Clearing the sid first keeps logined false until the SDK answers and LoginSucceed
        	// stores the new sid.
        	m_Sid = "";
        	
            GuoPanSdk.doSdkLogin();            
        }
                
        public override void relogin()
        {
        }
        
        public override bool logined
        {
            get { return !string.IsNullOrEmpty(m_Sid); }
        }

        public override void logout()
        {
        	m_Sid = "";
        }
        
        public override string getSid()
        {
        	return GuoPanSdk.getLoginUin();
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            m_Sid = sid;
            // Both the panel and its SDK sub-panel are checked, since either may be absent when
            // the login callback arrives.
            if (LoginPanel.Me != null && LoginPanel.Me.SubPanelSdkLogin != null)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }        
        string m_Sid = "";
    }
}
