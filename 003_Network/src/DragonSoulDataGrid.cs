/*
 * Makes the dragon soul package list a drag source and a drop target. Dragging a filled cell
 * publishes its DragDropData to the shared DragDropManager. Dropping onto the package something
 * dragged from an equip slot asks the server to take that soul off, using the slot index carried
 * in ExtParam1.
 */
using UnityEngine;

public class DragonSoulDataGrid : DragDropBase
{
    public virtual void Awake()
    {
        DragDropData.SourcePanelType = SourcePanelType.SourcePanel_Type_DragonSoulPackage;
    }

    public override void OnItemDragStart()
    {
        // ItemId 0 marks an empty cell, so no drag starts and the manager's current data is left
        // as it was.
        if (DragDropData.ItemId == 0)
            return;

        TSingleton<DragDropManager>.Me.CurrentDragDropData = this.DragDropData;
        TSingleton<DragDropManager>.Me.UpdateDragDropUI(gameObject);
    }

    public override void OnItemDrop(GameObject obj)
    {
        base.OnItemDrop(obj);
        // Read before ResetDragStatus, because that call resets the manager's drag state.
        DragDropData dragDropData = TSingleton<DragDropManager>.Me.CurrentDragDropData;
        ResetDragStatus();

        if (dragDropData == null)
            return;

        // Only drops from an equip slot count; a package item dropped back on the package does
        // nothing.
        if (SourcePanelType.SourcePanel_Type_DragonSoulSlot != dragDropData.SourcePanelType)
            return;

        if (dragDropData.ItemId == 0)
            return;

        TakeoffDragonSoulInfoClientCmd msg = default(TakeoffDragonSoulInfoClientCmd);
        // ExtParam1 carries the slot's index and is cut down to a byte here.
        msg.index = (byte)dragDropData.ExtParam1;
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.TAKEOFF_DRAGON_SOUL_CLIENTCMD_S, msg);
    }

    public override void CameraOnDragEnd()
    {
        base.CameraOnDragEnd();
        DragDropUI.Me.ClearCursor();
    }
}
