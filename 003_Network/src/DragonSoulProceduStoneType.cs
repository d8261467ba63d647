/// <summary>
/// Every value except None is a distinct power of two, so several can be OR-ed together; for
/// example, White|Blue gives 5.
/// </summary>
public enum DragonSoulProceduStoneType
{
    DragonSoulProceduStoneType_None = 0,
    DragonSoulProceduStoneType_White = 1,
    DragonSoulProceduStoneType_Green = 2,
    DragonSoulProceduStoneType_Blue = 4,
    DragonSoulProceduStoneType_Purple = 8,
    DragonSoulProceduStoneType_Orange = 16,
    DragonSoulProceduStoneType_Stone = 32,
}
