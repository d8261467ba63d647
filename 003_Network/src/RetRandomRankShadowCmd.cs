using Network;

/// <summary>
/// The shadows offered as opponents: a count, then each entry.
/// </summary>
public class RetRandomRankShadowCmd
{
    public uint num;
    public ShadowRankInfo[] shadow;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        shadow = new ShadowRankInfo[num];
        for (int i = 0; i < num; ++i)
        {
            shadow[i] = new ShadowRankInfo();
            msg.ReadClass(shadow[i]);
        }
    }
}
