/*
 * Holds a recharge reward row with an Rmb amount. It turns its Warrior and Rabbi item strings into
 * AwardItem lists.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class SumRecharge
{
    public ushort id;
    public string desc = "";
    public uint Rmb;

    public string ItemListWarrior = "";
    public string ItemListRabbi = "";

    public List<AwardItem> ItemsWarrior { get { return _ParserItem(ItemListWarrior); } }
    public List<AwardItem> ItemsRabbi { get { return _ParserItem(ItemListRabbi); } }
    /// <summary>
    /// Splits on ';' and drops empty entries, then turns each "id=num" entry into one AwardItem.
    /// For example, "2001=3;2002=1" yields two items. An entry that does not give exactly two
    /// numbers is skipped. Each property read builds a new list.
    /// </summary>
    private List<AwardItem> _ParserItem(string str)
    {
        List<AwardItem> list = new List<AwardItem>();
        foreach (string ss in str.Split(new char[] {';'}, System.StringSplitOptions.RemoveEmptyEntries))
        {
            uint[] uvs = CoreStringTools.StringToUInts(ss, '=');
            if (2 == uvs.Length)
            {
                AwardItem item = new AwardItem();
                item.item_id = uvs[0];
                item.item_num = uvs[1];
                list.Add(item);
            }
        }
        return list;
    }
}
