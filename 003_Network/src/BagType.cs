/// <summary>
/// Which bag an item package container shows: the item package or the equipment bag.
/// </summary>
public enum BagType
{
    ItemPackage = 0,
    BagType_EquipBag = 1,
}
