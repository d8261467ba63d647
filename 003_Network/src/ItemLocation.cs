/// <summary>
/// Where an item sits: x is the slot, y unused by the client, z the package.
/// </summary>
public struct ItemLocation
{
    public ushort x;
    public ushort y;
    public byte z;
}
