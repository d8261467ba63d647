/// <summary>
/// Holds subtitle head layout positions and load type for an id.
/// </summary>
public class SubtitleHeadConfig
{
    public string Id = "";
    public int ToPosition;
    public int LoadType;
    public int ToRightPosition;
}
