/// <summary>
/// 组队加成 TeamInstance.csv, keyed by id: the instance before it (pre) and its bit in the
/// server's flags of entered and rewarded team instances.
/// </summary>
public class TeamInstance
{
    public int id;
    public int pre;
    public int BitIndex;
}
