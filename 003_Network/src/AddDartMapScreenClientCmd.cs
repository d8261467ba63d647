/*
 * Fills data with one MapDart read from the message by Message.ReadClass.
 */
using Network;

public class AddDartMapScreenClientCmd
{
    public MapDart data = new MapDart();

    public void ReadFromMessage(Message msg)
    {
        msg.ReadClass(data);
    }
}
