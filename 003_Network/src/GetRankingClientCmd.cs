/// <summary>
/// Holds three uint fields: type, plus the min and max bounds.
/// </summary>
public struct GetRankingClientCmd
{
    public uint type;
    public uint min;
    public uint max;
}
