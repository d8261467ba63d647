/// <summary>
/// Values of the npc table's Type column (NpcProperty.Type), the same numbers as NpcType.
/// </summary>
public static class NPC_TYPE
{
    public const int NpcMonster = (int)NpcType.NpcType_Monster;
    public const int ATTACK_NPC = (int)NpcType.NpcType_Monster;
    public const int TYPE_STORY_NPC = (int)NpcType.NpcType_Plot;
}
