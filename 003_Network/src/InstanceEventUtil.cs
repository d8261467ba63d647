/*
 * Builds instance events and queues them on ServerSingleInstance.GameInstance through
 * AddInstanceEvent. Every method follows the same path: it creates a fresh ClientInstanceEvent,
 * sets its EventType, and fills caster (and target, for two-party events) from 64-bit entity IDs
 * with FromEntityID. It then puts the event data into the uint slots param_1 to param_3 and queues
 * the event. The methods hold no state, so they can be called in any order. What each slot means
 * depends only on EventType, so whatever reads the queue must decode the params per type as they
 * are set here.
 */
using UnityEngine;

public static class InstanceEventUtil
{
    /// <summary>
    /// Only the caster is set; target and all three params keep the new event's defaults.
    /// </summary>
    public static void Event_EnterInstance(ulong player_id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_Enter;
        event_info.caster.FromEntityID(player_id);

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    /// <summary>
    /// The player's closing stats travel as param_1 hp, param_2 max_hp and param_3 attack.
    /// </summary>
    public static void Event_EndInstance(ulong player_id, uint hp, uint max_hp, uint attack)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_EndInstance;
        event_info.caster.FromEntityID(player_id);
        event_info.param_1 = hp;
        event_info.param_2 = max_hp;
        event_info.param_3 = attack;
        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    /// <summary>
    /// call_id, the entity that spawned the npc, becomes caster and npc_id the target; the ushort
    /// skill_id is widened to uint for param_3.
    /// </summary>
    public static void Event_CreateNpc(ulong call_id, ulong npc_id, uint logic_id, uint lev, ushort skill_id)
    {
         ClientInstanceEvent event_info = new ClientInstanceEvent();
         event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_CreateNpc;
         event_info.caster.FromEntityID(call_id);
         event_info.target.FromEntityID(npc_id);
         event_info.param_1 = logic_id;
         event_info.param_2 = lev;
         event_info.param_3 = skill_id;
         ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    /// <summary>
    /// killer goes into caster and the dead npc into target; param_1 holds the killing skill.
    /// </summary>
    public static void Event_NpcDie(ulong killer, ulong npc_id, ushort skillId)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_NpcDie;
        event_info.caster.FromEntityID(killer);
        event_info.target.FromEntityID(npc_id);
        event_info.param_1 = skillId;
        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    public static void Event_UseSkill(ulong caster, ulong target, ushort skill, HurtRetType hurt_ret, uint m_hp)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        // Only a caster whose entity type is SceneEntry_Player gets PlayerUseSkill; every other
        // type, not just NPCs, is tagged NpcUseSkill.
        if (EntityUtil.GetEntityType(caster) == SceneEntryType.SceneEntry_Player)
        {
            event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_PlayerUseSkill;
        }
        else
        {
            event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_NpcUseSkill;
        }
        event_info.caster.FromEntityID(caster);
        event_info.target.FromEntityID(target);
        event_info.param_1 = skill;
        // The hurt result is stored as the enum's underlying number, so the receiver must cast
        // param_2 back to HurtRetType; m_hp goes into param_3.
        event_info.param_2 = (uint)hurt_ret;
        event_info.param_3 = m_hp;
        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    /// <summary>
    /// Buff events carry buff id, buff level and source skill in param_1 to param_3.
    /// </summary>
    public static void Event_AddStatus(ulong caster, ulong target, ushort buff_id, ushort buff_lev, ushort skill_id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_GetBuff;
        event_info.caster.FromEntityID(caster);
        event_info.target.FromEntityID(target);
        event_info.param_1 = buff_id;
        event_info.param_2 = buff_lev;
        event_info.param_3 = skill_id;
        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }


    /// <summary>
    /// Uses the same slot layout as Event_AddStatus, so a gained and a lost buff can be matched by
    /// param_1 and param_2.
    /// </summary>
    public static void Event_RemoveStatus(ulong caster, ulong target, ushort buff_id, ushort buff_lev, ushort skill_id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_LostBuff;
        event_info.caster.FromEntityID(caster);
        event_info.target.FromEntityID(target);
        event_info.param_1 = buff_id;
        event_info.param_2 = buff_lev;
        event_info.param_3 = skill_id;
        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }
     
    public static void Event_BeginDragonSoulTranslate(ulong player_id, ushort id, uint max_hp, uint attack)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_DragonSoulTrans;
        event_info.caster.FromEntityID(player_id);
        // The slots do not follow the argument order: param_2 holds attack and param_3 holds
        // max_hp.
        event_info.param_1 = id;
        event_info.param_2 = attack;
        event_info.param_3 = max_hp;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }


    /// <summary>
    /// Carries only the id, so pairing it with the begin event relies on the same id being passed.
    /// </summary>
    public static void Event_EndDragonSoulTranslate(ulong player_id, ushort id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_EndDragonSoulTrans;
        event_info.caster.FromEntityID(player_id);
        event_info.param_1 = id;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    public static void Event_GotLegendQuestStar(ulong player_id, QuestLegendTargetType type)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_GotLegendQuestStar;
        event_info.caster.FromEntityID(player_id);
        // The legend target type is sent as its underlying uint value; Event_LoseLegendQuestStar
        // uses the same encoding.
        event_info.param_1 = (uint)type;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    public static void Event_LoseLegendQuestStar(ulong player_id, QuestLegendTargetType type)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_LoseLegendQuestStar;
        event_info.caster.FromEntityID(player_id);
        event_info.param_1 = (uint)type;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    public static void Event_EnterMap(ulong player_id, uint map_id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        // Map enter and leave events share one layout: the player as caster and the map id in
        // param_1.
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_EnterMap;
        event_info.caster.FromEntityID(player_id);
        event_info.param_1 = map_id;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }

    public static void Event_LeaveMap(ulong player_id, uint map_id)
    {
        ClientInstanceEvent event_info = new ClientInstanceEvent();
        event_info.EventType = ClientInstanceEventType.ClientInstanceEventType_LeaveMap;
        event_info.caster.FromEntityID(player_id);
        event_info.param_1 = map_id;

        ServerSingleInstance.GameInstance.AddInstanceEvent(event_info);
    }
}
