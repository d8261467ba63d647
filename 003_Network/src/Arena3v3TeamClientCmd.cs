using Network;

/// <summary>
/// The 3v3 team, always three slots; slot 0 is the leader and an empty slot has an empty name.
/// </summary>
public class Arena3v3TeamClientCmd
{
    public Arena3v3PlayerInfo[] info = new Arena3v3PlayerInfo[3];

    public void ReadMessage(Message msg)
    {
        for (int i = 0; i < info.Length; ++i)
        {
            info[i] = new Arena3v3PlayerInfo();
            msg.ReadClass(info[i]);
        }
    }
}
