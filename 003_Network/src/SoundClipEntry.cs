/// <summary>
/// Maps an integer id to a sound package name.
/// </summary>
public class SoundClipEntry
{
    public int id;                  // key
    public string Name = "";            // 声音包名
}
