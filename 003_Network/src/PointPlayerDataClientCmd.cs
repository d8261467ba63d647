/// <summary>
/// Holds a one-byte count and an array of player point values.
/// </summary>
public class PointPlayerDataClientCmd
{
    public byte num;

    public PlayerPointValue[] ppv;

    public void ReadFromMessage(Network.Message msg)
    {
    }
}
