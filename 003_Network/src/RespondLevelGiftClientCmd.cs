using Network;

/// <summary>
/// Which level gifts have been taken, one bit a gift.
/// </summary>
public class RespondLevelGiftClientCmd
{
    public uint flag;

    public void ReadFromMessage(Message msg)
    {
        flag = msg.Reader.ReadUInt32();
    }
}
