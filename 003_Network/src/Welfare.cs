using System.Collections.Generic;

/// <summary>
/// Holds one welfare reward row with its conditions and grants; AwardItems builds a new item list
/// from the "id=count;..." Items string on each read.
/// </summary>
public class Welfare
{
    public ushort Id;
    public byte Type;
    public string Items = "";
    public uint activeness;
    public uint LoginDay;
    public uint sign;
    public uint TotalSign;
    public uint RoleLevel;
    public uint LoginTime;
    public uint stone;
    public uint Money;
    public uint Exp;
    public byte GotFlag;
    public List<AwardItem> AwardItems
    {
        get
        {
            List<AwardItem> award = new List<AwardItem>();
            // Split keeps empty segments, and entries with fewer than two numbers, such as a
            // trailing empty one, are skipped.
            string[] itemsAry = Items.Split(';');
            for (int i = 0, max = itemsAry.Length; i < max; i++)
            {
                uint[] itemStr = CoreStringTools.StringToUInts(itemsAry[i], '=');
                if (itemStr.Length >= 2)
                {
                    AwardItem item = new AwardItem();

                    // For "1001=5" this gives item 1001 with count 5; any third number is ignored.
                    item.item_id = itemStr[0];
                    item.item_num = itemStr[1];

                    award.Add(item);
                }

            }

            return award;
        }

    }

}
