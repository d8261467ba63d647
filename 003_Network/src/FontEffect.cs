/// <summary>
/// Holds one font effect record: colour strings for font, effect, top and bottom, a front string, a
/// ushort size, and byte settings.
/// </summary>
public class FontEffect
{
    public ushort Id;
    public string FontColor = "";
    public string EffectColor = "";
    public string TopColor = "";
    public string BottomColor = "";
    public string FrontString = "";
    public ushort FontSize;
    public byte FontStyle;
    public byte Effect;
    public byte EffectX;
    public byte EffectY;
    public byte Spancing;
    public byte Gradient;
}
