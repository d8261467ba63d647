/*
 * Holds one star-stone purchase option and turns its packed strings into award items and a daily
 * star count on each read. Nothing is cached, so each property read parses its string again.
 */
using System.Collections.Generic;

public class BuyStarStone
{
    public uint Id;
    public string Name = "";
    public string Desc = "";
    public ushort Type;
    public uint Price;
    public uint FirstStarNum;
    public string DailyStone = "";
    public uint ExtendNum;
    public string DoubleItem = "";
    public byte ShowIcon;
    public byte Mluti;
    public int LenovoWaresId;

    public List<AwardItem> ActivityItems
    {
        get
        {
            List<AwardItem> activityItems = new List<AwardItem>();
            // Empty segments are dropped, so a trailing ';' or an empty DoubleItem adds no item.
            string[] itemStr = DoubleItem.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in itemStr)
            {
                uint[] itemId = CoreStringTools.StringToUInts(s, '=');
                // Only entries giving exactly two numbers count: "5=2" becomes item 5 with count
                // 2, while a three-number entry is skipped.
                if (2 == itemId.Length)
                {
                    AwardItem item = new AwardItem();
                    item.item_id = itemId[0];
                    item.item_num = itemId[1];
                    activityItems.Add(item);
                }
            }
            return activityItems;
        }
    }

    public uint DailyStarNum
    {
        get
        {
            // The first number of DailyStone is ignored; the second is the daily count, and 0 is
            // returned if there are fewer than two.
            uint[] dStone = CoreStringTools.StringToUInts(DailyStone, '=');
            if (dStone.Length >= 2)
            {
                return dStone[1];
            }
            return 0;
        }
    }

}
