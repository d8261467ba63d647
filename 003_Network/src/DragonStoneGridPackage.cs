/*
 * Package grid for one dragon stone. Dropping another dragon stone on it sends a request to the
 * server: a compose request when the dragged stone also came from the package, or an unequip
 * request when it came from an equip slot. Nothing changes locally; the result comes back from the
 * server.
 */
using System;
using UnityEngine;
using Protocol;


/*
 * 
 * 在背包中的可合成的龙魂之石
 */

public class DragonStoneGridPackage : DragonStoneGridBase
{
    public override void Awake()
    {
        base.Awake();
        DragDropData.SourcePanelType = SourcePanelType.SourcePanel_Type_DragonStonePackage;
    }

    #region OnItem
    public override void OnItemDragStart()
    {
        base.OnItemDragStart();
    }

    public override void OnItemDrop(GameObject obj)
    {
        base.OnItemDrop(obj);
        DragDropData tmpDD = TSingleton<DragDropManager>.Me.CurrentDragDropData;
        // The dragged grid's data is captured before ResetDragStatus runs, so the checks below use
        // the source of this drag.
        ResetDragStatus();

        if (tmpDD == null) return;
        if (tmpDD.DragDrapType != DragDropType.DragDrop_Type_DragonStone)
            return;

        // 进行合成协议：需要判断拖动数据的来源与类型
        if (tmpDD.SourcePanelType == SourcePanelType.SourcePanel_Type_DragonStonePackage)
        {
            // 合成数据
            if (DragDropData.ItemId == 0)
            {
                return;
            }
            ComposeDragonSoulStoneClientCmd cmd = new ComposeDragonSoulStoneClientCmd();
            // The dragged stone is the compose target and this grid's stone is the single
            // material; dragging stone A onto B sends this_id A with material B.
            cmd.this_id = tmpDD.ItemId;
            cmd.material_num = 1;
            cmd.material_this_id = new UInt32[(int)cmd.material_num];
            cmd.material_this_id[0] = DragDropData.ItemId;
            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD
                , dragon_soul_command.COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S, cmd);
        }
        else if (tmpDD.SourcePanelType == SourcePanelType.SourcePanel_Type_DragonStoneSlot)
        {
            // 卸下数据
            if (tmpDD.ExtParam1 < 0) // 检测龙魂背包所在的孔位
            {
                return;
            }
            DragonStoneUnequipClientCmd cmd = new DragonStoneUnequipClientCmd();
            // For a slot source, ExtParam1 holds the slot index and ExtParam2 the owning soul id,
            // as DragonStoneGridSlot's properties store them.
            cmd.dragon_soul_id = (ushort)tmpDD.ExtParam2;
            cmd.SlotIndex = tmpDD.ExtParam1;
            cmd.stone_this_id = tmpDD.ItemId;
            cmd.package_type = (uint)PackageSubType.PackageSubType_DragonSoulStone;
            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD
                , dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S, cmd);

        }
    }
    #endregion
}
