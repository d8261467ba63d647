/*
 * Connects the YingYongHui SDK via static calls on a Java activity class reached over JNI. It
 * stores no session of its own: logined and getSid query the Java side each time, relogin repeats
 * login, and logout does nothing locally. pay checks the stone and the main player, then passes
 * the price with fixed key id and exchange rate values to the Java payment method.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class YingYongHuiSdkWrapper : IPlatformSdkWrapper
    {
        public const int LoginId = 0;
        public const string LoginKey = "YOUR_YINGYONGHUI_LOGIN_KEY";
        public static YingYongHuiSdkWrapper Me;

        #region sdkapi
        AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// Built once on first use and kept for later calls.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (null == _SdkJavaClass)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.obbelia.yingyonghuigamesdk.YingYongHuiSdkPlayerActivity");
                }
                return _SdkJavaClass;
            }
        }
        
        /// <summary>
        /// Exceptions from the Java side are logged and swallowed.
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
        /// Falls back to default(T) when the call throws, so logined reads false and getSid returns
        /// null in that case.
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

        override public int PlatformID { get { return (int)PlatformsID.YingYongHui; } }

        override public void initSdk()
        {
            Me = this;
            // No Java init call is made; initSdk only records the instance and attaches the
            // callback component.
            CoreUtility.AttachUniqueComponent<YingYongHuiSdkCallbackComponent>(MainObject.Me.gameObject);
        }

        override public void exitSdk()
        {
            Application.Quit();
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
        }

        override public bool logined
        {
            // Each read makes a fresh Java call rather than using a cached flag.
            get { return callSdkApiT<bool>("isLogined"); }
        }

        override public void pay(string orderId, uint stone_id)
        {
            BuyStarStone bss = RCD.BuyStarStone(stone_id);
            if (bss == null)
            {
                return;
            }

            // Payment needs an existing main player component; without one the request is dropped
            // silently.
            MainPlayerBaseComponent mp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mp)
            {
                return;
            }

            int tempAppKeyId = 1;
            int productPrice = (int)bss.Price * 100;//产品价格
            int playExchangeRate = 1;
            // Arguments go in the order key id, price, exchange rate, order id, which has to match
            // the Java payment method.
            callSdkApi("payment", tempAppKeyId, productPrice, playExchangeRate, orderId);
        }

        override public void submit_extend_data()
        {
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
            // Base handling runs first. The enter button is enabled only if the login panel and
            // its SDK sub-panel both exist.
            base.LoginSucceed(sid, uid, token);
            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }

}
