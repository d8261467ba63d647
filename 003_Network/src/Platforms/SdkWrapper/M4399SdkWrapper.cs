/*
 * Forwards platform operations to the M4399 Android SDK through static Java calls, each wrapped so
 * exceptions are logged and a typed call falls back to default(T). Login state is read live from
 * the Java isLogined method rather than kept in a field, and getSid likewise asks for getUserId.
 * Before each login the last server's name is pushed to the SDK with setServer, and exit goes
 * through the Java quitGame method.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class M4399SdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static M4399SdkWrapper Me;

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.ObbeLia.m4399gamesdk.M4399UnityPlayerActivity");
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
        /// A failed Java call is logged and default(T) is returned, false for bool and null for
        /// string.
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
            get { return (int)PlatformsID.M4399; }
        }

        public override void initSdk()
        {
            Me = this;
            MainObject.Me.gameObject.AttachUniqueComponent<M4399SdkCallbackComponent>();
        }

        public override void exitSdk()
        {
            callSdkApi("quitGame");
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            // If no server was remembered, an empty ServerListInfo supplies its default
            // ServerName, so setServer still runs.
            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

            // setServer is called before login so the SDK already has the server name when the
            // login flow starts.
            callSdkApi("setServer", last_server.ServerName);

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
            // A failed Java call yields false, so errors read as logged out.
            get { return this.callSdkApiT<bool>("isLogined"); }
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone( stone_id);
            if (info == null) return;

            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            // The price is truncated to an int with no scaling, so 6.5 becomes 6 before recharge
            // receives amount, item name and order id.
            int price = (int)info.Price;
            callSdkApi("recharge", price, info.Name, orderId);
        }

        public override void submit_extend_data()
        {
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();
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
