/*
 * Main-player entity component that sets up map-entry handling, an idle fidget timer and an
 * initial guild-info request. OnPreInit registers handlers for entering and leaving a map run.
 * OnInit starts a self-rescheduling timer, clears guild data and asks the server for the player's
 * full guild info. On map entry, the handler places the player on the ground at the
 * server-recorded position or the scene's first birth point. Outside town it turns the player
 * toward the birth region's angle, and it resets the dragon-soul transform and fighting state.
 */
using UnityEngine;
using Network;
using Network.MsgDataHolder;
using System;

public class MainPlayerLogicComponent : EntityComponent
{
    public override void OnPreInit()
    {
        base.OnPreInit();
        RegisterEvent((UInt16)EntityEvent.OnEnterRunHandler, new UtilEventHandler(OnEnterRunHandler));
        RegisterEvent((UInt16)EntityEvent.OnLeaveRunHandler, new UtilEventHandler(OnLeaveRunHandler));
    }

    public override void OnInit()
    {
        base.OnInit();

        // Called directly rather than scheduled, so the first check runs at once and queues the
        // next one 5 to 25 seconds later.
        OnTimerCheckPlayLiesAnimation();

        TSingleton<GuildManager>.Me.ClearAllData();

        //请求公会信息
        RequestGuildInfoClientCmd cmdGuild = new RequestGuildInfoClientCmd();
        cmdGuild.flag = (UInt32)ESynFlag.ALL;
        cmdGuild.gid = 0;
        // A zero first byte makes the name an empty zero-terminated string, sent along with guild
        // id 0.
        cmdGuild.guild_name[0] = (byte)'\0';
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmdGuild);
    }

    public override void OnShutDown()
    {
        base.OnShutDown();

        // Needed because the timer callback re-adds itself on every run.
        UtilGlobalTimer._RemoveTimer(OnTimerCheckPlayLiesAnimation);
    }

    private void OnLevelChanged(string property, object oldVal, object newVal)
    {
        int newlevel = (int)GetValueT<UInt32>("Level");
        if (newlevel > 0)
        {
            DCAgentWrapper.setLevel(newlevel);
        }
    }

    // 进入跑图时
    private void OnEnterRunHandler(object arg)
    {
        // Stops any movement in progress before the position is overwritten.
        TriggerEvent((UInt16)EntityEvent.InterruptMoving, null);

        SceneConfig sceneConfig = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)RunHandler.CurrentMapId);

        // 取服务器设置的位置        
        Vector3 rolePosRecord = TSingleton<MainPlayerMsg>.Me.MainPlayerRolePosRecord;
        // A zero vector means no position was recorded. Only then is a birth point used, and only
        // on Rest or FirstBattle maps or while a GameInstance exists.
        if (Vector3.zero == rolePosRecord)
        {
            // 如果是城镇或者活动战斗地图，就设置成地图预设的出生位置                            
            if ((MapFieldType.Rest == RunHandler.CurrentMapFieldType || MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType
                || null != ServerSingleInstance.GameInstance.Me))
            {
                if (null != sceneConfig)
                {
                    rolePosRecord = sceneConfig.GetFirstBirthPoint();
                }
            }
        }

        if (Vector3.zero != rolePosRecord)
        {
            // 寻找y轴上的坐标
            Ray ray = new Ray(rolePosRecord + Vector3.up * 10f, Vector3.down);
            int mask = LayerDefine.MakeMask(LayerDefine.Default);

            RaycastHit info;
            bool isRayCast = Physics.Raycast(ray, out info, 1000f, mask);
            if (isRayCast)
            {
                rolePosRecord = info.point;
            }
            
            ForceEmitPropertyValueChanged(EntityPropertyID.RolePos);            
            SetValueT(EntityPropertyID.RolePos, rolePosRecord);
        }

        if (null != sceneConfig && MapFieldType.Rest != RunHandler.CurrentMapFieldType)
        {
            RegionDef regionDef = sceneConfig.GetFirstBirthRegion();
            if (null != regionDef)
            {
                // A point one unit ahead along the region's yaw Angle in degrees about the Y axis;
                // for example, Angle 90 gives a target one unit along +X from the current
                // position.
                Vector3 targetPos = transform.position + Quaternion.Euler(0, regionDef.Angle, 0) * Vector3.forward;
                GetComponent<EntityTransComponent>().FaceToTarget(targetPos);
            }
        }

        // 进入游戏时更新一下龙宝宝技能等级
        TSingleton<DragonSoulManager>.Me.UpdateDragonBaby();

        // 清除变身中状态
        SetEntityState(EntityStateIndex.ES_DRAGON_SOUL_TRANSING, false);

        // The dragon-soul transform id is reset to 0 and the fighting state cleared only in town;
        // on other maps they carry over.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            // 进入城镇时清除变身
            SetValueT(EntityPropertyID.DragsoulTransId, 0u);

            // 清除攻击状态
            SetEntityState(EntityStateIndex.ES_FIGHTING, false);
        }

        // 循环待机动画
        CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
    }

    // 离开跑图时
    private void OnLeaveRunHandler(object arg)
    {
    }

    // 5-25s随机一个懒散动作
    private void OnTimerCheckPlayLiesAnimation()
    {
        // Rescheduled first, so the loop keeps running even when one of the checks below returns
        // early.
        UtilGlobalTimer._AddOnceTimer(UnityEngine.Random.Range(5f, 25f), OnTimerCheckPlayLiesAnimation);

        if (HasEntityState(EntityStateIndex.ES_FIGHTING))
            return;
        if (HasEntityState(EntityStateIndex.ES_USEING_SKILL))
            return;
        if (HasEntityState(EntityStateIndex.ES_DEAD))
            return;

        EntityTransComponent entityTrans = GetComponent<EntityTransComponent>();
        if (null == entityTrans)
            return;
        // The fidget plays only in town, and only while the entity is not following anything.
        if (MapFieldType.Rest != RunHandler.CurrentMapFieldType)
            return;

        if (entityTrans.FollowMode == EntityFollowMode.None)
        {
            AnimationState state = this.GetAnimationState("lies");
            if (state)
            {
                // Weight 1 on layer 1 with StopSameLayer means only other clips on layer 1 are
                // stopped.
                state.weight = 1f;
                state.layer = 1;

                PlayAnimation("lies", PlayMode.StopSameLayer);
            }
        }
    }
}
