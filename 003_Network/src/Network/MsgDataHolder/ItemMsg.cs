/*
 * Turns item messages from the server into ItemManager updates, panel callbacks and sounds.
 * RegParseFun binds one handler per item command under the item group. Each handler reads its
 * command by struct, by class or through the command's own reader, then acts on it. Item adds,
 * removals, counts, locations, money and data go to the ItemManager singleton. Equipment
 * operation, gift and strength-count results go to a panel only when that panel's static Me is not
 * null, so a result that arrives while its panel is absent is dropped.
 */
using UnityEngine;

namespace Network.MsgDataHolder
{
    /// <summary>
    /// Lazily created singleton reached through Me; nothing in this class resets the instance.
    /// </summary>
    public class ItemMsg
    {
        private static ItemMsg ms_instance;
        /// <summary>
        /// Creates the instance on the first read and returns that same object on every later read.
        /// </summary>
        public static ItemMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new ItemMsg();
                }
                return ms_instance;
            }
        }

        /// <summary>
        /// Handlers are bound only here, so this must run before item messages arrive; each group
        /// and command pair maps to one method below.
        /// </summary>
        public void RegParseFun()
        {
            //注册物品变化信息
            //------------------------------------------------------
            //def_item.h
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseListItemResult), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_ITEM_LIST_ITEM_CLIENTCMD_S);//物品列表
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParseItemResult), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S);//添加
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RemoveItem), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS);//删除
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RefreshItemNum), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S);//刷新物品数量
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RefreshItemLocation), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_LOCATION_ITEM_CLIENTCMD_S);//刷新物品位置
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RefreshItemMoney), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S);//刷新钱
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ResponseItemOperationResult), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.RESPONSE_ITEM_OPERATION_ITEM_CLIENTCMD_S);//物品操作结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ResponseItemSwapResult), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.SWAP_ITEM_CLIENTCMD_CS);//交换物品位置
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(ResponseItemMoveResult), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.MOVE_ITEM_CLIENTCMD_C);//移动物品
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRefreshDataItemClientCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_DATA_ITEM_CLIENTCMD_S);//物品数据
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseStrengthenResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_STRENGTHEN_CLIENTCMD_S);//装备增 强结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseUpLevelResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_TUPO_CLIENTCMD_S);//装备升级结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseUpQualityResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_JINJIE_CLIENTCMD_S);//装备升品结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseDaMoResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_DAMO_CLIENTCMD_S);//装备打磨结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseFuMoResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_FUMO_CLIENTCMD_S);//装备附魔结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResponseUseGiftResultCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_GIFT_ITEM_CLIENTCMD_S);//使用礼包结果
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetLeftBuyStrengthCountClientCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.RET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnOpenGiftResultClientCmd), ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.OPEN_GIFT_RESULT_CLIENTCMD_S);
           
        }
        //注册物品变化信息
        //------------------------------------------------------
        //添加物品
        void ParseListItemResult(Message message)
        {
            // Adds every item in a list reply.
            AddItemListItemClientCmd cmd = new AddItemListItemClientCmd();
            cmd.ReadFromMessage(message);
            // The loop runs item_num times and indexes Data directly, so Data must hold at least
            // item_num entries.
            for (int i = 0; i < cmd.item_num; ++i)
            {
                ClientItemData item = new ClientItemData();
                item.Init(cmd.Data[i]);
                // List entries are marked as not newly fetched, unlike ParseItemResult, which
                // marks its single item as new.
                item.NewFetched = false;
                TSingleton<ItemManager>.Me.AddItem(item);
            }
        }

        void ParseItemResult(Message msg)
        {
            // Adds one item marked as newly fetched, plays the item sound for common-package
            // items, then reports the gain with the item's base id, type and count.
            AddDataItemClientCmd cmd = new AddDataItemClientCmd();
            msg.ReadClass(cmd);
            ClientItemData item = new ClientItemData();
            item.Init(cmd.data);
            item.NewFetched = true;
            TSingleton<ItemManager>.Me.AddItem(item);
            // Only items in the common package sub type play the item sound.
            if (item.GetPackageSubType() == PackageSubType.PackageSubType_Common)
            {
                SoundClipEntry se = RCD.SoundClipEntry((int)SoundData.DefSoundID.Item);
                // A missing sound entry falls back to an empty name, which is still passed to
                // PlaySound.
                string strSound = se != null ? se.Name : "";
                SoundUtil.PlaySound(strSound);
            }
            // The source argument is a fixed label, not a value taken from the message.
            DCAgentWrapper.getItem(item.ItemBaseID.ToString(), item.ClientData.Type.ToString(), (int)item.ServerData.item_base.num, "unknow");
        }
        //删除物品
        void RemoveItem(Message msg)
        {
            RemoveDataItemClientCmd cmd = new RemoveDataItemClientCmd();
            msg.ReadStruct(ref cmd);
            TSingleton<ItemManager>.Me.RemoveItem(cmd.thisid);
        }
        //刷新数量
        void RefreshItemNum(Message msg)
        {
            RefreshCountItemClientCmd cmd = new RefreshCountItemClientCmd();
            msg.ReadStruct(ref cmd);
            TSingleton<ItemManager>.Me.RefreshItemNum(cmd.thisid, cmd.num);
        }
        //刷新位置
        void RefreshItemLocation(Message msg)
        {
            RefreshLocationItemClientCmd cmd = new RefreshLocationItemClientCmd();
            msg.ReadStruct(ref cmd);
            // loc is passed by reference to the manager straight from the read command.
            TSingleton<ItemManager>.Me.RefreshItemLocation(cmd.thisid, ref cmd.loc);
        }
        //刷新金钱
        void RefreshItemMoney(Message msg)
        {
            RefreshMoneyItemClientCmd cmd = new RefreshMoneyItemClientCmd();
            msg.ReadStruct(ref cmd);
            // current_money becomes weekMoney and num becomes totalMoney, so the field names
            // differ between the command and MoneyData.
            MoneyData data = new MoneyData();
            data.Kind = (MoneyKind)cmd.money_kind;
            data.weekMoney = cmd.current_money;
            data.totalMoney = cmd.num;
            // money_kind and pack_type arrive as numbers and are cast straight to their enums.
            data.packType = (PackageSubType)cmd.pack_type;
            TSingleton<ItemManager>.Me.RefreshMoney(ref data);
        }
        //背包操作结果
        void ResponseItemOperationResult(Message msg)
        {
            ResponseItemOperationItemClientCmd cmd = new ResponseItemOperationItemClientCmd();
            msg.ReadStruct(ref cmd);
            ResponseItemOperation responseOperation = new ResponseItemOperation();
            // Success means ret equals exactly 1; any other value, including other non-zero codes,
            // counts as failure.
            responseOperation.m_isSuccess = (cmd.ret == 1);
            responseOperation.m_opType = cmd.op_type;
            // The bugle sound plays only for a successful use operation on an item whose base type
            // is the speaker type; any other result plays nothing.
            if (cmd.op_type == (sbyte)SkillOp.SKILL_OP_USE && cmd.ret == (int)SkillOpResult.SKILL_OP_SUCCESS)
            {
                if (RCD.ItemDataEntry(cmd.base_id).Type == (uint)UtilItemDefine.ItemType.ITM_SPEAKER)
                {
                    SoundClipEntry se = RCD.SoundClipEntry((int)SoundData.DefSoundID.UseBugle);
                    string strSound = se != null ? se.Name : "";
                    SoundUtil.PlaySound(strSound);
                }
            }
        }

        //交换物品结果
        void ResponseItemSwapResult(Message msg)
        {
            SwapItemClientCmd cmd = new SwapItemClientCmd();
            msg.ReadStruct(ref cmd);
            // Each of the two items moves to its own position: the source item to src_pos and the
            // destination item to dest_pos.
            TSingleton<ItemManager>.Me.RefreshItemLocation(cmd.src_thisid, ref cmd.src_pos);
            TSingleton<ItemManager>.Me.RefreshItemLocation(cmd.dest_thisid, ref cmd.dest_pos);
            // The position's z is read as the package type. If either side is the equip package,
            // the role property view refreshes when the character panel exists.
            if ((PackageType)cmd.src_pos.z == PackageType.PackageType_Equip ||
                (PackageType)cmd.dest_pos.z == PackageType.PackageType_Equip)
            {
                if (CharacterPanel.Me != null)
                {
                    CharacterPanel.Me.ShowRolePropertyChange();
                }
            }
        }

        //移动物品结果
        public void ResponseItemMoveResult(Message msg)
        {
            MoveItemClientCmd cmd = new MoveItemClientCmd();
            msg.ReadStruct(ref cmd);
            // Only this item's location changes; unlike a swap, no panel is refreshed.
            TSingleton<ItemManager>.Me.RefreshItemLocation(cmd.thisid, ref cmd.dst);
        }

        //刷新数据
        public void OnRefreshDataItemClientCmd(Message msg)
        {
            RefreshDataItemClientCmd cmd = new RefreshDataItemClientCmd();
            msg.ReadClass(cmd);
            // The whole item data is handed to the manager, keyed by item_thisid.
            TSingleton<ItemManager>.Me.RefreshItemData(cmd.item_thisid, cmd.data);
        }

        //装备增幅结果
        public void OnResponseStrengthenResultCmd(Message msg)
        {
            RepondStrengthenClientCmd cmd = new RepondStrengthenClientCmd();
            msg.ReadStruct(ref cmd);
            // With no equipment panel instance, the result is read and then dropped.
            if (OperateEquipPanel.Me != null)
            {
                // result is a bool: true calls the success callback and false calls the failure
                // one, each tagged with the strengthen operation type.
                if (cmd.result)
                {
                    OperateEquipPanel.Me.OnOperateResultSucceed(OperateType.OperateType_Strengthen);
                }
                else
                {
                    OperateEquipPanel.Me.OnOperateResultFailed(OperateType.OperateType_Strengthen);
                }
            }
        }

        //装备升级结果
        public void OnResponseUpLevelResultCmd(Message msg)
        { 
        }

        //升品结果
        public void OnResponseUpQualityResultCmd(Message msg)
        {
            RepondJinjieClientCmd cmd = new RepondJinjieClientCmd();
            msg.ReadStruct(ref cmd);
            // Same flow as strengthen, reporting under the up-quality operation type.
            if (OperateEquipPanel.Me != null)
            {
                if (cmd.result)
                {
                    OperateEquipPanel.Me.OnOperateResultSucceed(OperateType.OperateType_UpQuality);
                }
                else
                {
                    OperateEquipPanel.Me.OnOperateResultFailed(OperateType.OperateType_UpQuality);
                }
            }
        }

        //打磨结果
        public void OnResponseDaMoResultCmd(Message msg)
        {
            RepondDamoClientCmd cmd = new RepondDamoClientCmd();
            msg.ReadStruct(ref cmd);
            // Same flow, reporting under the DaMo operation type.
            if (OperateEquipPanel.Me != null)
            {
                if (cmd.result)
                {
                    OperateEquipPanel.Me.OnOperateResultSucceed(OperateType.OperateType_DaMo);
                }
                else
                {
                    OperateEquipPanel.Me.OnOperateResultFailed(OperateType.OperateType_DaMo);
                }
            }   
        }

        //附魔结果
        public void OnResponseFuMoResultCmd(Message msg)
        {
            RepondFumoClientCmd cmd = new RepondFumoClientCmd();
            msg.ReadStruct(ref cmd);
            // Same flow, reporting under the FuMo operation type.
            if (OperateEquipPanel.Me != null)
            {
                if (cmd.result)
                {
                    OperateEquipPanel.Me.OnOperateResultSucceed(OperateType.OperateType_FuMo);
                }
                else
                {
                    OperateEquipPanel.Me.OnOperateResultFailed(OperateType.OperateType_FuMo);
                }
            }  
        }

        //使用礼包结果
        public void OnResponseUseGiftResultCmd(Message msg)
        {
            RepondGiftItemClientCmd cmd = new RepondGiftItemClientCmd();
            cmd.ReadFromMessage(msg);
            // A zero num shows nothing, even when the gain panel exists.
            if (cmd.num != 0 && ItemGainPanel.Me != null)
            {
                ItemGainPanel.Me.SetItemGainPanel(cmd);
            }
        }

        public void OnRetLeftBuyStrengthCountClientCmd(Message msg)
        {
            RetLeftBuyStrengthCountClientCmd cmd = new RetLeftBuyStrengthCountClientCmd();
            msg.ReadStruct(ref cmd);
            // The remaining buy count is forwarded only when the strength panel exists.
            if (AddStrenghPanel.Me != null)
            {
                AddStrenghPanel.Me.OnRetLeftBuyStrengthCountClient(cmd);
            }
        }

        public void OnOpenGiftResultClientCmd(Message msg)
        {
            OpenGiftResultClientCmd cmd = new OpenGiftResultClientCmd();
            // This command reads itself through ReadMessage rather than through a ReadFromMessage
            // method.
            cmd.ReadMessage(msg);
            if (GiftResultPanel.Me != null)
            {
                GiftResultPanel.Me.OnOpenGiftResultClient(cmd);
            }
        }
    }
}
