/*
 * Holds attribute counts and a character array for an attribute message.
 */
using Network;

public class AttributeClientCmd
{
	private ushort attr_num;

	private ushort num;

	private char[] data;

    public void ReadFromMessage(Message msg)
    {
    }
}
