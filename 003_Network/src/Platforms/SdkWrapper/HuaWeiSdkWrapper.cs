/*
 * Adapts the HuaWei platform to the IPlatformSdkWrapper interface by forwarding init, login and
 * payment to the static HuaWeiSdk class. Login state lives only in m_Sid. Login clears it,
 * LoginSucceed fills it, and logined and getSid read it back. The player therefore counts as
 * logged in only between a successful callback and the next login or logout.
 */
using UnityEngine;

namespace Platforms.SdkWrapper {
    class HuaWeiSdkWrapper : IPlatformSdkWrapper {
        public static HuaWeiSdkWrapper Me;
        override public int PlatformID { get { return (int)PlatformsID.HuaWei; } }

        string m_Sid = "";

        public override void initSdk() {
            Debug.LogError("HuaWei call init");
            // The callback component is attached before HuaWeiSdk.initSdk runs, and Me is assigned
            // only after both steps.
            MainObject.Me.gameObject.AddComponent<HuaWeiSdkCallbackComponent>();
            HuaWeiSdk.initSdk();
            Me = this;
        }

        public override void exitSdk() {
            Application.Quit();
        }

        public override void pay(string orderId, uint stone_id) {
            Debug.Log("huaweipay orderId = " + orderId);
            Debug.Log("huaweipay stone_id = " + stone_id);
            BuyStarStone bss = RCD.BuyStarStone(stone_id);
            // An unknown stone_id ends the purchase silently, with no callback or log.
            if (bss == null) { return; }
            // The price is sent as text with exactly two decimals, so a price of 6 becomes "6.00".
            HuaWeiSdk.doSdkPay(bss.Price.ToString("F2"), bss.Name, bss.Desc, orderId);
        }


        public override void submit_extend_data() {
        }

        public override void login(LoginMethod method = LoginMethod.LoginMethod_0) {
            m_Sid = "";
            HuaWeiSdk.doSdkLogin();
        }

        public override void relogin() {
        }

        public override bool logined { get { return false == string.IsNullOrEmpty(m_Sid); } }

        public override void logout() {
            m_Sid = "";
        }

        public override string getSid() {
            return m_Sid;
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token) {
            base.LoginSucceed(sid, uid, token);
            m_Sid = sid;
            if (LoginPanel.Me != null && LoginPanel.Me.SubPanelSdkLogin != null) {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }
    }

}
