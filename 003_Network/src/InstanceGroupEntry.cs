using System;
using System.Collections.Generic;

/// <summary>
/// 副本组 InstanceGroupEntry.csv, keyed by GroupID. IncludeIds and BoxIds are '|'-separated ids;
/// HideBoss is "prerequisite=boss|..." (the hidden boss instance opens once its prerequisite has a
/// score).
/// </summary>
public class InstanceGroupEntry
{
    public ushort GroupID;
    public string GroupName = "";
    public uint Minlev;
    public string IncludeIds = "";
    public string BoxIds = "";
    public string HideBoss = "";

    public List<ushort> IncludeIdList
    {
        get { return new List<ushort>(Array.ConvertAll(CoreStringTools.StringToUInts(IncludeIds, '|'), id => (ushort)id)); }
    }

    public List<uint> BoxIdList
    {
        get { return new List<uint>(CoreStringTools.StringToUInts(BoxIds, '|')); }
    }

    public List<KeyValuePair<ushort, ushort>> HideBossOpenCondition
    {
        get
        {
            List<KeyValuePair<ushort, ushort>> list = new List<KeyValuePair<ushort, ushort>>();
            foreach (string s in HideBoss.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                uint[] pair = CoreStringTools.StringToUInts(s, '=');
                if (pair.Length >= 2)
                {
                    list.Add(new KeyValuePair<ushort, ushort>((ushort)pair[0], (ushort)pair[1]));
                }
            }
            return list;
        }
    }
}
