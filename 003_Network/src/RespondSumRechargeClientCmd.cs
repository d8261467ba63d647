using Network;

/// <summary>
/// The recharge total (rmb) and, per reward tier from 1 on, whether it has been claimed.
/// </summary>
public class RespondSumRechargeClientCmd
{
    public uint rmb;
    public uint num;
    [VaryArrayLength("num")]
    public uint[] data;
}
