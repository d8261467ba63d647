/// <summary>
/// Holds one activeness entry: id, note, value, level limit, increments and limit.
/// </summary>
public class Activeness
{
    public ushort id;
    public string note = "";
    public uint value;
    public uint LevelLimit;
    public ushort AddActivenessValue;
    public ushort limit;
    public string Skip = "";

}
