/// <summary>
/// Kinds of money, as money_kind of the money refresh command.
/// </summary>
public enum MoneyKind
{
    MoneyKind_None = 0,
    MoneyKind_Normal = 1,
    MoneyKind_Real = 2,
    MoneyKind_Honor = 3,
    MoneyKind_Guild = 4,
    MoneyKind_1v1 = 5,
    MoneyKind_3v3 = 6,
    MoneyKind_Shadow = 7,
    MoneyKind_DragonTower = 8,
}
