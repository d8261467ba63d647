/*
 * Bridges the LieBaoParty Android SDK by calling static Java methods by name through callSdkApi
 * and callSdkApiT, which log each call and turn exceptions into log entries and default results.
 * No sid is cached: logined and getSid query the Java getUserId each time. Payment and
 * submit_extend_data both gather the main player's entity id and the last server's zone, using an
 * empty ServerListInfo when none is remembered, and pass every value to Java as a string.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class LieBaoPartySdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static LieBaoPartySdkWrapper Me;

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        /// <summary>
        /// The Java class handle is created once, on first access.
        /// </summary>
        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.obbelia.liebaopartygamesdk.LieBaoPartyUnityPlayerActivity");
                }
                return _SdkJavaClass;
            }
        }

        void callSdkApi(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                SdkJavaClass.CallStatic(apiName, args);
            }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// On failure the result is default(T), which is null for the string id used by getSid.
        /// </summary>
        T callSdkApiT<T>(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                return SdkJavaClass.CallStatic<T>(apiName, args);
            }
            catch (System.Exception e) { Debug.LogException(e); }

            return default(T);
        }

        public override int PlatformID
        {
            get { return (int)PlatformsID.LieBaoParty; }
        } 

        public override void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<LieBaoPartySdkCallbackComponent>(MainObject.Me.gameObject);
        }

        public override void exitSdk()
        {
            callSdkApi("exitSdk");
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            //try to login f independ if user is logined
            callSdkApi("login");
        }

        public override void relogin()
        {
            this.login();
        }

        public override void logout()
        {
            callSdkApi("logout");
        }

        public override bool logined
        {
            get
            {
                // An empty id, or the null from a failed Java call, reads as not logged in.
                return !string.IsNullOrEmpty(this.getSid());
            }
        }

        public override void pay(string orderId, uint stone_id)
        {
            // A missing price entry or a missing main player stops before any payment call.
            BuyStarStone info = RCD.BuyStarStone(stone_id);
            if (info == null) return;
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

            // The cast drops any fraction and no scaling is applied, so a price of 6.5 is sent as
            // "6".
            int money = (int)info.Price;

            callSdkApi("payment",
                EntityUtil.GetEntityId(mainPlayer.EntityID).ToString(),
                money.ToString(),
                orderId,
                info.Name,
                info.Desc,
                last_server.zone_id.ToString());
        }

        public override void submit_extend_data()
        {//上报信息只要登陆后直接上报就可以了减少时序复杂度
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

            // m_UID comes from the base class and is sent as the last string argument, after the
            // server name.
            callSdkApi("submitUserData",
                                   EntityUtil.GetEntityId(mainPlayer.EntityID).ToString(),
                                   mainPlayer.GetValueT<uint>("Level", 0).ToString(),
                                   mainPlayer.GetValueT<string>("EntityName", ""),
                                   last_server.zone_id.ToString(),
                                   last_server.ServerName,
                                   m_UID.ToString());
        }

        public override string getSid()
        {
            return this.callSdkApiT<string>("getUserId");
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);

            // Casting to UnityEngine.Object makes the null test use Unity's equality, so a
            // destroyed sub-panel counts as null.
            if (LoginPanel.Me != null && null != (UnityEngine.Object)LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }
}
