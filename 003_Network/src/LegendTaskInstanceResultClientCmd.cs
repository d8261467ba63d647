/// <summary>
/// Legend task instance outcome: a result code, then a success value.
/// </summary>
public struct LegendTaskInstanceResultClientCmd
{
    public uint result;
    public uint success;
}
