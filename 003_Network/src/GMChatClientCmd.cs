/// <summary>
/// A GM command: its name and its parameters, each a zero-padded UTF-8 field.
/// </summary>
public class GMChatClientCmd
{
    public class CmdData
    {
        public byte[] command = new byte[type_define.MAX_NAMESIZE];
        public byte[] data = new byte[type_define.MAX_PATH];
    }

    public CmdData cmd_data = new CmdData();
}
