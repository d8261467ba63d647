/// <summary>
/// Payload pairing a byte type with a uint index, read as written.
/// </summary>
public struct BuyItemByTypeClientCmd
{
    public byte type;
    public uint index;
}
