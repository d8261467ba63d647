/// <summary>
/// Item rules shared with the server: the equipment slots an item fits (its EquipPosition column
/// is a bit mask of EquipPostion slots), the bag's first grids and row size, and the general type
/// of each item type.
/// </summary>
public static class item_define
{
    public const uint InitPackageNum = 20;
    public const uint OneRowNum = 5;

    public static bool isExistEquipPos(byte pos, uint equipPosition)
    {
        return pos < 32 && 0 != (equipPosition & (1u << pos));
    }

    public static bool can_equip(uint equipPosition, ushort cell)
    {
        return cell < 32 && isExistEquipPos((byte)cell, equipPosition);
    }

    /// <summary>
    /// The first slot the item fits.
    /// </summary>
    public static ushort getEquipRealPositionEx(uint equipPosition)
    {
        for (byte i = 0; i < (byte)EquipPostion.EquipPostion_Max; ++i)
        {
            if (isExistEquipPos(i, equipPosition))
            {
                return i;
            }
        }
        return 0;
    }

    public static ItemGeneralType getGeneralType(ItemSubType type)
    {
        if (type < ItemSubType.ItemSubType_Clothes)
        {
            return ItemGeneralType.ItemGeneType_Weapon;
        }
        if (type < ItemSubType.ItemSubType_PlayerUseCommItem)
        {
            return ItemGeneralType.ItemGeneType_Equip;
        }
        if (type < ItemSubType.ItemSubType_DragonSoulPiece)
        {
            return ItemGeneralType.ItemGeneType_Consumable;
        }
        return ItemGeneralType.ItemGeneType_UnConsumable;
    }
}
