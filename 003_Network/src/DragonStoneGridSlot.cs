/*
 * Equip slot grid for one dragon soul. Its slot index and owning soul id live in the drag data's
 * two extra parameters, which package grids read when a stone is dragged out of the slot. Dropping
 * a package stone here equips it, but only if the soul exists and the slot is unlocked. An
 * occupied slot first gets an unequip request for its current stone. A stone similar to one
 * already equipped in another slot is refused with a system chat message.
 */
using System;
using UnityEngine;
using Protocol;


/*
 * 龙魂装备栏
 *  b.点击向下拖拽，可取到背包（需发送协议）
 */


public class DragonStoneGridSlot : DragonStoneGridBase
{
    // 魂珠所在的孔位
    public int SlotIdx
    {
        get { return DragDropData.ExtParam1; }
        set { DragDropData.ExtParam1 = value; }
    }
    // 本孔位所在的魂的服务器ＩＤ
    public UInt16 OwnerSoulId
    {
        get { return (UInt16)DragDropData.ExtParam2; }
        set { DragDropData.ExtParam2 = value; }
    }

    /// <summary>
    /// Nothing in this class changes it from true, so OnItemDragStart falls through to the base
    /// drag start.
    /// </summary>
    bool CanDragUp = true;
    public override void Awake()
    {
        base.Awake();
        DragDropData.SourcePanelType = SourcePanelType.SourcePanel_Type_DragonStoneSlot;
    }

    #region OnItem
    public override void OnItemDragStart()
    {
        if (!CanDragUp)
        {
            return;
        }
        base.OnItemDragStart();
    }

    public override void OnItemDrop(GameObject obj)
    {
        base.OnItemDrop(obj);
        DragDropData tmpDD = TSingleton<DragDropManager>.Me.CurrentDragDropData;
        ResetDragStatus();
        if (tmpDD == null || tmpDD.ItemId == 0)
        {
            return;
        }
        if (tmpDD.DragDrapType != DragDropType.DragDrop_Type_DragonStone)
            return;

        // 是否有龙魂之使魂，如果没有则退出，
        DragonSoulData ds = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(OwnerSoulId);
        // An unknown soul or a locked slot rejects the drop without sending any request.
        if (ds == null || ds.IsStoneSlotLocked((uint)SlotIdx))
        {
            return;
        }
        // 根据来源：装备或是卸下
        if (tmpDD.SourcePanelType == SourcePanelType.SourcePanel_Type_DragonStonePackage)
        {
            // 检测 本ＳＬＯＴ上是否已有魂
            if (DragDropData.ItemId != 0)
            {
                int onehaveStone = TSingleton<DragonSoulManager>.Me.CheckHaveEquipSameStone(tmpDD.ItemId, ds);
                // A negative result means no similar stone is equipped. A similar stone in this
                // same slot is allowed because it is the one being replaced; one in any other slot
                // blocks the swap.
                if (onehaveStone >= 0 && onehaveStone != SlotIdx)
                {
                    // 已经有类似的魂了，不能替换
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Soul_Tips2"));
                    return;
                }

                // 发送卸下协议
                DragonStoneUnequipClientCmd cmdU = new DragonStoneUnequipClientCmd();
                cmdU.dragon_soul_id = OwnerSoulId;
                cmdU.stone_this_id = DragDropData.ItemId;
                cmdU.SlotIndex = SlotIdx;
                cmdU.package_type = (uint)PackageSubType.PackageSubType_DragonSoulStone;
                Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD
                    , dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S, cmdU);
            }
            // 检测装备的是否类似
            else if (TSingleton<DragonSoulManager>.Me.CheckHaveEquipSameStone(tmpDD.ItemId, ds) >= 0)
            {
                // 已经有类似的魂了，不能替换
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Soul_Tips2"));
                return;
            }

            // 装备
            DragonStoneEquipClientCmd cmd = new DragonStoneEquipClientCmd();
            cmd.dragon_soul_id = OwnerSoulId;
            cmd.stone_this_id = tmpDD.ItemId;
            cmd.SlotIndex = SlotIdx;
            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD
                , dragon_soul_command.DRAGON_STONE_EQUIP_CLIENTCMD_S, cmd);
        }
    }
    #endregion
}
