using System;
using System.Collections.Generic;

/// <summary>
/// Holds one shadow achievement rank reward and turns its "id=count;..." prize string into a new
/// award list on each read.
/// </summary>
public class ShadowAchievementPrise
{
    public UInt32 Id;
    public UInt32 rank;
    public String prise = "";
    public String text = "";
    public List<AwardItem> Awards
    {
        get
        {
            List<AwardItem> list = new List<AwardItem>();
            // Empty segments are dropped and entries with fewer than two numbers are skipped;
            // "10=1;11=3" gives two items.
            string[] items = prise.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in items)
            {
                UInt32[] uItems = CoreStringTools.StringToUInts(item, '=');
                if (uItems.Length >= 2)
                {

                    AwardItem aItem = new AwardItem();
                    aItem.item_id = uItems[0];
                    aItem.item_num = uItems[1];
                    list.Add(aItem);
                }

            }

            return list;
        }
    }
}
