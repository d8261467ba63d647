using Network;

/// <summary>
/// The star stones spent so far and, per reward tier from 1 on, whether it has been claimed.
/// </summary>
public class RespondSumConsumeClientCmd
{
    public uint starnum;
    public uint num;
    [VaryArrayLength("num")]
    public uint[] data;
}
