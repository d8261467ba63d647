/// <summary>
/// Holds default game settings: quality, music, sound effect, mid-quality count.
/// </summary>
public class GameSet
{
    public byte Id;
    public byte DefaultQuality;
    public byte DefaultBackMusic;
    public byte DefaultSoundEffect;
    public byte MidQualityNum;
}
