/*
 * Bridges the game's platform layer to an Oppo Android Java class. The wrapper turns init, login,
 * payment, exit and role-data calls into static Java calls, and the callback component sends
 * results back from the main GameObject. initSdk must run first: it publishes the wrapper through
 * the static Me that the callback reads, and it attaches that component. Login results arrive
 * through OnLogined and go on to LoginSucceed, which calls the base class and then enables the SDK
 * enter button when the login panel exists.
 */
using System;
using System.Text;

using UnityEngine;

using Platforms.SdkWrapper;

public class OppoSdkCallbackComponent : MonoBehaviour
{
    public void OnLogined(string param)
    {
        // The string from the Java side is used both as the session id and, encoded with the
        // platform default encoding, as the token bytes; uid is passed as 0.
        OppoSdkWrapper.Me.LoginSucceed(param, 0, Encoding.Default.GetBytes(param));
    }

    public void OnExited(string param)
    {
    }

    public void OnPayed(string param)
    {
    }
}

namespace Platforms.SdkWrapper
{
    public class OppoSdkWrapper : IPlatformSdkWrapper
    {
        public const int opAppId = 0;
        public const string opAppKey = "YOUR_OPPO_APP_KEY";
        public const string opAppSecret = "YOUR_OPPO_APP_SECRET";
        public static OppoSdkWrapper Me;

        AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// The Java class is created on first access and then reused, so it is looked up once per
        /// wrapper.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if(_SdkJavaClass == null)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.obbelia.oppogamesdk.OppoGameSdk");
                }

                return _SdkJavaClass;
            }
        }

        public void callSdkApi(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            // Any exception from the Java call is logged and swallowed, so callers get no sign of
            // failure.
            try { SdkJavaClass.CallStatic(apiName, args); }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public T callSdkApiT<T>(string apiName, params object[] args) 
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                return SdkJavaClass.CallStatic<T>(apiName, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // Reached only after an exception, so a failure yields default(T): null for string,
            // false for bool, 0 for int.
            return default(T);
        }

        public override int PlatformID
        { get { return (int)PlatformsID.Oppo; } }

        public override void initSdk()
        {
            Me = this;
            callSdkApi("initSdk", opAppKey, opAppSecret);
            MainObject.Me.gameObject.AddComponent<OppoSdkCallbackComponent>();
        }

        public override void exitSdk()
        {
            callSdkApi("exitSdk");
        }

        public override void pay(string orderId, uint stone_id)
        {
            var stone = RCD.BuyStarStone(stone_id);
            if (null == stone)
            {
                return;
            }

            // The cast applies to Price before the multiply, so a Price of 6 is sent as 600.
            int price = (int)stone.Price * 100;
            string name = stone.Name;
            string extern_data = orderId;
            callSdkApi("payment", orderId, price, name, extern_data, PlatformInfo.PayNotifyUri);
        }

        public override void submit_extend_data()
        {
            string serverName = "";
            ServerListInfo siLast = LoginSystem.Me.GetLastServer();
            if(siLast!=null)
            {
                serverName = siLast.ServerName;
            }

            string roleName = "";
            string roleLevel = "";
            var ep = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == ep)
            {
                return;
            }
            roleName = ep.GetValueT<string>("EntityName");
            uint level = ep.GetValueT<uint>("Level");
            roleLevel = level.ToString();

            // Role name and level come from the main player's component; the server name stays
            // empty when there is no last server.
            callSdkApi("submitExtendInfo",	opAppId, serverName, roleName, roleLevel);
        }

        public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            // Clearing the uid and token first makes logined read false while the SDK login is
            // pending.
            m_UID = 0;
            m_Token = null;
            callSdkApi("login");
        }

        public override bool logined
        {
            get { return 0 != m_UID;
            }
        }

        public override void logout()
        {
            m_UID = 0;
            m_Token = null;
        }

        public override string getSid()
        {
            return "";
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);  
            if(LoginPanel.Me!=null && null!= LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }
}
