/// <summary>
/// Holds one system placard: titles, images, content and show-time settings.
/// </summary>
public class SysPlacardCfg
{
    public ushort Id;
    public string ItemName = "";
    public string ItemTitle = "";
    public string ItemBgImgName = "";
    public string ContBgImgName = "";
    public string Conts = "";
    public byte ShowTimeType;
    public string ShowTimeRange = "";
}
