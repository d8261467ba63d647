using Network;

/// <summary>
/// The titles a player owns and the one in use: the current id, a count, then each title id.
/// </summary>
public class RetAllTitleClientCmd
{
    public uint current_title_id;
    public ushort num;
    [VaryArrayLength("num")]
    public ushort[] titles = new ushort[0];
}
