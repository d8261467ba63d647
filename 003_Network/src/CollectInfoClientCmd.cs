/// <summary>
/// Holds a 16-bit count and an array of unsigned values.
/// </summary>
public class CollectInfoClientCmd
{
	public ushort num;

	public uint[] data;

    public void ReadFromMessage(Network.Message msg)
    {
    }
}
