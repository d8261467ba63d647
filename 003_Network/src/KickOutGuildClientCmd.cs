/// <summary>
/// Guild kick command that names the member it removes by des_id.
/// </summary>
public struct KickOutGuildClientCmd
{
    public uint des_id;
}
