/// <summary>
/// Attribute tests of an item package filter (ItemAttributeRange).
/// </summary>
public enum ItemAttributeFilter
{
    ItemBaseIdRange = 0,
    ItemEquipPosition,
    ItemLevelLessThanMainPlayerLevel,
    ItemProfessionMatchMainPlayerRole,
}
