/// <summary>
/// The 32-bit value of one item attribute in the serialised item.
/// </summary>
public class ItemAttValueNode
{
    public uint node32;
}
