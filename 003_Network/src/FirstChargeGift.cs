using System.Collections.Generic;

/// <summary>
/// Builds the rewards for one first-charge gift on each read. CanGetItem joins the fixed stone and
/// money grants with one item from Items, and AwardSoul lists the candidate ids from RandomItems.
/// </summary>
public class FirstChargeGift
{
    public ushort id;
    public string RandomItems = "";
    public string Items = "";
    public uint stone;
    public uint money;


    /// <summary>
    /// 获取领取的奖励通用道具
    /// </summary>
    public List<AwardItem> CanGetItem
    {
        get
        {
            // Order is fixed: a stone entry (item 1004) if stone is nonzero, then a money entry
            // (item 1005) if money is nonzero, then the Items entry.
            List<AwardItem> itemCollect = new List<AwardItem>();
            if (stone != 0)
            {
                AwardItem item = new AwardItem();
                item.item_id = 1004;
                item.item_num = stone;
                itemCollect.Add(item);
            }
            if (money != 0)
            {
                AwardItem item = new AwardItem();
                item.item_id = 1005;
                item.item_num = money;
                itemCollect.Add(item);
            }
            // Items holds only one "id=count" pair, and it is added only when it yields at least
            // two numbers.
            uint[] tempCricle = CoreStringTools.StringToUInts(Items, '=');
            if (tempCricle.Length >= 2)
            {
                AwardItem item = new AwardItem();
                item.item_id = tempCricle[0];
                item.item_num = tempCricle[1];
                itemCollect.Add(item);
            }
            return itemCollect;
        }
    }

    /// <summary>
    /// 获取领取的用于随机的普通物品
    /// </summary>
    public List<uint> AwardSoul
    {
        get
        {
            List<uint> list = new List<uint>();
            // Split keeps empty segments, and each one passes through StringToUInts before its
            // length check.
            string[] tempR = RandomItems.Split(';');
            for (int i = 0, max = tempR.Length; i < max; i++)
            {
                uint[] tempCricle = CoreStringTools.StringToUInts(tempR[i], '=');
                if (tempCricle.Length >= 1)
                {
                    // Only the first number of each entry is kept, so "301=2;302=1" yields 301 and
                    // 302.
                    list.Add(tempCricle[0]);
                }
            }

            return list;
        }
    }
}
