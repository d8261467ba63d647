/// <summary>
/// Payload pairing a ushort base_id with a uint material_this_id, read as written.
/// </summary>
public struct ActiveDragonSoulClientCmd
{
    public ushort base_id;
    public uint material_this_id;
}
