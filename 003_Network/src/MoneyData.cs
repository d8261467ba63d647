/// <summary>
/// One kind of money the player holds, as the money refresh command brings it.
/// </summary>
public struct MoneyData
{
    public MoneyKind Kind;
    public ulong totalMoney;
    public ushort weekMoney;
    public PackageSubType packType;
}
