/*
 * Handles shop-related server replies under SHOP_CLIENTCMD. RegParseFun binds each shop_command
 * sub-id to a parse method and must run before those replies can be handled. The methods that act
 * on their payload hand it to UI panels (ShopPanel, TokenMoneyPanel) or to ItemManager and
 * ChatManager, and each one first checks that the panel or manager exists.
 */
using Protocol;
using Protocols;

namespace Network.MsgDataHolder
{
    class ShopMsg : TSingleton<ShopMsg>
    {
        public void RegParseFun()
        {
            // Every registration here uses the SHOP_CLIENTCMD first number and differs only in its
            // shop_command sub-id.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseBuyResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_CLIENTCMD_C);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseSellResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.SELL_CLIENTCMD_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseRepairResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REPAIR_CLIENTCMD_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseOpenMailResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.OPEN_MALL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseBuyMailProductResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_MALL_CLIENTCMD_C);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseBuyFailResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_FAIL_MALL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseOpenShopResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.OPEN_SHOP_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseRepairAllResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REPAIRALL_CLIENTCMD_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseBuyBackResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_BACK_CLIENTCMD_C);


            // 打开伤石商店的响应
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseOpenTokenShopResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.OPEN_TOKEN_SHOP_CLIENTCMD_C);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseRepondBuySomePackagesResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REPOND_BUY_SOME_PACKAGES_CLIENTCMD_S);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseRepondOpenHonorShopResult), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REPOND_HONOR_SHOP_CLIENTCMD_S);
            //通用商店新增协议
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseRetShopInfoByTypeClientCmd), ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.RET_SHOP_INFO_BY_TYPE_CLIENTCMD_S);
            
            
        }

         
        #region 购买返回结果 ParseBuyResult  

        public void ParseBuyResult(Message msg)
        {
        }
        #endregion

        #region 出售返回结果 ParseSellResult
        // 出售返回结果
        public void ParseSellResult(Message msg)
        {
            SellClientCmd serverResult = new SellClientCmd();
            msg.ReadStruct(ref serverResult);
        }
        #endregion

        #region 修理返回结果 ParseRepairResult
        // 修理返回结果
        public void ParseRepairResult(Message msg)
        {
        }
        #endregion

        #region 一键修理返回结果 ParseRepairAllResult

        public void ParseRepairAllResult(Message msg)
        {
        }

        #endregion

        #region 打开邮件商城返回结果 ParseOpenMailResult

        public void ParseOpenMailResult(Message msg)
        {
        }

        #endregion

        #region 购买邮件商品返回结果 ParseBuyMailProductResult

        public void ParseBuyMailProductResult(Message msg)
        {
            
        }

        #endregion
        //返回 买失败原因
        public void ParseBuyFailResult(Message msg)
        {
        }

        //返回 打开商店

        public void ParseOpenShopResult(Message msg)
        {
            OpenShopClientCmd cmd = new OpenShopClientCmd();
            // The payload is read into Protocol.OpenShopClientCmd, and its shop_id picks the shop
            // to open.
            msg.ReadStruct<Protocol.OpenShopClientCmd>(ref cmd);

            // With no ShopPanel instance, the reply is read and then dropped.
            if (ShopPanel.Me != null)
            {
                // The panel is shown first, and then OpenShopPanelById switches it to the shop
                // named by cmd.shop_id.
                ShopPanel.Me.ShowPanel();
                ShopPanel.Me.OpenShopPanelById(cmd.shop_id);
            }
        }

        //返回回购反回结果
        public void ParseBuyBackResult(Message msg)
        {
        }
        //打开伤石商店
        public void ParseOpenTokenShopResult(Message msg)
        {
        }
        //返回扩展包裹的消息
        public void ParseRepondBuySomePackagesResult(Message msg)
        {
            RepondBuySomePackagesClientCmd cmd = new RepondBuySomePackagesClientCmd();
            msg.ReadStruct<RepondBuySomePackagesClientCmd>(ref cmd);

            // On success the client raises its own opened-grid count, starting from what
            // ItemManager already holds.
            if (true == cmd.result)
            {
                VIP vipData = RCD.Vip(0);
                // The grid update is applied only when both ItemManager and the VIP record
                // RCD.Vip(0) exist; otherwise a success changes nothing.
                if (null != TSingleton<ItemManager>.Me && null != vipData)
                {
                    PackageGridInfo kOpenPackgeInfo = new PackageGridInfo();
                    // Each successful expansion opens 4 more grids, so 20 opened grids become 24;
                    // the sum is cast to ushort, so a result above 65535 wraps.
                    kOpenPackgeInfo.OpenedGridNum = (ushort)(TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum + 4);
                    // MaxPackageNum is copied unchanged, so only the opened count differs from the
                    // current info.
                    kOpenPackgeInfo.MaxPackageNum = TSingleton<ItemManager>.Me.PackageGridInfo.MaxPackageNum;
                    // The new info is passed by ref into RefreshPackageGridNum.
                    TSingleton<ItemManager>.Me.RefreshPackageGridNum(ref kOpenPackgeInfo);
                }
            }
            else
            {
                // A failed expansion only posts the localized Package_ExpandError text to the
                // system chat channel, and the grid count is left as it was.
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Package_ExpandError"));
            }
        }

        //返回荣耀兑换的信息
        public void ParseRepondOpenHonorShopResult(Message msg)
        {
            RepondHonorShopClientCmd cmd = new RepondHonorShopClientCmd();
            msg.ReadClass(cmd);
        }

        private void ParseRetShopInfoByTypeClientCmd(Message msg)
        {
            // The general shop-info reply is read as a class and handed whole to TokenMoneyPanel.
            RetShopInfoByTypeClientCmd cmd = new RetShopInfoByTypeClientCmd();
            msg.ReadClass(cmd);

            // With no TokenMoneyPanel instance, the reply is dropped.
            if (TokenMoneyPanel.Me)
            {
                TokenMoneyPanel.Me.FillShowInfo(cmd);
            }
        }

    }
}
