/// <summary>
/// A notice whose only field is stone_num, a uint count.
/// </summary>
public struct NotifyGetMonthCardStoneClientCmd
{
    public uint stone_num;
}
