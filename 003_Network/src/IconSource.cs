/// <summary>
/// An icon is identified by the pair Imageset and Image.
/// </summary>
public class IconSource
{
    //图标集列表
    public uint id;
    public string name = "";               //名称
    public string Imageset = "";         //图标集

    public string Image = "";   //图标名称
}
