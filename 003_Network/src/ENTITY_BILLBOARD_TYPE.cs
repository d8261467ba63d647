/// <summary>
/// Kinds of head billboard an npc has (NpcProperty.HasNamePanel); none hides it.
/// </summary>
public static class ENTITY_BILLBOARD_TYPE
{
    public const int BLB_NPC_NONE = 0;
}
