/// <summary>
/// Holds one font effect row: colour, sprite, prefix, size and atlas name.
/// </summary>
public class NewFontEffect
{
    public ushort Id;
    public string FontColor = "";
    public string FrontSpr = "";
    public string Prefix = "";
    public uint FontSize;
    public string AtlasName = "";
}
