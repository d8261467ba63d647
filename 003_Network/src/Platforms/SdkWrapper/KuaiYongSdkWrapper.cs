/*
 * Drives the KuaiYong Android SDK from C# by calling static methods on a Java class through
 * Unity's AndroidJavaClass, one method name per operation. Every call goes through callSdkApi or
 * callSdkApiT, which log the method name and swallow any exception, so a failing Java call never
 * stops the game and typed calls then return default(T). Login state is not cached: logined and
 * getSid ask the Java side for the UID each time. Payment and role reporting both push fresh role
 * data with fillRoleInfo before the SDK call that needs it.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    public class KuaiYongSdkWrapper : Platforms.IPlatformSdkWrapper
    {
        public static KuaiYongSdkWrapper Me;

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        /// <summary>
        /// The Java class handle is created on first use and reused for every later call.
        /// </summary>
        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.obbelia.kuaiyonggamesdk.KuaiYongGameSdkUnityPlayerActivity");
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
        /// On a failed call a string result comes back as null and a bool as false, which the
        /// callers here read as not logged in or no id.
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
            get { return (int)PlatformsID.KuaiYong7659; }
        } 

        public override void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<KuaiYongSdkCallbackComponent>(MainObject.Me.gameObject);
        }

        public override void exitSdk()
        {
            // Quitting closes the application directly through Unity, without a Java SDK call.
            Application.Quit();
        }

        public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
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
            get
            {
                // An empty UID, or the null returned after a failed Java call, reads as not logged
                // in.
                return !string.IsNullOrEmpty(this.getSid());
            }
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone( stone_id);
            if (info == null) return;

            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            // Role data is refreshed before the payment call so the SDK holds the current
            // character's data when payment starts.
            this.fillRoleInfo();

            // The price is scaled by 100 and sent as a float, so a price of 6.5 becomes 650.
            float price = (float)info.Price * 100;
            callSdkApi("payment", orderId, price, info.Name, info.Id.ToString(), info.Desc);
        }

        public void setUID(string uid)
        {
            callSdkApi("setUID", uid);
        }

        public void fillRoleInfo()
        {
            // With no main player nothing is sent to the SDK.
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer) return;

            ServerListInfo last_server = LoginSystem.Me.GetLastServer();
            if (null == last_server) last_server = new ServerListInfo();

            string roleId;
            string roleName;
            string roleLevel;
            string vipLevel;
            string guildName;
            string serverId;
            string serverName;
            
            // The entity id is cast to uint before it becomes the role id string.
            uint eid = (uint)EntityUtil.GetEntityId(mainPlayer.EntityID);
            roleId = eid.ToString();

            roleName = mainPlayer.GetValueT<string>("EntityName", "");
            uint level = mainPlayer.GetValueT<uint>("Level", 0);
            roleLevel = level.ToString();

            uint vipLvl = mainPlayer.GetValueT<uint>("VipLevel", 0);
            vipLevel = vipLvl.ToString();

            guildName = mainPlayer.GetValueT<string>("Guild", "");
            // An empty guild name is replaced by a fixed placeholder, so the SDK never receives an
            // empty guild value.
            if( string.IsNullOrEmpty( guildName))
            {
                guildName = "无";
            }

            serverId = last_server.zone_id.ToString();
            serverName = last_server.ServerName;

            callSdkApi("fillRoleInfo",
                roleId,
                roleName,
                roleLevel,
                vipLevel,
                guildName,
                serverId,
                serverName);
        }

        public override void submit_extend_data()
        {
            // fillRoleInfo runs first so commitRoleInfo submits the current data; if there is no
            // main player it sends nothing, but commitRoleInfo is still called.
            this.fillRoleInfo();
            callSdkApi("commitRoleInfo");
        }

        public override string getSid()
        {
            return this.callSdkApiT<string>("getUID");
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);

            // Casting to UnityEngine.Object makes the null test use Unity's equality, so a
            // destroyed sub-panel also counts as null.
            if (LoginPanel.Me != null && null != (UnityEngine.Object)LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }
}
