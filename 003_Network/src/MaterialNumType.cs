/// <summary>
/// How many materials the material picker takes at most.
/// </summary>
public enum MaterialNumType
{
    MaterialNumType_Max = 5,
}
