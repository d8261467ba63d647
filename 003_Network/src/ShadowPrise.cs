/*
 * Holds one reward row for a level range, and turns its AwardItem text into a list of item id and
 * count pairs the first time Awards is read, then caches that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShadowPrise
{
    public uint Id;
    public uint MinLevel;
    public uint MaxLevel;
    public string AwardItem = "";
    private List<AwardItem> _Awards = new List<AwardItem>();
    public List<AwardItem> Awards
    {
        get
        {
            // An empty list means the text has not been parsed yet, so text with no valid entries
            // is parsed again on every read.
            if (_Awards.Count == 0)
            {
                string[] arrStr = AwardItem.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0, icnt = arrStr.Length; i < icnt; ++i)
                {
                    uint[] award = CoreStringTools.StringToUInts(arrStr[i], '=');
                    // Pieces that give fewer than two numbers are skipped; otherwise the first
                    // number is the item id and the second is the count.
                    if (award.Length >= 2)
                    {
                        AwardItem info = new AwardItem();
                        info.item_id = award[0];
                        info.item_num = award[1];

                        _Awards.Add(info);
                    }
                }
            }

            return _Awards;
        }
    }
}
