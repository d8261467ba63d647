/// <summary>
/// Holds a 16-bit count and a signed byte buffer.
/// </summary>
public class MsgBoxClientCmd
{
	public ushort num;

	public sbyte[] data;

    public void ReadFromMessage(Network.Message msg)
    {
    }
}
