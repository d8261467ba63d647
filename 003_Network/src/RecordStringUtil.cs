/*
 * Parses "number#text|number#text" strings into float and string pairs. Entries are split on '|'
 * and then on '#'. Only entries with exactly two non-empty parts are kept, and an unparseable
 * number becomes 0. For example, "2#a|x#b|c" gives (2, "a") and (0, "b").
 */
using System;
using System.Collections.Generic;


public static class RecordStringUtil
{
    public static List<std_pair<float, string>> Parse_Float_String_List(string str)
    {
        List<std_pair<float, string>> _list = new List<std_pair<float, string>>();

        string[] itemSplit = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        char[] sep = new char[] { '#' };
        foreach (string item in itemSplit)
        {
            string[] _array = item.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            if (2 == _array.Length && !string.IsNullOrEmpty(_array[1]))
            {
                float _num = 0;
                float.TryParse(_array[0], out _num);
                _list.Add( new std_pair<float, string>(_num, _array[1]) );
            }
        }

        return _list;
    }

}
