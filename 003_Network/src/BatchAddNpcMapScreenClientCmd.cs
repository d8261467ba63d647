/*
 * Reads and writes a list of MapNpc entries as a ushort count followed by each entry, which
 * serializes itself.
 */
using System.Collections.Generic;
using Network;

/// <summary>
/// A count, then each entry.
/// </summary>
public class BatchAddNpcMapScreenClientCmd
{
    public List<MapNpc> Data = new List<MapNpc>();

    public void ReadFromMessage(Message msg)
    {
        ushort num = msg.Reader.ReadUInt16();
        for (int i = 0; i < num; ++i)
        {
            MapNpc e = new MapNpc();
            e.ReadFromMessage(msg);
            Data.Add(e);
        }
    }

    public void WriteToMessage(Message msg)
    {
        // The count goes first as a ushort, the same width ReadFromMessage reads back.
        msg.Writer.Write((ushort)Data.Count);
        foreach (MapNpc e in Data)
            e.WriteToMessage(msg);
    }
}
