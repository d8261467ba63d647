/// <summary>
/// Moves an item to another place.
/// </summary>
public struct MoveItemClientCmd
{
    public uint thisid;
    public ItemLocation dst;
}
