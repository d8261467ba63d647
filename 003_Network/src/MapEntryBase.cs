/// <summary>
/// Id and position of a map entity; MapNpc and MapPlayer begin with it.
/// </summary>
public struct MapEntryBase
{
    public uint id;
    public Coordinate3D pos;
}
