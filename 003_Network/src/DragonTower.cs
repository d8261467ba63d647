/*
 * Holds one dragon tower floor and turns its two award strings into award item lists on each read.
 * The two strings use different entry shapes: first-clear awards are "id=count", auto-finish
 * awards carry three numbers.
 */
using System;
using System.Collections.Generic;

public class DragonTower
{
    public ushort id;
    public string FirstAwardItem = "";
    public string AutoFinishAwardItem = "";
    public ushort InstanceId;

    public List<AwardItem> FirstItem
    {
        get
        {
            List<AwardItem> firstItem = new List<AwardItem>();

            // Entries are ';'-separated and empty ones are dropped; an entry with fewer than two
            // numbers is skipped.
            string[] s = FirstAwardItem.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in s)
            {
                uint[] uintStr = CoreStringTools.StringToUInts(str, '=');
                if (uintStr.Length >= 2)
                {
                    AwardItem item = new AwardItem();
                    item.item_id = uintStr[0];
                    item.item_num = uintStr[1];
                    firstItem.Add(item);
                }
            }
            return firstItem;
        }
    }

    public List<AwardItem> AutoItem
    {
        get
        {
            List<AwardItem> autoFinishAwardData = new List<AwardItem>();

            string[] s = AutoFinishAwardItem.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in s)
            {
                uint[] uintStr = CoreStringTools.StringToUInts(str, '=');
                // Auto-finish entries need three numbers and the first is ignored: "1=9001=5"
                // gives item 9001 with count 5.
                if (uintStr.Length >= 3)
                {
                    AwardItem item = new AwardItem();
                    item.item_id = uintStr[1];
                    item.item_num = uintStr[2];
                    autoFinishAwardData.Add(item);
                }
            }

            return autoFinishAwardData;
        }
    }
}
