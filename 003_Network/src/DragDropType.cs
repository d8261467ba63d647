/// <summary>
/// Kinds of drag payload, with None at 0 and items split into this-id and base-id variants.
/// </summary>
public enum DragDropType
{
    DragDrop_Type_None = 0,
    DragDrop_Type_ThisID_Item = 1,
    DragDrop_Type_BaseID_Item = 2,
    DragDrop_Type_Skill = 3,
    DragDrop_Type_Ride = 4,
    DragDrop_Type_Wing_Skill = 5,
    DragDrop_Type_DragonStone = 6,
    DragDrop_Type_DragonSoul = 7,
}
