/// <summary>
/// Payload carrying two uint values, result and success, in that order.
/// </summary>
public struct AwardTaskInstanceResultClientCmd
{
    public uint result;
    public uint success;
}
