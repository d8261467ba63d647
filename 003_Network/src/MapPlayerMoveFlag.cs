/// <summary>
/// Move-flag bits of a map player's speed moves (see MoveFlag).
/// </summary>
public enum MapPlayerMoveFlag : uint
{
    MapPlayerMoveFlag_SpeedMove = 0x1000,
    MapPlayerMoveFlag_HighSpeedRun = 0x2000,
}
