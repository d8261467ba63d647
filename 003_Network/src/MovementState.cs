/// <summary>
/// Move-flag bits of the main player's automatic movement (see MoveFlag for the whole word).
/// </summary>
public enum MovementState : uint
{
    MovementState_AutoFollow = 0x1,
    MovementState_AutoWatch = 0x2,
    MovementState_Praticing = 0x4,
}
