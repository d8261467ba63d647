/*
 * Reads a ushort count, then that many MapPlayer entries, each parsing itself, and adds them to
 * Data.
 */
using System.Collections.Generic;
using Network;

/// <summary>
/// A count, then each entry.
/// </summary>
public class BatchAddPlayerMapScreenClientCmd
{
    public List<MapPlayer> Data = new List<MapPlayer>();

    public void ReadFromMessage(Message msg)
    {
        // With a count of 0, no entries are read and Data keeps what it held.
        ushort num = msg.Reader.ReadUInt16();
        for (int i = 0; i < num; ++i)
        {
            MapPlayer e = new MapPlayer();
            e.ReadFromMessage(msg);
            Data.Add(e);
        }
    }
}
