/*
 * Takes the place of a platform SDK: login opens the game's own login UI, payment is sent as a GM
 * "recharge" command through ClientGMHelperPanel, and exit shows ExitPanel during gameplay. The
 * platform id comes from the constructor and also selects the PlatformInfo record, with the
 * Null_Release record as fallback. Login state is tracked by m_UID, which logout resets.
 */
using System;
using UnityEngine;
using Platforms;

namespace Platforms.SdkWrapper
{
    public class NullSdkWrapper : IPlatformSdkWrapper
    {
        public static NullSdkWrapper Me;

        string m_Sid = "";
        int m_PlatformId = 2;

        /// <summary>
        /// pid becomes PlatformID and the key for the PlatformInfo lookup.
        /// </summary>
        public NullSdkWrapper(int pid)
        {
            m_PlatformId = pid;
        }

        public override int PlatformID
        {
            get { return m_PlatformId; }
        }

        /// <summary>
        /// override, to fix platformInfo issue
        /// </summary>
        public override GamePlatformInfo PlatformInfo {
            get{
                // If pid has no GamePlatformInfo entry, the Null_Release entry is returned
                // instead.
                GamePlatformInfo info = RCD.SelectDic<int, GamePlatformInfo>( m_PlatformId);
                if( info == null)
                {
                    return RCD.SelectDic<int, GamePlatformInfo>((int)PlatformsID.Null_Release);
                }

                return info;
            }
        }

        public override void initSdk()
        {
            Me = this;
        }

        public override void exitSdk()
        {
            //defualt ui
            if( HandlerManager.CurrentHandlerType == HandlerType.RUNHANDLER && ExitPanel.Me)
            {
                // While the run handler is active and ExitPanel exists, exit only shows the panel
                // and the application keeps running.
                ExitPanel.Me.ShowPanel();
                //show exit panel
                return;
            }

            // Otherwise Me is cleared before the application quits.
            Me = null;
            Application.Quit();
        }

        public override void pay(string orderId, uint stone_id)
        {
            BuyStarStone info = RCD.BuyStarStone(stone_id);

            if( info == null)
            {
                return;
            }

            // The command arguments are space-separated key=value pairs; for order "A1", item 3
            // and price 6 the string ends with "our_order_id=A1 productid=3 rmb=6".
            ClientGMHelperPanel.Me.SendGMCommand("recharge", "orderid=000000000000" +
                                         " our_order_id=" + orderId +
                                         " productid=" + info.Id +
                                         " rmb=" + info.Price.ToString());
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            // Unity's implicit bool test on both objects skips the call when either panel is
            // missing or destroyed.
            if (LoginPanel.Me && LoginPanel.Me.SubPanelNonSdkLogin)
            {
                LoginPanel.Me.SubPanelNonSdkLogin.ShowStartLoginUI();
            }
        }

        public override void logout()
        {
            // Clearing m_UID makes logined false; m_Sid is left as it was.
            m_UID = 0;
            m_Token = null;
        }

        public override bool logined
        {
            // logined depends on m_UID, not on m_Sid.
            get { return 0 != m_UID; }
        }

        public override string getSid()
        {
            return m_Sid;
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            m_Sid = sid;
        }
    }
}
