/// <summary>
/// Puts the main player on a map at a position.
/// </summary>
public struct AddMapMapScreenClientCmd
{
    public uint scene_id;
    public Coordinate3D pos;
}
