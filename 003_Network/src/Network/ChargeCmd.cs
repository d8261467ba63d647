/*
 * Defines the charge command ids and a reward payload reader, and holds message holders that
 * decode server replies for activation codes, activities and charging and pass each result to the
 * matching panel. Each holder's RegParseFun must be called to bind its handlers to their group and
 * command byte. Most handlers decode first, then forward only when the target panel's static Me is
 * non-null, so a reply that arrives with no panel is dropped. ChargeMsg also keeps the latest
 * first-charge flag in firstChargeFlag.
 */
using Network;

/// <summary>
/// Only the _S ids in this class are registered as handlers in ChargeMsg; the _C ids are not
/// handled here.
/// </summary>
public class charge_command
{
    public const byte FIRST_CHARGE_FLAG_CHARGECMD_S = 1;
    public const byte FIRST_CHARGE_SUCCESS_CHARGECMD_S = 2;   
    public const byte GET_CHARGE_ORDER_NUMBER_C = 3;  
    public const byte RET_CHARGE_ORDER_NUMBER_S = 4;
    public const byte FIRST_CHARGE_98_SUCCESS_CHARGECMD_S = 5;
    public const byte GET_FIRST_CHARGE_DOUBLE_ITEM_C = 6;   //领取首冲翻倍道具
    public const byte GET_FIRST_CHARGE_INFO_C = 7;      //请求角色首冲信息
   
    public const byte GET_CHARGE_SUM_ACTIVITY_INFO_C = 8;     //累积充值活动信息
    public const byte RET_CHARGE_SUM_ACTIVITY_INFO_S = 9;     //反馈累积充值信息
    public const byte GET_CHARGE_SUM_ACTIVITY_ITEM_C = 10;    //领取奖励活动道具
}

/// <summary>
/// Reward payload read as a uint count followed by that many AwardItem records.
/// </summary>
public class FirstChargeSuccessCommand
{
	public uint num;
	public AwardItem[] items;

    public void ReadMessage(Network.Message msg)
    {
        num = msg.Reader.ReadUInt32();
        // With a count of 0, items stays null rather than empty. For num = 3, three AwardItem
        // objects are allocated and filled in wire order.
        if (num > 0)
        {
            items = new AwardItem[num];
            for (int i = 0; i < num; ++i)
            {
                items[i] = new AwardItem();
                msg.ReadClass(items[i]);
            }
        }
    }
}

namespace Network
{
    namespace MsgDataHolder
    {
        /// <summary>
        /// Handles the server's answer to an activation code exchange.
        /// </summary>
        public class ActivationMsg : TSingleton<ActivationMsg>
        {
            public void RegParseFun()
            {
                //注册兑换结果消息
                Message.RegisterCommandHandler(OnRespondUseActivationClientCmd, ClientCmdFirstNumber.ACTIVATION_CLIENTCMD, (byte)activation_command.RESPOND_USE_ACTIVATION_CLIENTCMD_S);
            }

            private void OnRespondUseActivationClientCmd(Message msg)
            {
                RespondUseActivationClientCmd cmd = default(RespondUseActivationClientCmd);
                msg.ReadStruct<RespondUseActivationClientCmd>(ref cmd);
                // A nonzero result picks its tip by appending the number to the key, e.g. result 3
                // reads Key_ExchangeTips3; 0 means success.
                if (cmd.result != 0)
                {
                    string tips = Localization.Get("Key_ExchangeTips" + cmd.result);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                }
                if(cmd.result == 0)
                {
                    //奖励物品打开逻辑
                    OpenGiftResultClientCmd gift = new OpenGiftResultClientCmd();
                    // A one-entry gift result is built locally from the returned item id so the
                    // gift result panel can display it.
                    gift.ret = 1;
                    gift.count = 1;
                    gift.item = new OpenGiftResultItem[1];
                    gift.item[0].item_base_id = cmd.item_id;
                    if (GiftResultPanel.Me != null)
                    {
                        GiftResultPanel.Me.OnOpenGiftResultClient(gift);
                    }
                }
            }
            
        }

        /// <summary>
        /// Routes activeness replies to WelfarePanel, well draw and history replies to WishPanel,
        /// and well activity and gift status replies to ActivityPanel.
        /// </summary>
        public class ActivityMsg : TSingleton<ActivityMsg>
        {
            public void RegParseFun()
            {
                //活跃度信息
                Message.RegisterCommandHandler(OnRetActivenessInfoClientCmd, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_ACTIVENESS_INFO_CLIENTCMD_C);
                //活跃度等级奖励
                Message.RegisterCommandHandler(OnRetActivenessValueInfoClientCmd, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_ACTIVENESS_VALUE_INFO_CLIENTCMD_S);
                //幸运水井返回
                Message.RegisterCommandHandler(OnRetWellClientCmd, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_Well_CLIENTCMD_S);
                //幸运水井抽奖记录
                Message.RegisterCommandHandler(OnRetWellHisClientCmd, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_Well_HIS_CLIENTCMD_S);
                //幸运水井活动信息返回
                Message.RegisterCommandHandler(OnRetWellActivityInfo, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_WELL_ACTIVITY_INFO_S);
                //圣诞活动服务器给的奖励领取状态
                Message.RegisterCommandHandler(OnRetNewYearGiftStatus, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.RET_NEW_YEAR_GIFT_STATUS_S);
            }

            private void OnRetActivenessInfoClientCmd(Message msg)
            {
                RetActivenessInfoClientCmd cmd = new RetActivenessInfoClientCmd();
                // Each payload is decoded with the reader it is declared for: ReadClass here and
                // for RetWellActivityInfo, the class's own ReadMessage for the count-prefixed
                // classes, and ReadStruct for the others.
                msg.ReadClass(cmd);
                if (WelfarePanel.Me != null)
                {
                    WelfarePanel.Me.OnRetActivenessInfoClient(cmd);
                }
            }

            private void OnRetActivenessValueInfoClientCmd(Message msg)
            {
                RetActivenessValueInfoClientCmd cmd = new RetActivenessValueInfoClientCmd();
                cmd.ReadMessage(msg);
                if (WelfarePanel.Me != null)
                {
                    WelfarePanel.Me.OnRetActivenessValueInfoClient(cmd);
                }
            }

            private void OnRetWellClientCmd(Message msg)
            {
                RetWellClientCmd cmd = new RetWellClientCmd();
                cmd.ReadMessage(msg);
                if (WishPanel.Me != null)
                {
                    WishPanel.Me.OnRetWellClient(cmd);
                }
            }

            private void OnRetWellHisClientCmd(Message msg)
            {
                RetWellHisClientCmd cmd = default(RetWellHisClientCmd);
                msg.ReadStruct<RetWellHisClientCmd>(ref cmd);
                if (WishPanel.Me != null)
                {
                    WishPanel.Me.OnRetWellHisClient(cmd);
                }
            }

            private void OnRetWellActivityInfo(Message msg)
            {
                RetWellActivityInfo cmd = new RetWellActivityInfo();
                msg.ReadClass(cmd);
                if (ActivityPanel.Me != null)
                {
                    ActivityPanel.Me.OnRetWellActivityInfo(cmd);
                }
            }

            private void OnRetNewYearGiftStatus(Message msg)
            {
                RetNewYearGiftStatus cmd = default(RetNewYearGiftStatus);
                msg.ReadStruct<RetNewYearGiftStatus>(ref cmd);
                if (ActivityPanel.Me != null)
                {
                    ActivityPanel.Me.OnRetNewYearGiftStatus(cmd);
                }
            }
        }

        /// <summary>
        /// Handles charge replies; unlike the other holders, it keeps state in firstChargeFlag.
        /// </summary>
        class ChargeMsg : TSingleton<ChargeMsg>
        {
            public void RegParseFun()
            {
                Message.RegisterCommandHandler(OnFirstChargeFlagCommand, ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.FIRST_CHARGE_FLAG_CHARGECMD_S);
                Message.RegisterCommandHandler(OnFirstChargeSuccessCommand, ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.FIRST_CHARGE_SUCCESS_CHARGECMD_S);
                Message.RegisterCommandHandler(On98ChargeSuccessCommand, ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.FIRST_CHARGE_98_SUCCESS_CHARGECMD_S);
                Message.RegisterCommandHandler(OnRetChargeOrderNumber, ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_ORDER_NUMBER_S);  
                Message.RegisterCommandHandler(OnRetChargeSumActivityInfo, ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_SUM_ACTIVITY_INFO_S);
                
            }

            void OnFirstChargeFlagCommand(Message msg)
            {
                FirstChargeFlagCommand cmd = default(FirstChargeFlagCommand);
                msg.ReadStruct<FirstChargeFlagCommand>(ref cmd);
                // Cached before forwarding, so the latest flag is kept even when none of the three
                // panels exists; the same value then goes to the first-charge, activity and VIP
                // panels.
                firstChargeFlag = cmd;
                if (FirstChargePanel.Me != null)
                {
                    FirstChargePanel.Me.OnChargeFlag(cmd);
                }
                if (ActivityPanel.Me != null)
                {
                    ActivityPanel.Me.OnOnceChargeInfo(cmd);
                }
                if (VipPanel.Me != null)
                {
                    VipPanel.Me.OnDoubleChargeInfo(cmd);
                }
            }

            void OnFirstChargeSuccessCommand(Message msg)
            {
                FirstChargeSuccessCommand cmd = new FirstChargeSuccessCommand();
                cmd.ReadMessage(msg);
                if (FirstChargePanel.Me != null)
                {
                    FirstChargePanel.Me.OnFirstChargeSucceed(cmd);
                }
            }

            void On98ChargeSuccessCommand(Message msg)
            {
                // The message body is not read; receiving the command is the whole signal.
                if (FirstChargePanel.Me != null)
                {
                    FirstChargePanel.Me.On98ChargeSucceed();
                }
            }

            void OnRetChargeOrderNumber(Message msg)
            {
                RetChargeOrderNumber cmd = default(RetChargeOrderNumber);
                msg.ReadStruct<RetChargeOrderNumber>(ref cmd);
                // The order number and product id are passed straight to the platform payment
                // call, which runs whether or not any panel exists.
                UnityEngine.Debug.Log("RetChargeOrderNumber order_number = " + cmd.order_number);
                PlatformSdkMain.pay(cmd.order_number, cmd.product_id);
            }

            void OnRetChargeSumActivityInfo(Message msg)
            {
                RetChargeSumActivityInfo cmd = default(RetChargeSumActivityInfo);
                msg.ReadStruct<RetChargeSumActivityInfo>(ref cmd);
                if (ActivityPanel.Me != null)
                {
                    ActivityPanel.Me.OnRetChargeSumActivityInfo(cmd);
                }
            }

            
            /// <summary>
            /// Holds the default value until the first flag message arrives.
            /// </summary>
            public FirstChargeFlagCommand firstChargeFlag = default(FirstChargeFlagCommand);
        }
    }
}
