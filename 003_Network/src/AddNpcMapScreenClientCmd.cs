/*
 * Fills data by letting the MapNpc read its own fields from the message.
 */
using Network;

public class AddNpcMapScreenClientCmd
{
    public MapNpc data = new MapNpc();

    public void ReadFromMessage(Message msg)
    {
        data.ReadFromMessage(msg);
    }
}
