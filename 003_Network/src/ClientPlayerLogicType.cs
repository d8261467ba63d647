/// <summary>
/// Marks a client player as Normal (0) or Robot (1).
/// </summary>
public enum ClientPlayerLogicType
{
    ClientPlayerLogicType_Normal = 0,
    ClientPlayerLogicType_Robot = 1,
}
