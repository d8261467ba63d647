/// <summary>
/// Holds one well draw option: items, money type and amount, count, and free-use limits.
/// </summary>
public class Well
{
    public uint ID;
    public string Items = "";
    public byte MoneyType;
    public uint MoneyNum;
    public ushort num;
    public ushort FreeInterval;
    public ushort FreeDailyLimit;
}
