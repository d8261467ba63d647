/*
 * Defines the data for one drag-and-drop move: the kind of move, the panel it started from, an
 * item id and count, and three extra integers.
 */
using GameLogic;

public enum SourcePanelType : byte
{
    kNone = 0,
    kMainPlayerDetail,
    kShortcut,
    SourcePanel_Type_DragonStonePackage,
    SourcePanel_Type_DragonStoneSlot,
    SourcePanel_Type_DragonSoulPackage,
    SourcePanel_Type_DragonSoulSlot,
    Max
}

public enum DragDropType : byte
{

    kEquip_To_Equip = 0,
    kEquip_To_Shorcut,
    kEquip_To_Bag,
    kEquip_To_MainPlayer,
    kEquip_To_ItemShortCut,

    kItem_To_Item,
    kItem_To_Shorcut,
    kItem_To_MainPlayer,
    kItem_To_Bag,
    kItem_To_Nothing,
    kItem_To_ItemShortCut,

    kSkill_To_Skill,
    kSkill_To_Shortcut,

    kErrorDrag,
    kSendMail,

    kObj_To_Store,
    kStore_To_Obj,
    kStore_To_Store,
    kObj_To_Obj,
    kObj_To_Bag,
    kObj_To_StoreBox,
    kStoreBox_To_Obj,

    DragDrop_Type_DragonStone,

    Max
}

public class DragDropData
{
    public DragDropType DragDrapType;
    public SourcePanelType SourcePanelType;
    /// <summary>
    /// Count starts at 0 and the extra parameters at -1, so any field left unset by whoever fills
    /// this object keeps those defaults.
    /// </summary>
    public uint Count = 0;
    public uint ItemId;
    public int ExtParam1 = -1;
    public int ExtParam2 = -1;
    public int ExtParam3 = -1;
}
