using Network;

/// <summary>
/// A server item on the wire: the base part, then num (attribute id, value) pairs.
/// </summary>
public class ItemSerialize
{
    public ItemBase base_data;
    public ushort num;
    [VaryArrayLength("num")]
    public std_pair<uint, uint>[] data = new std_pair<uint, uint>[0];
}
