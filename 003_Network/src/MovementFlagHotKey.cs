/// <summary>
/// Move-flag bit of an AI walk (walk instead of run; see MoveFlag).
/// </summary>
public enum MovementFlagHotKey : uint
{
    HMF_AI_WALK = 0x800,
}
