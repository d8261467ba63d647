using System.Collections.Generic;

/// <summary>
/// The main player's score of every instance of the instance table (filled from RCD on first use,
/// unscored), the stars of the world map groups, and where the player has got to: the first
/// instance, in group order, that is unscored while its previous instance is scored.
/// </summary>
public class InstanceAreaInfo
{
    private Dictionary<ushort, InstanceInfo> m_Items = new Dictionary<ushort, InstanceInfo>();

    public Dictionary<ushort, InstanceInfo> InstanceAreaItem
    {
        get
        {
            if (0 == m_Items.Count)
            {
                foreach (InstanceEntry entry in RCD.AllInstanceEntry())
                {
                    InstanceInfo info = new InstanceInfo();
                    info.id = entry.Id;
                    m_Items[entry.Id] = info;
                }
            }
            return m_Items;
        }
    }

    public InstanceInfo GetInstanceInfo(ushort id)
    {
        InstanceInfo info = null;
        InstanceAreaItem.TryGetValue(id, out info);
        return info;
    }

    public void ClearAllScroe()
    {
        foreach (InstanceInfo info in InstanceAreaItem.Values)
            info.score = Score.InstanceScore_None;
    }

    /// <summary>
    /// SSS gives 3 stars, SS 2, any other score 1.
    /// </summary>
    static int Stars(Score score)
    {
        if (Score.InstanceScore_None == score)
            return 0;
        if (Score.InstanceScore_SSS == score)
            return 3;
        return Score.InstanceScore_SS == score ? 2 : 1;
    }

    Score ScoreOf(ushort id)
    {
        InstanceInfo info = GetInstanceInfo(id);
        return null == info ? Score.InstanceScore_None : info.score;
    }

    public int GetCurrentGroupStarCount(uint groupId)
    {
        InstanceGroupEntry group = RCD.InstanceGroup((ushort)groupId);
        int count = 0;
        if (null != group)
        {
            foreach (ushort id in group.IncludeIdList)
                count += Stars(ScoreOf(id));
        }
        return count;
    }

    public int GetcurrentGroupStarMax(uint groupId)
    {
        InstanceGroupEntry group = RCD.InstanceGroup((ushort)groupId);
        return null == group ? 0 : 3 * group.IncludeIdList.Count;
    }

    /// <summary>
    /// The group of the player's current instance (0 when none), the instance in instanceId.
    /// </summary>
    public int GetCurrentInstanceAndGroup(out ushort instanceId)
    {
        instanceId = 0;
        int lastGroup = 0;
        List<ushort> groups = RCD.GetAllInstanceGroupId();
        groups.Sort();
        foreach (ushort groupId in groups)
        {
            foreach (ushort id in RCD.InstanceGroup(groupId).IncludeIdList)
            {
                InstanceEntry entry = RCD.InstanceEntry(id);
                if (null == entry)
                    continue;
                lastGroup = groupId;
                instanceId = id;
                if (Score.InstanceScore_None == ScoreOf(id) && (0 == entry.Previous || Score.InstanceScore_None != ScoreOf(entry.Previous)))
                    return groupId;
            }
        }
        return lastGroup;
    }

    /// <summary>
    /// The last instance, in group order, with three stars (0 when none).
    /// </summary>
    public int GetLastThreeStarsInstance()
    {
        int group;
        return LastThreeStars(out group);
    }

    public int GetLastThreeStarsInstanceGroup()
    {
        int group;
        LastThreeStars(out group);
        return group;
    }

    int LastThreeStars(out int groupOfIt)
    {
        int last = 0;
        groupOfIt = 0;
        List<ushort> groups = RCD.GetAllInstanceGroupId();
        groups.Sort();
        foreach (ushort groupId in groups)
        {
            foreach (ushort id in RCD.InstanceGroup(groupId).IncludeIdList)
            {
                if (Score.InstanceScore_SSS == ScoreOf(id))
                {
                    last = id;
                    groupOfIt = groupId;
                }
            }
        }
        return last;
    }
}
