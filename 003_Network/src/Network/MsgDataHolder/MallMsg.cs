/*
 * A lazily created singleton that registers handlers for two mall commands. The month card reply
 * is read into a struct and passed to VipPanel and TopDepthPanel, but only to those that exist.
 * The month card stone notice is turned into a single-entry gift result and shown in
 * GiftResultPanel.
 */
using Network;

namespace Network.MsgDataHolder
{
    class MallMsg
    {
        static MallMsg ms_instance;
        /// <summary>
        /// Created on first access; every later access returns the same instance.
        /// </summary>
        public static MallMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new MallMsg();
                }
                return ms_instance;
            }
        }
        /// <summary>
        /// Registration is skipped silently if NetworkManager.Me is still null, so this must run
        /// after the manager exists.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnRetMonthCardStoneInfoClientCmd, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RET_MONTH_CARD_STONE_INFO_CLIENTCMD_C);
            Message.RegisterCommandHandler(OnNotifyGetMonthCardStoneClientCmd, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.NOTIFY_GET_MONTH_CARD_STONE_CLIENTCMD_S);
        }
        void RetGetableGiftInfoMsg(Message msg)
        {
            RespondFirstNumClientCmd resp = new RespondFirstNumClientCmd();
            msg.ReadStruct<RespondFirstNumClientCmd>(ref resp);

        }
        void RetIsFristCharge(Message msg)
        {
            RespondStarStoneClientCmd resp = new RespondStarStoneClientCmd();
            msg.ReadStruct<RespondStarStoneClientCmd>(ref resp);
        }

        void RetScoreInfoMsg(Message msg)
        {
            RespondScoreGiftClientCmd resp = new RespondScoreGiftClientCmd();
            msg.ReadStruct<RespondScoreGiftClientCmd>(ref resp);
        }
        void RetLevelGiftInfoMsg(Message msg)
        {
            RespondLevelGiftClientCmd resp = new RespondLevelGiftClientCmd();
            resp.ReadFromMessage(msg);
        }

        #region 月卡礼包
        void OnRetMonthCardStoneInfoClientCmd(Message msg)
        {
            RetMonthCardStoneInfoClientCmd rect = new RetMonthCardStoneInfoClientCmd();
            msg.ReadStruct<RetMonthCardStoneInfoClientCmd>(ref rect);
			// Both panels receive the same record, and each is updated only if it exists.
			if( VipPanel.Me != null )
                VipPanel.Me.OnMonthCardInfo(rect.record);
			if (TopDepthPanel.Me != null)
				TopDepthPanel.Me.ResetMonthCardData(rect.record);
		}
        void OnNotifyGetMonthCardStoneClientCmd(Message msg)
        {
            NotifyGetMonthCardStoneClientCmd rect = new NotifyGetMonthCardStoneClientCmd();
            msg.ReadStruct<NotifyGetMonthCardStoneClientCmd>(ref rect);

            // The single item's count matches the array length of 1. The item's number comes from
            // the notice's stone_num.
            OpenGiftResultClientCmd disply = new OpenGiftResultClientCmd();
            disply.item = new OpenGiftResultItem[1];
            disply.count = 1;
            disply.ret = 1;
            disply.item[0].item_base_id = 1004;
            disply.item[0].item_num = rect.stone_num;
            GiftResultPanel.Me.OnOpenGiftResultClient(disply);
        }
        #endregion
    }
}
