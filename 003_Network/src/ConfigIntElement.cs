/*
 * Turns a delimited string into a list of records that each hold up to five ints. Parse splits the
 * string on split1 and converts each piece with CoreStringTools.StringToInts using split2. Each
 * array then goes through the constructor into SetValue, which fills param1 to param5 in order.
 */
using System;
using System.Collections.Generic;

// Int 列表
public class ConfigIntElement
{
    public int param1;
    public int param2;
    public int param3;
    public int param4;
    public int param5;

    /// <summary>
    /// Zeroes all five fields first, so a short or null array leaves the rest at 0, and values past
    /// the fifth are dropped. For example, {7, 8} gives 7, 8, 0, 0, 0.
    /// </summary>
    public void SetValue(int[] vals)
    {
        param1 = param2 = param3 = param4 = param5 = 0;

        if (vals == null || vals.Length <= 0)
        {
            return;
        }

        if (vals.Length > 0)
        {
            param1 = vals[0];
        }
        if (vals.Length > 1)
        {
            param2 = vals[1];
        }
        if (vals.Length > 2)
        {
            param3 = vals[2];
        }
        if (vals.Length > 3)
        {
            param4 = vals[3];
        }
        if (vals.Length > 4)
        {
            param5 = vals[4];
        }
    }

    public ConfigIntElement(int[] vals)
    {
        SetValue(vals);
    }

    public static List<ConfigIntElement> Parse(string str, char split1, char split2)
    {
        List<ConfigIntElement> _list = new List<ConfigIntElement>();

        // Empty pieces are dropped. With split1 ';' and split2 ',', the string "1,2;;3" yields two
        // elements, not three.
        string[] itemSplit = str.Split(new char[]{split1}, StringSplitOptions.RemoveEmptyEntries);

        foreach (string item in itemSplit)
        {
            int[] vals = CoreStringTools.StringToInts(item, split2);
            _list.Add(new ConfigIntElement(vals));
        }

        return _list;
    }
}
