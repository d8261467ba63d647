/*
 * Routes skill and combat messages under SKILL_CLIENTCMD to entities and to skill-related panels.
 * RegParseFun binds each skill_command sub-id to a handler. Each handler reads the payload and
 * then either raises an entity event on the caster, the target or the main player, or sets values
 * such as position, HP or BoolState directly on an EntityBaseComponent, or passes data to
 * SkillPanel or InstancePanel. Several handlers split into a reading step and a public method (the
 * Do... methods and OnShfitSkillClientCmd1) that takes an already-read command. Status messages
 * with a zero status hash or target id are dropped before any event is raised.
 */
using Protocols;
using Protocol;
using UnityEngine;

namespace Network.MsgDataHolder
{
    /// <summary>
    /// 战斗相關消息
    /// </summary>
    public class SkillCommandMsg : TSingleton<SkillCommandMsg>
    {
        public void RegParseFun()
        {
            // All handlers are keyed by SKILL_CLIENTCMD plus one skill_command sub-id each.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnFreshStateIconListSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.FRESH_STATEICOLIST_SKILL_CLIENTCMD_S);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnCancelStateIconListSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.CANCEL_STATEICOLIST_SKILL_CLIENTCMD_CS);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnShiftSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.SHIFT_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRefreshSkillSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnAttackResultSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.ATTACK_RESULT_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetAttackSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RET_ATTACK_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnEffectStateSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.EFFECT_STATE_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRefreshSkillSlotClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRESH_SKILL_SLOT_CS);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnUpdateNineHpSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.UPDATE_NINEHP_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnBeAttackedEffect), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RES_BE_ATTACKED_EFFECT_S);//被击破时的光效播放
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSetStateSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.SET_STATE_SKILL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnClearStateSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.CLEAR_STATE_SKILL_CLIENTCMD_S);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnUpdateSkillPointClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.UPDATE_SKILLPOINT_SKILL_CLIENTCMD_S);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnNewAttackSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.NEW_ATTACK_SKILL_CLIENTCMD_CS);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnNewSubAttackSkillClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.NEW_SUB_ATTACK_SKILL_CLIENTCMD_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnUpdateBoolStatusClientCmd), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.UPDATE_BOOL_STATUS_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetResetSkillLevelCost), ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RET_RESET_SKILL_LEVEL_COST_CLIENTCMD_S);
            
        }

        /// <summary>
        /// 收到服务器传送过来抛物线的命令
        /// </summary>
        /// <param name="msg"></param>
        public void OnShiftSkillClientCmd(Message msg)
        {
            ShiftSkillClientCmd cmd = new ShiftSkillClientCmd();
            msg.ReadStruct<ShiftSkillClientCmd>(ref cmd);
            // The reading step is kept apart from OnShfitSkillClientCmd1, which accepts an
            // already-built ShiftSkillClientCmd.
            OnShfitSkillClientCmd1(cmd);
        }

        /// <summary>
        /// 收到服务器传送过来抛物线的命令
        /// </summary>
        /// <param name="cmd"></param>
        public void OnShfitSkillClientCmd1(ShiftSkillClientCmd cmd)
        {
            // target_type is cast straight to SceneEntryType, so the moved target may be of any
            // entity type.
            ulong entityId = EntityUtil.MakeEntityID((SceneEntryType)cmd.target.target_type, cmd.target.target_id);
            EntityBaseComponent kEntityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
            // A target that is not present on the client is skipped, and neither value is set.
            if( null == kEntityBase )
                return;

            // Position and direction are set together from one message, and the direction goes
            // through the same Euler-angle conversion used for NPC turns.
            kEntityBase.SetValueT("RolePos", cmd.pos.XYZ);
            kEntityBase.SetValueT("Direction", ConfigUtil.ConfigToEulerAngle(cmd.dir));
        }
        

        private void OnRefreshSkillSkillClientCmd(Message msg)
        {
            RefreshSkillSkillClientCmd cmd = new RefreshSkillSkillClientCmd();
            cmd.ReadFromMessage(msg);
            // A refresh with num 0 raises no event.
            if (cmd.num == 0)
                return;

            // The refresh is delivered to the main player's entity, not to an entity named in the
            // message.
            EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(), (int)EntityEvent.OnRefreshSkillSkillClientCmd, cmd);
        }

        private void OnAttackResultSkillClientCmd(Message msg)
        {
            AttackResultSkillClientCmd cmd = new AttackResultSkillClientCmd();
            msg.ReadClass( cmd );

            // A caster id of 0 is dropped; otherwise the result goes to the caster's entity and
            // not to the target's.
            if ( cmd.caster.target_id == 0 )
                return;            
            EntityUtil.TriggerEntityEvent(EntityUtil.MakeEntityID((SceneEntryType)cmd.caster.target_type, cmd.caster.target_id), (int)EntityEvent.OnAttackResultSkillClientCmd, cmd);
        }


        private void OnRetAttackSkillClientCmd(Message msg)
        {
            RetAttackSkillClientCmd cmd = new RetAttackSkillClientCmd();
            cmd.ReadFromMessage(msg);

            // The event goes to the entity built from the caster's type and id.
            EntityUtil.TriggerEntityEvent(EntityUtil.MakeEntityID((SceneEntryType)cmd.caster.target_type, cmd.caster.target_id), (int)EntityEvent.OnRetAttackSkillClientCmd, cmd);
        }


        private void OnEffectStateSkillClientCmd(Message msg)
        {
            EffectStateSkillClientCmd cmd = new EffectStateSkillClientCmd();
            msg.ReadStruct<EffectStateSkillClientCmd>( ref cmd );
            DoEffectStateSkillClientCmd(cmd);
        }

        public void DoEffectStateSkillClientCmd(EffectStateSkillClientCmd cmd)
        {            
            // The caster's component is looked up, and the target here is used only for the hurt
            // text.
            EntityBaseComponent kEntityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(cmd.caster.GetEntityID());

            // When the caster is absent on the client, the hurt text is shown directly from flag,
            // target, caster and value. Damage on a visible target therefore still shows without a
            // caster to route the event to.
            if( null == kEntityBase)
            {
                EntitySpellComponent.ShowHurtText(cmd.flag, cmd.target.GetEntityID(), cmd.caster.GetEntityID(), cmd.value);
                return;
            }

            // When the caster exists, its component handles the effect through the caster-effect
            // event, and ShowHurtText is not called here.
            kEntityBase.TriggerEvent((int)EntityEvent.OnCasterEffectStateSkillClientCmd, cmd);
        }

        private void OnSetStateSkillClientCmd(Message msg)
        {
            SetStateSkillClientCmd cmd = new SetStateSkillClientCmd();
            msg.ReadClass( cmd );

            // A zero status hash or zero target id drops the message.
            if (cmd.key.hash_key == 0 || cmd.target.target_id == 0)
                return;

            // EntityStatusChangeInfo is a struct assigned field by field without new; C# requires
            // every field to be set before it is passed on.
            EntityStatusChangeInfo kChangeInfo;
            kChangeInfo.status = cmd.key.hash_key;
            // flag 1 selects the variant with a tip effect; any other value, including 0, maps to
            // plain AddNew_OverLayed.
            kChangeInfo.flag = (cmd.flag == 1) ? BuffOpFlag.AddNew_OverLayed_TipEffect : BuffOpFlag.AddNew_OverLayed;
            kChangeInfo.casterId = cmd.caster.GetEntityID();
            kChangeInfo.targetId = cmd.target.GetEntityID();
            kChangeInfo.skill_id = cmd.skill_id;

            // The change is raised on the target's entity, since the status applies to the target.
            EntityUtil.TriggerEntityEvent(kChangeInfo.targetId, (int)EntityEvent.OnEntityStatusChange, kChangeInfo);
        }

        private void OnClearStateSkillClientCmd(Message msg)
        {
            ClearStateSkillClientCmd cmd = new ClearStateSkillClientCmd();
            msg.ReadClass( cmd );
            // The same zero checks as for setting a status apply here.
            if (cmd.key.hash_key == 0 ||
                cmd.target.target_id == 0)
                return;

            EntityStatusChangeInfo kChangeInfo;
            kChangeInfo.status = cmd.key.hash_key;
            // Removal uses the same struct and event as adding, so a single OnEntityStatusChange
            // listener handles both, told apart by BuffOpFlag.Remove.
            kChangeInfo.flag = BuffOpFlag.Remove;
            kChangeInfo.casterId = cmd.caster.GetEntityID();
            kChangeInfo.targetId = cmd.target.GetEntityID();
            kChangeInfo.skill_id = cmd.skill_id;
            EntityUtil.TriggerEntityEvent(kChangeInfo.targetId, (int)EntityEvent.OnEntityStatusChange, kChangeInfo);
        }

        private void OnRefreshSkillSlotClientCmd(Message msg)
        {
            ResfeshSkillSlotClientCmd cmd = new ResfeshSkillSlotClientCmd();
            msg.ReadClass( cmd );

            // The main player's entity gets the event first, and the skill panel then refreshes
            // its flag state.
            EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(), (int)EntityEvent.OnRefreshSkillSlotClientCmd, cmd);
            if( SkillPanel.Me != null )
            {
                SkillPanel.Me.UpdateSkillFlagState();
            }
        }

        private void OnUpdateNineHpSkillClientCmd(Message msg)
        {
            UpdateHpSkillClientCmd cmd = new UpdateHpSkillClientCmd();
            msg.ReadStruct<UpdateHpSkillClientCmd>(ref cmd);

            // Either a missing GameObject or a missing EntityBaseComponent ends the handler.
            GameObject kEntity = EntityManager.Me.GetEntity(cmd.target.GetEntityID());
            if (null == kEntity)
                return;

            EntityBaseComponent kEntityBase = kEntity.GetComponent<EntityBaseComponent>();
            if( null == kEntityBase)
                return;

            //主角自身的Hp与Sp通过玩家属性系统去更新
            if( kEntityBase.IsMainPlayer)
                return;

            // HP and MaxHP are both overwritten from the message for every non-main entity.
            kEntityBase.SetValueT("HP", cmd.hp);
            kEntityBase.SetValueT("MaxHP", cmd.hp_max);
        }

        private void OnBeAttackedEffect(Message msg)
        {
            Protocol.BeAttackedEffect cmd = new Protocol.BeAttackedEffect();
            msg.ReadStruct<Protocol.BeAttackedEffect>(ref cmd);
        }

        private void OnFreshStateIconListSkillClientCmd(Message msg)
        {
            FreshStateIcoListSkillClientCmd cmd = new FreshStateIcoListSkillClientCmd();
            cmd.ReadFromMessage( msg );
            DoFreshStateIcoListSkillClientCmd(cmd);
        }

        public void DoFreshStateIcoListSkillClientCmd(FreshStateIcoListSkillClientCmd cmd)
        {
            // The main player's entity ID is split back into id and type so it can be compared
            // with the message's target.
            ulong playerID = EntityManager.Me.GetPlayerId();
            uint entityID = EntityUtil.GetEntityId( playerID );
            byte entityType = (byte)EntityUtil.GetEntityType( playerID );
            // Icon lists addressed to any other entity are ignored, as they are when InstancePanel
            // has no instance.
            if( cmd.target.target_id == entityID && cmd.target.target_type == entityType)
            {
                if (InstancePanel.Me != null)
                {
                    InstancePanel.Me.OnFreshStateIconListSkillClient(cmd);
                }
            }
        }

        private void OnCancelStateIconListSkillClientCmd(Message msg)
        {
            CancelStateIcoListSkillClientCmd cmd = new CancelStateIcoListSkillClientCmd();
            msg.ReadClass(cmd);
            DoCancelStateIcoListSkillClientCmd(cmd);
        }

        public void DoCancelStateIcoListSkillClientCmd(CancelStateIcoListSkillClientCmd cmd)
        {
            ulong playerID = EntityManager.Me.GetPlayerId();
            uint entityID = EntityUtil.GetEntityId(playerID);
            byte entityType = (byte)EntityUtil.GetEntityType(playerID);
            // The same main-player match as the refresh case is used before InstancePanel is told
            // to cancel.
            if (cmd.target.target_id == entityID && cmd.target.target_type == entityType)
            {
                if (InstancePanel.Me != null)
                {
                    InstancePanel.Me.OnCancelStateIconListSkillClient(cmd);
                }
            }
        }

        /// <summary>
        /// 更新主角的技能点
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdateSkillPointClientCmd(Message msg)
        {
            UpdateSkillPointSkillClientCmd cmd = new UpdateSkillPointSkillClientCmd();
            msg.ReadStruct<UpdateSkillPointSkillClientCmd>(ref cmd);

            // The skill point is stored on the main player's component when one exists.
            MainPlayerBaseComponent kPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if( kPlayerBase )
            {
                // skill_point is cast to uint, so SkillPoint is always stored as a uint value.
                kPlayerBase.SetValueT("SkillPoint", (uint)cmd.skill_point);
            }

            // The panel refresh runs even when no player component was found.
            if (SkillPanel.Me != null)
            {
                SkillPanel.Me.UpDateSkillPoint();
            }
        }

        /// <summary>
        /// 收到服务器响应的攻击命令
        /// </summary>
        /// <param name="msg"></param>
        private void OnNewAttackSkillClientCmd(Message msg)
        {
            NewAttackSkillClientCmd cmd = new NewAttackSkillClientCmd();
            cmd.ReadFromMessage(msg);
            // New attack commands are raised on the caster's entity.
            EntityUtil.TriggerEntityEvent(cmd.caster.GetEntityID(), (int)EntityEvent.OnNewAttackSkillClientCmd, cmd);
        }

        private void OnNewSubAttackSkillClientCmd(Message msg)
        {
            NewSubAttackSkillClientCmd cmd = new NewSubAttackSkillClientCmd();
            cmd.ReadFromMessage(msg);
            // Sub-attacks follow the same route as new attacks, through their own event id.
            EntityUtil.TriggerEntityEvent(cmd.caster.GetEntityID(), (int)EntityEvent.OnNewSubAttackSkillClientCmd, cmd);
        }

        private void OnUpdateBoolStatusClientCmd(Message msg)
        {
            UpdateBoolStatusClientCmd cmd = new UpdateBoolStatusClientCmd();
            msg.ReadStruct(ref cmd);
            EntityBaseComponent kEntityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(cmd.entry.GetEntityID());
            if ( kEntityBase )
            {
                // The whole bool_status is stored as one uint under BoolState and is not split
                // into separate flags here.
                kEntityBase.SetValueT<uint>("BoolState", cmd.bool_status);
            }
        }

        /// <summary>
        /// 获取重置技能需要消费的金钱
        /// </summary>
        /// <param name="msg"></param>
        private void OnRetResetSkillLevelCost(Message msg)
        {
            RetResetSkillLevelCost cmd = new RetResetSkillLevelCost();
            msg.ReadStruct(ref cmd);

            if (SkillPanel.Me != null)
            {
                // The reset cost is passed to SkillPanel only when it has an instance; otherwise
                // it is dropped.
                SkillPanel.Me.OnRetResetSkillLevelCost(cmd);
            }
        }

    }
}
