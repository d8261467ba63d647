/*
 * Reads and writes a character list as a ushort count followed by each SelectPlayerData entry, so
 * the two methods share one layout.
 */
using Network;

/// <summary>
/// The character list: a count, then each character.
/// </summary>
public class PlayerListSelectClientCmd
{
    public SelectPlayerData[] Data;

    public void ReadFromMessage(Message msg)
    {
        ushort num = msg.Reader.ReadUInt16();
        Data = new SelectPlayerData[num];
        for (int i = 0; i < num; ++i)
        {
            Data[i] = new SelectPlayerData();
            msg.ReadClass(Data[i]);
        }
    }

    public void WriteToMessage(Message msg)
    {
        // A null Data is sent as an empty list with count 0.
        ushort num = (ushort)(Data == null ? 0 : Data.Length);
        msg.Writer.Write(num);
        for (int i = 0; i < num; ++i)
            msg.WriteClass(Data[i]);
    }
}
