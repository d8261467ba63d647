/// <summary>
/// Steps of a server-run NPC's death, in the order they run.
/// </summary>
public enum NpcDieStep
{
    NpcDieStep_None,
    NpcDieStep_Die,
    NpcDieStep_LostItem,
    NpcDieStep_WaitRelive,
    NpcDieStep_CheckRecycle,
    NpcDieStep_Recycle,
}
