/// <summary>
/// Holds one GM command button: visibility, client-only flag, texts.
/// </summary>
public class GMCommand
{
    public ushort id;
    public byte Visible;
    public byte OnlyClient;
    public string ButtonText = "";
    public string GmText = "";
    public string Describe = "";
}
