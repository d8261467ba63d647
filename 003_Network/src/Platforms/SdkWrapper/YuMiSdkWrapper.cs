/*
 * Connects the game's platform SDK interface to an Android Java class through static JNI calls.
 * initSdk must run first: it registers the instance as Me, attaches the callback component to the
 * main object, writes the app id, key and pay notify URL into static Java fields, and only then
 * calls initSDK. Login is asynchronous. login fires doLogin and clears m_Sid, and logined stays
 * false until the LoginSucceed callback stores a sid. Each Java call goes through helpers that log
 * the API name and catch and log any exception, so a failed call goes no further.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class YuMiSdkWrapper : IPlatformSdkWrapper
    {
        public static YuMiSdkWrapper Me = null;

        private AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// The Java class handle is created on first access and reused for every later call.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.obbelia.cornsdk.CornGameSdk");
                }
                return _SdkJavaClass;
            }
        }

        private static string APP_ID = "YOUR_APP_ID";
        private static string APP_KEY = "YOUR_APP_KEY";

        void callSdkApi(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                SdkJavaClass.CallStatic(apiName, args);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// If the call throws, the exception is logged and default(T) is returned, so getSid yields
        /// null on failure.
        /// </summary>
        T callSdkApiT<T>(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                return SdkJavaClass.CallStatic<T>(apiName, args);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return default(T);
        }



        // IPlatformSdkWrapper
        public override int PlatformID
        {
            get
            {
                return 29;
            }
        }
        /// <summary>
        /// An empty sid means not logged in. Only LoginSucceed sets it and login clears it.
        /// </summary>
        string m_Sid = "";

        public override void initSdk()
        {
            Me = this;

            // 初始化接受回调
            CoreUtility.AttachUniqueComponent<YuMiSdkCallbackComponent>(MainObject.Me.gameObject);

            // 调用Java init
            SetSdkConfigToJava();
            callSdkApi("initSDK");
        }
        public override void exitSdk()
        {

        }
        public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            m_Sid = "";
            callSdkApi("doLogin");
        }

        public override void relogin()
        {
            login();
        }

        public override void logout()
        {
            callSdkApi("logOut");
        }

        public override bool logined
        {
            get
            {
                return !string.IsNullOrEmpty(m_Sid);
            }
        }

        /// <summary>
        /// An unknown stone id sends nothing to the SDK. The price goes out with two decimals, so 6
        /// becomes "6.00", and the item id goes as text.
        /// </summary>
        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone stone_info = RCD.BuyStarStone(stone_id);
            if(null == stone_info)
            {
                return;
            }

            callSdkApi("doPay",
                stone_info.Price.ToString("F2"),
                stone_info.Name,
                stone_info.Desc,
                orderId,
                stone_info.Id.ToString()
            );
        }

        public override void submit_extend_data()
        {
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer)
            {
                return;
            }
            ServerListInfo lastServer = LoginSystem.Me.GetLastServer();
            // If no last server is known, a default ServerListInfo is used, so its zone id and
            // name go out with their default values.
            if (null == lastServer)
            {
                lastServer = new ServerListInfo();
            }
            callSdkApi("doCollectionPlayerInfo",
                mainPlayer.GetValueT<uint>("Level", 0).ToString(),
                EntityUtil.GetEntityId(mainPlayer.EntityID).ToString(),
                mainPlayer.GetValueT<string>("EntityName", ""),
                lastServer.zone_id.ToString(),
                lastServer.ServerName
            );
        }

        public override string getSid()
        {
            // Asks the Java side for its uid on every call instead of returning the stored m_Sid.
            return callSdkApiT<string>("getUid");
        }

        // on login callback
        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            m_Sid = sid;  // 先记下来, 防止去登陆被点击
            base.LoginSucceed(sid, uid, token);

            // The SDK enter button is enabled only when the login panel and its SDK sub-panel both
            // exist. Otherwise the sid is still stored.
            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }



        // Helpers
        void SetSdkConfigToJava()
        {
            SdkJavaClass.SetStatic<string>("APP_ID", APP_ID);
            SdkJavaClass.SetStatic<string>("APP_KEY", APP_KEY);
            SdkJavaClass.SetStatic<string>("NOTIFY_URL", PlatformInfo.PayNotifyUri);
        }
    }
}
