using Network;

/// <summary>
/// The friend list: a count, then each friend.
/// </summary>
public class ResFriendListClientCmd
{
    public uint num;
    public FriendInfo[] data;

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new FriendInfo[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new FriendInfo();
            msg.ReadClass(data[i]);
        }
    }
}
