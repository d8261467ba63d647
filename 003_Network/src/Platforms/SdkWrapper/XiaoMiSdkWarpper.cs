/*
 * Routes the Xiaomi game SDK through static calls on a Java class and gathers player and server
 * details for its online payment call. The session id lives in m_Sid: login clears it,
 * LoginSucceed sets it, and logined and getSid read it. As a result, logined is false from the
 * moment login is called until the success callback arrives.
 */
using Platforms;
using UnityEngine;

namespace Platforms.SdkWrapper
{
    class XiaoMiSdkWarpper : IPlatformSdkWrapper
    {
        public const string miAppId = "YOUR_XIAOMI_APP_ID";
        public const string miAppKey = "YOUR_XIAOMI_APP_KEY";

        public static XiaoMiSdkWarpper Me;

        #region callsdk

        AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// Created on first access and reused.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (null == _SdkJavaClass)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.obbelia.migamesdk.MiGameSdk");
                }
                return _SdkJavaClass;
            }
        }
        
        /// <summary>
        /// Failures in the Java call are logged only; there is no return value to signal them.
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
        #endregion ;	// end callsdk


        override public int PlatformID { get { return (int)PlatformsID.XiaoMi; } }

        override public void initSdk()
        {
            Me = this;
            // Init runs first, then the callback component is attached, then forceUpdate is
            // requested, all in one pass.
            callSdkApi("initSdk", miAppId, miAppKey);
            MainObject.Me.gameObject.AddComponent<XiaoMiSdkCallbackComponent>();
            callSdkApi("forceUpdate");
        }

        override public void exitSdk()
        {
            Application.Quit();
        }

        override public void pay(string orderId, uint stone_id)
        {
            // Returns silently when the stone id has no entry or the main player component is
            // missing.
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

            int miBussiness_Money = (int)bss.Price;

            ulong Bussiness_CoinType = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real);
            string playPropNum = Bussiness_CoinType.ToString();
            string vipLevel = "vip" + VipPanel.Me.m_VipLevel;
            string playLevel = mp.GetValueT<uint>("Level", 0u).ToString();
            string roleName = TSingleton<GuildManager>.Me.MyGuildName;
            string playName = mp.GetValueT<string>("EntityName", "");
            string playId = EntityUtil.GetEntityId(mp.EntityID).ToString();
            string serverIdStr = "xxx";
            // Attach info combines the base class uid with the last zone id, so uid 42 and zone 3
            // give "charid=42;zoneid=3".
            string Bussiness_AttachInfo = "charid=" + m_UID.ToString();
            ushort serverIdInt = TSingleton<LoginSystem>.Me.LastZoneId;
            Bussiness_AttachInfo = Bussiness_AttachInfo + ";zoneid=" + serverIdInt;

            // Ten arguments are passed positionally, and their order has to line up with the Java
            // payOnline signature.
            callSdkApi("payOnline",
                orderId, Bussiness_AttachInfo, miBussiness_Money, playPropNum,
                vipLevel, playLevel, roleName, playName, playId, serverIdStr);
        }

        string m_Sid = "";

        override public void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            Debug.Log("call login");
            m_Sid = "";
            callSdkApi("login");
        }

        override public bool logined { get { return false == string.IsNullOrEmpty(m_Sid); } }

        override public void logout()
        {
            m_Sid = "";
        }

        override public string getSid()
        {
            return m_Sid;
        }

        override public void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            // The id is stored only after the base handler has run. The SDK enter button is then
            // enabled if the login panel is showing its SDK sub-panel.
            m_Sid = sid;
            if (LoginPanel.Me != null && LoginPanel.Me.SubPanelSdkLogin != null)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }
}
