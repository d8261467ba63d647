/*
 * Holds one gift entry and derives its money amount, item id list and full award list from packed
 * strings on each read. AwardItems resolves each RandNormal id through RCD.GiftItem and then adds
 * stone and money entries. Nothing is cached.
 */
using System;
using System.Collections.Generic;


public class GiftDataEntry
{
    public UInt32 id;
    public string key = "";
    public string money = "";
    public string stone = "";
    public string RandNormal = "";
    public string RandMutex = "";
    public UInt32 NeedGride;

    public UInt32 Money
    {
        get
        {
            // The first number is the amount, returned only when money gives at least two numbers;
            // "500=1" returns 500 and "500" returns 0.
            UInt32[] values = CoreStringTools.StringToUInts(money, '=');
            if (values.Length > 1)
            {
                return values[0];
            }
            return 0;
        }
    }

    public List<UInt32> GiftItems
    {
        get
        {
            // RandNormal is a ';'-separated list of gift item ids, copied in order into a new
            // list.
            UInt32[] values = CoreStringTools.StringToUInts(RandNormal, ';');
            List<UInt32> gifts = new List<UInt32>();
            for (int i = 0, max = values.Length; i < max; ++i)
            {
                gifts.Add(values[i]);
            }
            return gifts;
        }
    }

    /// <summary>
    /// 获取此gift对应的物品奖励信息
    /// </summary>
    public List<AwardItem> AwardItems
    {
        get
        {
            // Order of the result: resolved gift items first, then stone (item 1004), then money
            // (item 1005).
            UInt32[] values = null;
            List<AwardItem> gifts = new List<AwardItem>();
            AwardItem item = null;

            values = CoreStringTools.StringToUInts(RandNormal, ';');
            for (int i = 0, max = values.Length; i < max; ++i)
            {
                GiftItem gi = RCD.GiftItem(values[i]);
                // Ids that RCD.GiftItem does not resolve are skipped without error.
                if (gi == null)
                    continue;

                item = new AwardItem();
                item.item_id = gi.Item;
                item.item_num = gi.Num;
                gifts.Add(item);
            }

            if (!string.IsNullOrEmpty(stone))
            {
                values = CoreStringTools.StringToUInts(stone, '=');
                // Stone and money need exactly two numbers, and the first becomes the count;
                // "20=1" gives 20, while "20" or "20=1=2" adds nothing.
                if (2 == values.Length)
                {
                    item = new AwardItem();
                    item.item_id = 1004;
                    item.item_num = values[0];
                    gifts.Add(item);
                }
            }

            if (!string.IsNullOrEmpty(money))
            {
                values = CoreStringTools.StringToUInts(money, '=');
                if (2 == values.Length)
                {
                    item = new AwardItem();
                    item.item_id = 1005;
                    item.item_num = values[0];
                    gifts.Add(item);
                }
            }


            return gifts;
        }
    }
}
