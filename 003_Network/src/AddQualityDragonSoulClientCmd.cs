/// <summary>
/// Payload pairing a ushort this_id with a uint num, read as written.
/// </summary>
public struct AddQualityDragonSoulClientCmd
{
    public ushort this_id;
    public uint num;
}
