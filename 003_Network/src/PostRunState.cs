/// <summary>
/// Kind of a synced move (NpcMoveSyncMsg.type and the move-flag word, see MoveFlag).
/// </summary>
public enum PostRunState : uint
{
    Stop_R = 0x8,
    Sync_Trans = 0x20,
    Sync_Beat_Back = 0x40,
    Sync_Snape_Back = 0x80,
    Sync_Rush = 0x100,
}
