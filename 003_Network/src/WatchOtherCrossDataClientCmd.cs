/// <summary>
/// Holds an id and a 32-byte signed name buffer.
/// </summary>
public class WatchOtherCrossDataClientCmd
{
    public uint id;
    public sbyte[] name = new sbyte[32];
}
