/*
 * Bridges the game to the WanDouJia SDK through static calls on one Java class reached over JNI.
 * It keeps no login state of its own: logined and getSid ask the Java side on every read, and
 * relogin simply repeats login. initSdk only records the singleton and attaches the callback
 * component; no Java init call is made here.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class WanDouJiaSdkWrapper : IPlatformSdkWrapper
    {
        public static WanDouJiaSdkWrapper Me;

        #region sdkapi
        AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// Lazily created on first use and cached for later calls.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (null == _SdkJavaClass)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.obbelia.wandoujiagamesdk.MarioPluginUnityActivity");
                }
                return _SdkJavaClass;
            }
        }
        
        /// <summary>
        /// Logs the call name, then invokes the static Java method. Exceptions are logged and not
        /// rethrown.
        /// </summary>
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
        /// On any exception the result is default(T), so logined reads false and getSid returns
        /// null.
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
        #endregion ;	// end sdkapi

        override public int PlatformID { get { return (int)PlatformsID.WanDouJia; } }

        override public void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<WanDouJiaSdkCallbackComponent>(MainObject.Me.gameObject);
        }

        override public void exitSdk()
        {
        }

        override public void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            callSdkApi("login");
        }

        override public void relogin()
        {
            login();
        }

        override public void logout()
        {
            callSdkApi("logout");
        }

        override public bool logined
        {
            // Queried live each time, so every read crosses into Java.
            get { return callSdkApiT<bool>("isLogined"); }
        }

        override public void pay(string orderId, uint stone_id)
        {
            // The purchase is abandoned without notice if the stone id is unknown or no main
            // player component exists yet.
            BuyStarStone bss = RCD.BuyStarStone(stone_id);
            if (bss == null)
            {
                return;
            }

            MainPlayerBaseComponent mp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mp)
            {
                return;
            }

            long bussiness_Money = (long)bss.Price * 100;
            // Arguments are passed positionally as name, amount as a long, then order id, and
            // CallStatic needs them to line up with the Java method's parameters.
            callSdkApi("pay", bss.Name, bussiness_Money, orderId);
        }

        override public void submit_extend_data() {
            MainPlayerBaseComponent mp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mp)
                return;

            ServerListInfo lsi = LoginSystem.Me.GetLastServer();
            if (null == lsi)
                lsi = new ServerListInfo();
        }

        override public string getSid()
        {
            return callSdkApiT<string>("getUserId");
        }

        override public void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            // The base call runs first either way. The SDK enter button is enabled only when the
            // login panel and its SDK sub-panel exist.
            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }

}
