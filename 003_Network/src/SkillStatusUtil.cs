/*
 * Reads numeric element values out of skill status table entries, and parses semicolon-separated
 * "a=b" pair strings. Status keys arrive either as HashKey values or as raw uint hashes. Both
 * forms are resolved through the status table by id and level, and the per-status values are
 * summed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//技能和状态相关的辅助算法
public static class SkillStatusUtil 
{
    public static uint GatherElementValueInStatusList(ICollection<HashKey> buff_list,SkillStatusElementEnum elemEnum)
    {
        // Any status with no table entry, or with no element of the requested kind, adds 0 to the
        // total.
        uint val = 0;
        foreach (HashKey it in buff_list)
        {
            val += GetElementValueInStatus(it.id,it.level,elemEnum);
        }
        return val;
    }

    public static uint GatherElementValueInStatusList(ICollection<uint> buff_list,SkillStatusElementEnum elemEnum)
    {
        uint val = 0;
        // A single HashKey is reused for every item: assigning hash_key each time exposes the id
        // and level packed into that raw value.
        HashKey hashkey = new HashKey();

        foreach (uint it in buff_list)
        {
            hashkey.hash_key = it;
            val += GetElementValueInStatus(hashkey.id,hashkey.level,elemEnum);
        }
        return val;
        
    }

    public static uint GetElementValueInStatus(ushort buff_id,ushort level,SkillStatusElementEnum elemEnum)
    {
        SkillStatusEntry status = RCD.SkillStatusEntry(buff_id,level);
        if (null == status)
        {
            return 0;
        }
        List<StatusElement> status_list = status.StatusElements;
        foreach (StatusElement elem in status_list)
        {
            // Only the first element whose id matches is returned; later elements with the same id
            // are ignored.
            if ((ushort)elemEnum == elem.id)
            {
                return elem.value;
            }
        }
        return 0;
    }

    public static List<std_pair<int, int>> skillKeyParse(string field)
    {
        List<std_pair<int, int>> ret = new List<std_pair<int, int>>();
        try
        {
            // Example: "3=1;;5=2" yields the pairs (3,1) and (5,2). Empty segments are dropped,
            // and items that do not split into exactly two ints are skipped.
            string[] items = field.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string  item in items)
            {
                int[] kv = CoreStringTools.StringToInts(item, '=');
                if (kv.Length == 2)
                {
                    ret.Add(new std_pair<int, int>(kv[0], kv[1]));
                }
            }
        }
        catch (System.Exception)
        {
        }

        // Any exception, such as a null field, is swallowed, so the caller gets whatever pairs
        // were collected before it was thrown.
        return ret;
    }
}
