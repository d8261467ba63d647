/*
 * Turns death and revive messages into entity and global events. RegParseFun binds three handlers
 * under the death-relive group and must run before those messages arrive. Each handler reads a
 * fixed struct and ignores it when tempid is zero. Otherwise it builds an NPC or player entity id
 * from tempid and fires the matching entity event. Player handlers also raise a global event
 * carrying only tempid, and one more global event carrying the whole command when the id is the
 * local player's.
 */
using UnityEngine;
using Network;

public class DeathReliveMsg : TSingleton<DeathReliveMsg>
{
    public void RegParseFun()
    {
        //复活
        Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnDieNpcDeathReliveClientCmd), ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_NPC_DEATHRELIVE_CLIENTCMD_S);
        Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnDiePlayerDeathReliveClientCmd), ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S);
        Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRelivePlayerDeathReliveClientCmd), ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.RELIVE_PLAYER_DEATHRELIVE_CLIENTCMD_S);    
    }

    //npc死亡
    void OnDieNpcDeathReliveClientCmd(Message msg)
    {
        DieNpcDeathReliveClientCmd cmd = new DieNpcDeathReliveClientCmd();
        msg.ReadStruct(ref cmd);
        // A zero tempid fires no event at all.
        if (cmd.tempid == 0)
        {
            return;
        }
        EntityUtil.TriggerEntityEvent(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, cmd.tempid), (int)EntityEvent.OnNpcDie, cmd);
    }

    //人物死亡
    void OnDiePlayerDeathReliveClientCmd(Message msg)
    {
        DiePlayerDeathReliveClientCmd cmd = new DiePlayerDeathReliveClientCmd();
        msg.ReadStruct(ref cmd);
        DoDiePlayerDeathReliveClientCmd(cmd);
    }
    //人物死亡
    public void DoDiePlayerDeathReliveClientCmd(DiePlayerDeathReliveClientCmd cmd)
    {
        if (cmd.tempid == 0)
        {
            return;
        }
        ulong playerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.tempid);
        EntityUtil.TriggerEntityEvent(playerId, (int)EntityEvent.OnPlayerDie, cmd);
        // Entity listeners and the local-player event get the full command, while this global
        // event gets just tempid.
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnPlayerDeadGlobal, cmd.tempid);
        // The local-player event fires last, after the entity and global events.
        if (playerId == EntityManager.Me.GetPlayerId())
        {
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerDeath, cmd);
        }
    }

    //人物复活
    void OnRelivePlayerDeathReliveClientCmd(Message msg)
    {
        RelivePlayerDeathReliveClientCmd cmd = new RelivePlayerDeathReliveClientCmd();
        msg.ReadStruct(ref cmd);
        DoRelivePlayerDeathReliveClientCmd(cmd);
    }
    public void DoRelivePlayerDeathReliveClientCmd(RelivePlayerDeathReliveClientCmd cmd)
    {
        if (cmd.tempid == 0)
        {
            return;
        }
        // Same order as the death path, using the revive events.
        ulong playerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.tempid);
        EntityUtil.TriggerEntityEvent(playerId, (int)EntityEvent.OnPlayerRelive, cmd);
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnPlayerReliveGlobal, cmd.tempid);
        if (playerId == EntityManager.Me.GetPlayerId())
        {
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnRelivePlayerDeathReliveClientCmd, cmd);
        }
    }
}
