/// <summary>
/// Gender codes with DC_UNKNOWN at 0, so a default value reads as unknown.
/// </summary>
public enum DCGender
{
    DC_UNKNOWN = 0,
    DC_MALE = 1,
    DC_FEMALE = 2,
}
