/*
 * Bridges the MianShangDian Android SDK by invoking static methods on its Java activity class
 * through callSdkApi and callSdkApiT, which log each call and convert exceptions into log entries
 * and default results. initSdk attaches MianShangDianSdkCallbackComponent and sets Me. Login state
 * is read live from Java isLogined, and the sid given to the rest of the game is the Java session
 * id from getSessionId, while the login uin is exposed separately through getLoginUin. Exiting
 * quits the Unity application without an SDK call.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class MianShangDianSdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static MianShangDianSdkWrapper Me;

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        /// <summary>
        /// The Java class handle is created on first use and reused afterwards.
        /// </summary>
        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.obbelia.mianshangdiangamesdk.SnailGameSdkUnityPlayerActivity");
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
        /// On failure default(T) is returned: null for the string ids, false for isLogined.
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
            get { return (int)PlatformsID.MainShangDian; }
        } 

        public override void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<MianShangDianSdkCallbackComponent>(MainObject.Me.gameObject);
        }

        public override void exitSdk()
        {
            Application.Quit(); 
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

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
            // A missing item or main player stops before the payment call.
            BuyStarStone info = RCD.BuyStarStone(stone_id);
            if (info == null) return;

            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            // The price is passed as an unscaled float, so 6.5 stays 6.5, and paymentAsync
            // receives item id, name, price, order id and description.
            float price = (float)info.Price;
            callSdkApi("paymentAsync",
                info.Id.ToString(),
                info.Name,
                price,
                orderId,
                info.Desc);
        }

        public override void submit_extend_data()
        {
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();
        }

        /// <summary>
        /// The session id is returned, or null if the Java call fails.
        /// </summary>
        public override string getSid()
        {
            return getSessionId();
        }
        
        public string getLoginUin()
        {
        	return this.callSdkApiT<string>("getLoginUin");
        }
        
        public string getSessionId()
        {
        	return this.callSdkApiT<string>("getSessionId");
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
