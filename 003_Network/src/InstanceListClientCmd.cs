using Network;

/// <summary>
/// Every instance the player has opened, with its best score: a count, then each instance.
/// </summary>
public class InstanceListClientCmd
{
    public uint num;
    public InstanceInfo[] data;

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new InstanceInfo[num];
        for (int i = 0; i < num; ++i)
        {
            // Each instance as InstanceOpenNewClientCmd carries it: the id, then the score.
            data[i] = new InstanceInfo();
            data[i].id = msg.Reader.ReadUInt16();
            data[i].score = (Score)msg.Reader.ReadByte();
        }
    }
}
