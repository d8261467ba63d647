/// <summary>
/// Payload pairing a ushort this_id with a uint item_id, read as written.
/// </summary>
public struct AddGradeDragonSoulClientCmd
{
    public ushort this_id;
    public uint item_id;
}
