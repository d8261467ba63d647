/*
 * Connects the Lenovo Android SDK through static calls on a Java class, each wrapped by callSdkApi
 * so exceptions are logged and not rethrown. initSdk attaches LenovoSdkCallbackComponent and sets
 * Me. Login state lives in m_Sid: login clears it before asking the SDK, LoginSucceed stores the
 * sid the callback supplies, and logined is true only while it is non-empty. Payments send the
 * item's LenovoWaresId, its price in hundredths and PlatformInfo.PayNotifyUri to the Java payment
 * method.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class LenovoSdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static LenovoSdkWrapper Me;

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
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.obbelia.lenovogamesdk.LenovoUnityPlayerActivity");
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
        /// A failed Java call is logged and default(T) is returned instead of throwing.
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
            get { return (int)PlatformsID.Lenovo; }
        } 

        public override void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<LenovoSdkCallbackComponent>(MainObject.Me.gameObject);
        }

        public override void exitSdk()
        {
            callSdkApi("exitSdk");
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            // Clearing the sid first keeps logined false until LoginSucceed runs for this attempt.
            m_Sid = "";

            callSdkApi("login");
        }

        public override void relogin()
        {
            this.login();
        }

        public override void logout()
        {
            
        }

        public override bool logined
        {
            get { return !string.IsNullOrEmpty(m_Sid); }
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone( stone_id);
            if (info == null) return;

            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;
            
            int waresId = info.LenovoWaresId;
            // The cast binds to Price before the multiplication, so a price of 6.5 becomes 6 and
            // then 600.
            int money = (int)info.Price * 100;
             

            callSdkApi("payment", waresId, info.Name, money, orderId, PlatformInfo.PayNotifyUri);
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
            return "";
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            // The sid is stored before the base handler runs, so logined already reads true for
            // anything the base LoginSucceed sets off.
            m_Sid = sid;

            base.LoginSucceed(sid, uid, token);

            // Casting to UnityEngine.Object makes the null test use Unity's equality, so a
            // destroyed sub-panel counts as null.
            if (LoginPanel.Me != null && null != (UnityEngine.Object)LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
        string m_Sid = "";
    }
}
