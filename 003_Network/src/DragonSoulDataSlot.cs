/*
 * Acts as one dragon soul equip slot whose index is held in ExtParam1. Dragging from a filled slot
 * uses the list panel's template for that soul as the drag cursor. Dropping a package item onto
 * the slot hands the slot index and soul id to DragonSoulListPanel.EquipDragonSoul, which checks
 * the request and sends it.
 */
using UnityEngine;

public class DragonSoulDataSlot : DragDropBase
{
    public byte SoulIdx
    {
        // Slot index, taken from ExtParam1 and cut down to a byte.
        get { return (byte)DragDropData.ExtParam1; }
    }

    public virtual void Awake()
    {
        DragDropData.SourcePanelType = SourcePanelType.SourcePanel_Type_DragonSoulSlot;
    }

    public override void OnItemDragStart()
    {
        if (DragDropData.ItemId == 0)
            return;

        // If the list panel returns no template for this soul, the drag never starts and
        // CurrentDragDropData keeps its old value.
        GameObject ItemDataGrid = DragonSoulListPanel.Me.SoulTemplateBySoul((ushort)DragDropData.ItemId);
        if (null != ItemDataGrid)
        {
            TSingleton<DragDropManager>.Me.CurrentDragDropData = this.DragDropData;
            TSingleton<DragDropManager>.Me.UpdateDragDropUI(ItemDataGrid);
        }
    }

    public override void OnItemDrop(GameObject obj)
    {
        base.OnItemDrop(obj);
        // Captured before ResetDragStatus resets the manager's drag state.
        DragDropData dragDropData = TSingleton<DragDropManager>.Me.CurrentDragDropData;
        ResetDragStatus();

        if (dragDropData == null)
            return;

        // Only items dragged from the package can be equipped; dragging from one slot to another
        // is ignored.
        if (SourcePanelType.SourcePanel_Type_DragonSoulPackage != dragDropData.SourcePanelType)
            return;

        if (dragDropData.ItemId == 0)
            return;

        DragonSoulListPanel.Me.EquipDragonSoul(this.SoulIdx, (ushort)dragDropData.ItemId);
    }

    public override void CameraOnDragEnd()
    {
        base.CameraOnDragEnd();
        DragDropUI.Me.ClearCursor();
    }
}
