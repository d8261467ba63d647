/// <summary>
/// Carries a single field, charid, the id of the character concerned.
/// </summary>
public struct DeleteSelectClientCmd
{
    public uint charid;
}
