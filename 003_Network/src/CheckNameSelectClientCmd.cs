/// <summary>
/// Asks whether a new character name is free; the answer comes back in err_code (0 is free).
/// </summary>
public class CheckNameSelectClientCmd
{
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte err_code;
}
