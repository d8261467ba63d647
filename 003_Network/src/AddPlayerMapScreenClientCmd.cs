/*
 * Fills data by letting the MapPlayer read its own fields from the message.
 */
using Network;

public class AddPlayerMapScreenClientCmd
{
    public MapPlayer data = new MapPlayer();

    public void ReadFromMessage(Message msg)
    {
        data.ReadFromMessage(msg);
    }
}
