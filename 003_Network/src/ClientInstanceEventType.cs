/// <summary>
/// Event kinds for a client-side instance, numbered 0 to 14 with None at 0, covering entering, NPC
/// creation and death, skill use by player or NPC, buff gain and loss, DragonSoulTrans start and
/// end, instance end, legend quest stars and map entry or exit.
/// </summary>
public enum ClientInstanceEventType
{
    ClientInstanceEventType_None = 0,
    ClientInstanceEventType_Enter = 1,
    ClientInstanceEventType_CreateNpc = 2,
    ClientInstanceEventType_PlayerUseSkill = 3,
    ClientInstanceEventType_NpcDie = 4,
    ClientInstanceEventType_NpcUseSkill = 5,
    ClientInstanceEventType_GetBuff = 6,
    ClientInstanceEventType_LostBuff = 7,
    ClientInstanceEventType_DragonSoulTrans = 8,
    ClientInstanceEventType_EndDragonSoulTrans = 9,
    ClientInstanceEventType_EndInstance = 10,
    ClientInstanceEventType_GotLegendQuestStar = 11,
    ClientInstanceEventType_LoseLegendQuestStar = 12,
    ClientInstanceEventType_EnterMap = 13,
    ClientInstanceEventType_LeaveMap = 14,
}
