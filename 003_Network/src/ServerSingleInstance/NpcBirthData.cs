/*
 * Named dictionary and list types for npc spawn data keyed by integer ids, plus helpers that sort
 * a list of NpcDef by areaid or groupid; List.Sort is unstable, so entries with equal keys may
 * change order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ServerSingleInstance
{
    public class NpcBirthNumber : Dictionary<int, int>
    {

    }

    public class NpcNumberInArea : Dictionary<int, NpcBirthNumber>
    {

    }

    public class NpcBirthDataList : List<NpcDef>
    {
        public void SortByAreaId()
        {
            this.Sort(delegate(NpcDef npc1, NpcDef npc2)
            {
                return npc1.areaid.CompareTo(npc2.areaid);
            });
        }

        public void SortByGroupId()
        {
            this.Sort(delegate(NpcDef npc1, NpcDef npc2)
            {
                return npc1.groupid.CompareTo(npc2.groupid);
            });
        }
    }

    public class NpcGroupBirthData : Dictionary<int, NpcBirthDataList>
    {
    }

    public class NpcBirthInArea : Dictionary<int, NpcBirthDataList>
    {
    }
}
