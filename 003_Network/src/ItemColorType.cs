/// <summary>
/// Item quality as its colour: 1 white up to 7 gold (the Quality column of the item table).
/// </summary>
public enum ItemColorType
{
    ItemColorType_White = 1,
    ItemColorType_JinSe = 7,
}
