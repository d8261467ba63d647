/// <summary>
/// How a tower instance was settled.
/// </summary>
public enum ESettleType
{
    Finish = 0,
    Exit = 1,
}
