/// <summary>
/// The character the server has deleted, answering DeleteSelectClientCmd.
/// </summary>
public struct ReturnDeleteSelectClientCmd
{
    public uint charid;
}
