/*
 * Adapts the MuMaYi Android SDK by calling static methods on its Java class through callSdkApi and
 * callSdkApiT, which log each call and swallow exceptions, returning default(T) from typed calls.
 * initSdk sets Me, attaches MuMaYiSdkCallbackComponent and only then initialises the Java SDK with
 * AppKey, GameName and a debug flag. Login status and user id are fetched live from Java rather
 * than cached. submit_extend_data reports server name, role name and level through updateRoleInfo.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class MuMaYiSdkWrapper : Platforms.IPlatformSdkWrapper
    {
        /// <summary>
        /// AppKey and GameName are the values handed to the Java initSdk call.
        /// </summary>
        public const string AppKey = "YOUR_MUMAYI_APP_KEY";
        public const string GameName = "龙之地下城";

        public static MuMaYiSdkWrapper Me;

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.obbelia.mumayigamesdk.MuMaYiGameSdk");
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
            get { return (int)PlatformsID.MuMaYi; }
        } 

        public override void initSdk()
        {
            Me = this;
            // The callback component is attached before the Java SDK is initialised, so it is
            // already in place when initSdk runs.
            CoreUtility.AttachUniqueComponent<MuMaYiSdkCallbackComponent>(MainObject.Me.gameObject);

            // The debug flag passed to initSdk is set to true here.
            bool debug = true;
            callSdkApi("initSdk", AppKey, GameName, debug);
        }

        public override void exitSdk()
        {
            callSdkApi("exitSdk");
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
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
            // A Java exception makes this read false.
            get { return this.callSdkApiT<bool>("isLogined"); }
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone( stone_id);
            if (info == null) return;

            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            // The price is sent as a two-decimal string, so 6 becomes "6.00" and 6.5 becomes
            // "6.50".
            float price = (float)info.Price;
            callSdkApi("payment", info.Name, price.ToString("F2"), orderId);
        }

        public override void submit_extend_data()
        {//上报信息只要登陆后直接上报就可以了减少时序复杂度
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;
            
            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

            string roleName = mainPlayer.GetValueT<string>("EntityName", "");
            // The uint level is cast to int for the Java call, and a missing level gives 0.
            int roleLevel = (int)mainPlayer.GetValueT<uint>("Level", 0);
            callSdkApi("updateRoleInfo", last_server.ServerName, roleName, roleLevel);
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
