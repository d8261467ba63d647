/// <summary>
/// The server's random name for the create screen, answering RequestRandomNameClientCmd.
/// </summary>
public class RepondRandomNameClientCmd
{
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
}
