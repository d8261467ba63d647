/// <summary>
/// Looks a player up by id, or by name when pid is 0.
/// </summary>
public class QueryPlayerClientCmd
{
    public uint pid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
}
