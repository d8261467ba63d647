/// <summary>
/// Bits of an entity's "MoveFlag" property (a uint). The bits of MovementState, PostRunState,
/// EMOVE_STATUS, MovementFlagHotKey, MapPlayerMoveFlag and MoveStatus share that word, so each
/// enum takes its own bits: 0x1-0x4 MovementState, 0x8-0x100 PostRunState, 0x200 path following
/// (MF_MovePath, EntityTransComponent), 0x400 EMOVE_STATUS, 0x800 MovementFlagHotKey, 0x1000-0x2000
/// MapPlayerMoveFlag, 0x4000 and 0x80000 here, 0x10000 shaking, 0x20000 beat back, 0x40000 MoveStatus,
/// 0x100000-0x200000 CtrlType, 0x400000 a keyboard (direct) move.
/// </summary>
public enum MoveFlag : uint
{
    MF_MovePath = 0x200,
    MF_EntryVanish = 0x4000,
    MF_BeatBack = 0x20000,
    MF_Cross = 0x80000,
    MF_Keyboard = 0x400000,
}
