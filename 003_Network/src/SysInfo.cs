/// <summary>
/// Holds one system message template with receive type and parameter info.
/// </summary>
public class SysInfo
{
    public uint id;
    public string MsgData = "";
    public uint RecvType;
    public string ParamColor = "";
    public uint ParamNum;
}
