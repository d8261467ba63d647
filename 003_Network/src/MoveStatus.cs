/// <summary>
/// Move-flag bit of an entity tossed into the air (see MoveFlag).
/// </summary>
public enum MoveStatus : uint
{
    MOVE_STATUS_TOSS = 0x40000,
}
