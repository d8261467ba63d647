/*
 * Holds one dragon fragment shop entry; CostItem turns the "id=count" Cost string into an award
 * item on each read, or null when it has fewer than two numbers.
 */
using System;

public class DragonFragmentShop
{
    public UInt32 Id;
    public string Cost = "";
    public UInt32 ItemId;
    public UInt32 ItemNum;
    public AwardItem CostItem
    {
        get
        {
            AwardItem item = null;
            UInt32[] values = CoreStringTools.StringToUInts(Cost, '=');
            if (values.Length >= 2)
            {
                item = new AwardItem();
                item.item_id = values[0];
                item.item_num = values[1];
            }
            return item;
        }
    }
}
