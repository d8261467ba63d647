/*
 * Signs in and pays through AnySDK. initSdk must run first: it sets Me and attaches the agent
 * component. login clears the sid and starts the AnySDK user login. LoginSucceed later stores the
 * new sid, and logined checks that sid.
 */
using UnityEngine;
using anysdk;

namespace Platforms.SdkWrapper
{
    /// <summary>
    /// AnySDK toolkit adapter. Sign-in and payment answers come back through AnySDKAgentComponent
    /// on MainObject.
    /// </summary>
    public class AnySdkWrapper : IPlatformSdkWrapper
    {
        /// <summary>
        /// Set by initSdk and null until then.
        /// </summary>
        public static AnySdkWrapper Me;

        /// <summary>
        /// An empty value means no one is signed in.
        /// </summary>
        string m_Sid = "";

        public override int PlatformID
        {
            get { return PlatformsID.AnySdk; }
        }

        public override void initSdk()
        {
            Me = this;
            CoreUtility.AttachUniqueComponent<AnySDKAgentComponent>(MainObject.Me.gameObject);
        }

        public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            // Cleared first, so logined stays false until LoginSucceed provides a new sid.
            m_Sid = "";
            AnySDKUser.getInstance().login();
        }

        public override void relogin()
        {
            login();
        }

        public override void logout()
        {
            // Logging out only clears the stored sid, uid and token; it does not call AnySDK.
            m_Sid = "";
            m_UID = 0;
            m_Token = null;
        }

        public override bool logined
        {
            get { return !string.IsNullOrEmpty(m_Sid); }
        }

        public override string getSid()
        {
            return m_Sid;
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone(stone_id);
            // An unknown stone id sends no payment and reports nothing.
            if (info == null)
            {
                return;
            }

            AnySDKAgentComponent.PayForProductInfo product = new AnySDKAgentComponent.PayForProductInfo();
            // The price, id and name come from the stone's table row. The count is always one, and
            // the game's order id goes in EXT.
            product[AnySDKAgentComponent.PayForProductInfo.Product_Price] = info.Price.ToString();
            product[AnySDKAgentComponent.PayForProductInfo.Product_Id] = info.Id.ToString();
            product[AnySDKAgentComponent.PayForProductInfo.Product_Name] = info.Name;
            product[AnySDKAgentComponent.PayForProductInfo.Product_Count] = "1";
            product[AnySDKAgentComponent.PayForProductInfo.EXT] = orderId;
            product.PayForProduct();
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            // The base handling runs before this wrapper stores its own copy of the sid.
            base.LoginSucceed(sid, uid, token);
            m_Sid = sid;
            // The SDK enter button is enabled only while the login panel and its SDK sub-panel
            // exist. Otherwise only the sid is kept.
            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }
}
