/// <summary>
/// 副本npc数据 InstanceNpcEntry.csv, keyed by id: how many NPCs an instance keeps alive.
/// </summary>
public class InstanceNpcEntry
{
    public int id;
    public int MinNpcNum;
    public int MaxNpcNum;
}
