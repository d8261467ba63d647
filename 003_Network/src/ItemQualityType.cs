/// <summary>
/// Item quality grades, the Quality column of the item table: D white, C green, B blue, A purple,
/// S orange.
/// </summary>
public enum ItemQualityType
{
    ItemQualityType_D = 1,
    ItemQualityType_C = 2,
    ItemQualityType_B = 3,
    ItemQualityType_A = 4,
    ItemQualityType_S = 5,
}
