/// <summary>
/// The npc table's bosstype: a static boss is not refreshed by the scene.
/// </summary>
public enum NpcBossType
{
    NpcBossType_Static = 1,
}
