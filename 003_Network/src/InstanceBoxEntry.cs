/*
 * Holds one row of the box table and builds AwardItem lists from each role's item text on every
 * read. The text is cut at '|' with empty pieces dropped, and each piece is split at '=' into
 * numbers; a piece giving fewer than two numbers is skipped.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 龙塔宝箱 InstanceBoxEntry.csv, keyed by Id: the stars a box needs and what it gives each role,
/// as "item=num|item=num".
/// </summary>
public class InstanceBoxEntry
{
    public ushort Id;
    public uint NeedStarCount;
    public string WarriorItems = "";
    public string RabbiItems = "";

    public List<AwardItem> IncludeWarriorIdList
    {
        get { return ToAwardItems(WarriorItems); }
    }

    public List<AwardItem> IncludeRabbiIdList
    {
        get { return ToAwardItems(RabbiItems); }
    }

    static List<AwardItem> ToAwardItems(string text)
    {
        List<AwardItem> list = new List<AwardItem>();
        foreach (string s in text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            uint[] pair = CoreStringTools.StringToUInts(s, '=');
            // With pair[0] as the id and pair[1] as the count, "5=2" gives item 5 with count 2,
            // and any third number is ignored.
            if (pair.Length >= 2)
            {
                AwardItem item = new AwardItem();
                item.item_id = pair[0];
                item.item_num = pair[1];
                list.Add(item);
            }
        }
        return list;
    }
}
