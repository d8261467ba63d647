/*
 * Drives auto-fight for the locally controlled player on top of the shared base pipeline. Instance
 * sync and map field events decide whether auto-fight is allowed and which kinds of target may be
 * searched. Auto-fight starts after a stretch without touch input, and it resumes on relive if it
 * was on at death. When no target is found, the player walks toward the next NPC trigger area of
 * the current map, and that list is rebuilt on each map change. The base Update calls PreUpdate,
 * PreChooseTarget and AfterChooseTarget in that order. Casting, HP buying and transformation go
 * through the fighting UI, so they act like player input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainPlayerAutoFightComponent : PlayerAutoFightBaseComponent
{
    /// <summary>
    /// Minimum seconds between HP checks in AfterChooseTarget, so an HP purchase is requested at
    /// most once every 2.5 seconds.
    /// </summary>
    public const float m_MinHpTime = 2.5f;
    /// <summary>
    /// Seconds without touch input before PreUpdate starts auto-fight. It is 5 by default and is
    /// replaced in OnInit by the configured AutoFightTime when that config exists.
    /// </summary>
    protected float m_StartAutoFightTime = 5f;
    /// <summary>
    /// Realtime timestamp of the last touch, reset or stop; the idle countdown in PreUpdate
    /// measures from here.
    /// </summary>
    protected float m_LastOperateTime = 0f;
    /// <summary>
    /// NPC regions of the current map, sorted by area_id. The front entry is the next area to walk
    /// to when no target is found.
    /// </summary>
    protected List<RegionDef> m_NpcTriggerArea = new List<RegionDef>();
    /// <summary>
    /// Seconds to wait after a map change or a lost target before walking to an area, in the branch
    /// where no game instance exists.
    /// </summary>
    protected float m_FindAreaDelayTime = 1.5f;
    protected float m_LastHpTime = 0f;
    /// <summary>
    /// Set through OnPlayerCanUseHp; forced false in instances whose ShowHp is 0.
    /// </summary>
    protected bool m_CheckUseHp = false;
    protected bool m_CheckUseStoneHp = false;
    /// <summary>
    /// HP threshold as a fraction, e.g. a panel setting of 30 becomes 0.3.
    /// </summary>
    protected float m_UseHpHpLimit = 0f;
    /// <summary>
    /// Whether auto-fight was on at death, read by OnPlayerRelive to resume it.
    /// </summary>
    protected bool m_BeforeDeadState = false;
    /// <summary>
    /// Target type and id from before the current search. They are saved in PreChooseTarget so
    /// AfterChooseTarget can tell a lost target or a finished trigger walk.
    /// </summary>
    protected SearchTargetType m_OldTempTargetType = SearchTargetType.AttackTargetType_None;
    protected ulong m_OldTempId = 0;
    /// <summary>
    /// Start of the delay window checked in GotoNextNpcTriggerArea; reset on map change and
    /// whenever a previously held target is lost.
    /// </summary>
    protected float m_FindStartTime = 0f;

    public override void OnInit()
    {
        base.OnInit();
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        RegisterEvent((int)EntityEvent.OnPlayerRelive, OnPlayerRelive);

        // MapID changes rebuild the NPC trigger list; InstanceId changes reset all auto-fight
        // state.
        ConnectProperty("MapID", OnMapIdChange);
        ConnectProperty("InstanceId", OnInstanceIdChange);

        Some systemsome = RCD.Some();
        if (null != systemsome)
        {
            m_StartAutoFightTime = systemsome.AutoFightTime;
        }
    }

    /// <summary>
    /// Enables automatic HP use only when the current instance config exists and shows HP. With no
    /// config, the flag keeps its previous value.
    /// </summary>
    public void OnPlayerCanUseHp(bool can)
    {
        uint instanceid = GetValueT<uint>("InstanceId", 0);
        InstanceEntry instance = RCD.InstanceEntry((ushort)instanceid);
        if (null == instance)
        {
            return;
        }

        if (0 == instance.ShowHp)
        {
            m_CheckUseHp = false;
            return;
        }

        m_CheckUseHp = can;
    }

    /// <summary>
    /// Turns auto-fight off and restarts the idle countdown from now, so PreUpdate waits the full
    /// idle time before turning it back on.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        m_LastOperateTime = 0f;
        m_IsOn = false;
        m_LastOperateTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Field types not above Normal disable auto-fight entirely. Otherwise the idle timer restarts,
    /// and the HP and dragon soul options are reloaded from the settings panel when it exists, with
    /// percentages divided by 100.
    /// </summary>
    public void OnRunHandlerEnter(object arg)
    {
        if (MapFieldType.Normal >= RunHandler.CurrentMapFieldType)
        {
            m_CanOnAutoFight = false;
            Clear();
            return;
        }

        m_LastOperateTime = Time.realtimeSinceStartup;

        if (null != AutoFightSetPanel.Me)
        {
            // Direct HP use starts off here and is turned on only through OnPlayerCanUseHp.
            m_CheckUseHp = false;
            m_CheckUseStoneHp = AutoFightSetPanel.Me.UseStoneHp;
            m_DragonSouHpLimit = AutoFightSetPanel.Me.DragonSouHpLimit / 100f;
            m_UseHpHpLimit = AutoFightSetPanel.Me.UseHpHpLimit / 100f;
        }
    }

    protected override void OnPlayerDie(object arg)
    {
        base.OnPlayerDie(arg);
        m_BeforeDeadState = m_IsOn;
    }

    public void OnPlayerRelive(object arg)
    {
        if (m_BeforeDeadState)
        {
            StartAutoFight();
        }
    }

    public void OnSyncInstanceStatus(object arg)
    {
        if (MapFieldType.Normal >= RunHandler.CurrentMapFieldType)
        {
            m_CanOnAutoFight = false;

            return;
        }

		// The mask is rebuilt from scratch. Scene types not listed in the switch leave it 0, which
		// turns auto-fight off below.
		m_CanSerchType = 0;

        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd)arg;
        SceneType instanceType = (SceneType)cmd.fb_type;

        switch (instanceType)
        {
            case SceneType.SceneType_InstancePersonal:
            case SceneType.SceneType_InstanceTeam:
            case SceneType.SceneType_DailyTask:
            case SceneType.SceneType_BountyTask:
            case SceneType.SceneType_LegendaryTask:
            case SceneType.SceneType_Guild:
            case SceneType.SceneType_DragonTower:
                m_CanSerchType = (uint)(SearchTargetType.AttackTargetType_Monster);
                break;
            case SceneType.SceneType_PVP:
            case SceneType.SceneType_Ancient:
            case SceneType.SceneType_GuildPVP:
                // ForeachTarget tests bits one by one. Here 1|3|2 gives 3, so both the Monster bit
                // (1) and the Player bit (2) are set.
                m_CanSerchType = (uint)(SearchTargetType.AttackTargetType_Monster | SearchTargetType.AttackTargetType_SpecialMonster | SearchTargetType.AttackTargetType_Player);
                break;
            case SceneType.SceneType_PVP_3V3:
            case SceneType.SceneType_Shadow:
                m_CanSerchType = (uint)(SearchTargetType.AttackTargetType_Player);
                break;
            default:
                break;
        }

        if (m_CanSerchType == 0)
        {
            m_CanOnAutoFight = false;
            return;
        }

        m_CanOnAutoFight = true;

        #region BOSS

        uint mapid = RunHandler.CurrentMapId;

        InstanceEntry instance = RCD.InstanceEntry((ushort)cmd.fb_id);
        // FinishCondition holds '|'-separated entries matched to MapIdList by index. Each entry is
        // '='-separated numbers, and the first number is the goal type.
        string[] conditionStr = instance.FinishCondition.Split(new char[] { '|' });

        List<uint> mapIdList = instance.MapIdList;
        for (int i = 0; i < mapIdList.Count; ++i)
        {
            if (mapid == mapIdList[i])
            {
                // For a Scene_Kill_SpecifyId goal, the second number is the NPC logic id that
                // ForeachTarget prefers as the special target. An empty entry ends the whole
                // method.
                uint[] values = CoreStringTools.StringToUInts(conditionStr[i], '=');
                if (values.Length <= 0)
                {
                    return;
                }

                switch ((SceneDartType)values[0])
                {
                    case SceneDartType.Scene_Kill_SpecifyId:
                        SetSpecialTargetId(values[1]);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Restarting the idle timer here means a stop keeps auto-fight off for another
    /// m_StartAutoFightTime seconds.
    /// </summary>
    public override void FinishAutoFight()
    {
        base.FinishAutoFight();
        m_LastOperateTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Adds map and level gates to the base check. Only Fight or FightRace fields qualify, the
    /// system config must exist, and the player Level must reach AutoFightLevel.
    /// </summary>
    protected override bool CheckCanBeAutoFight()
    {
        if (false == base.CheckCanBeAutoFight())
        {
            return false;
        }

        MapFieldType mfType = RunHandler.CurrentMapFieldType;
        if (MapFieldType.Fight != mfType && MapFieldType.FightRace != mfType)
        {
            return false;
        }

        Some systemsome = RCD.Some();
        if (null == systemsome)
        {
            return false;
        }

        uint level = GetValueT<uint>("Level", 0);
        if (level < systemsome.AutoFightLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any touch counts as player activity and postpones auto-start. Once no touch has been seen
    /// for longer than m_StartAutoFightTime (e.g. 5 s) and the checks pass, auto-fight starts and
    /// the UI button is synced. It always returns true, so Update goes on to the m_IsOn check.
    /// </summary>
    protected override bool PreUpdate()
    {
        if (Input.touchCount > 0)
        {
            m_LastOperateTime = Time.realtimeSinceStartup;
        }
        else
        {
            if ((Time.realtimeSinceStartup - m_LastOperateTime) > m_StartAutoFightTime && CheckCanBeAutoFight())
            {
                StartAutoFight();

                if (null != FightingPanel.Me)
                {
                    FightingPanel.Me.ResetAutoFightButtonState();
                }
            }
        }

        return true;
    }

    protected override bool PreChooseTarget()
    {
        // While the joystick is dragged, the player is steering, and the tick stops before target
        // search.
        if (JoyStick.IsDraging)
        {
            return false;
        }

        m_OldTempTargetType = m_CurTargetType;
        m_OldTempId = m_TargetId;
        return true;
    }

    protected override bool AfterChooseTarget()
    {
        if (0 == m_TargetId)
        {
            // Losing a target that was held before this search restarts the area-walk delay.
            if (0 != m_OldTempId)
            {
                m_FindStartTime = Time.realtimeSinceStartup;
            }

            if (HasEntityState(EntityStateIndex.ES_USEING_SKILL))
            {
                return false;
            }

            EntityTransComponent transComponent = GetComponent<EntityTransComponent>();
            // A new area walk starts only when not already following a path.
            if (null != transComponent && !transComponent.IsMoving)
            {
                GotoNextNpcTriggerArea();
            }

            // Without a target the tick ends here, so no skill is chosen.
            return false;
        }

        // A target found right after walking to a trigger area counts as arrival.
        if (SearchTargetType.AttackTargetType_Trigger == m_OldTempTargetType)
        {
            OnTriggerAreaArrived();
        }

        //hp limit
        float hpPercent = 0f;
        // HP is read only when a feature that needs it is on; otherwise hpPercent stays 0.
        if (m_CheckDragonSoul || m_CheckUseHp || m_CheckUseStoneHp)
        {
            uint maxhp = GetValueT<uint>("MaxHP", 0);
            uint hp = GetValueT<uint>("HP", 0);
            hpPercent = (float)hp / (float)maxhp;
        }

        if ((Time.realtimeSinceStartup - m_LastHpTime) >= m_MinHpTime)
        {
            m_LastHpTime = Time.realtimeSinceStartup;
            // E.g. 300 of 1000 HP gives 0.3, which passes a 0.3 limit. ToBuyHpPoint gets true only
            // when the stone option is off.
            if (hpPercent <= m_UseHpHpLimit)
            {
                if (m_CheckUseHp || m_CheckUseStoneHp)
                {
                    if (null != FightingPanel.Me)
                    {
                        FightingPanel.Me.ToBuyHpPoint(m_CheckUseStoneHp ? false : true);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the trigger list from the new map's scene config, keeping only NPC_REGION zones. An
    /// unknown map leaves the old list untouched.
    /// </summary>
    public void OnMapIdChange(string property, object oldVal, object newVal)
    {
        uint id = (uint)newVal;
        SceneConfig config = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)id);
        if (null == config)
        {
            return;
        }

        m_NpcTriggerArea.Clear();
        for (int i = 0, iMax = config.PosZone.Count; i < iMax; ++i)
        {
            if ((int)PosZoneType.NPC_REGION == config.PosZone[i].type)
            {
                m_NpcTriggerArea.Add(config.PosZone[i]);
            }
        }
        m_NpcTriggerArea.Sort(SortTriggerArea);

        // The area-walk delay counts from the map change.
        m_FindStartTime = Time.realtimeSinceStartup;
    }

    public void OnInstanceIdChange(string property, object oldVal, object newVal)
    {
        Clear();
    }

    /// <summary>
    /// Orders regions by ascending area_id; a null on either side compares as equal.
    /// </summary>
    public int SortTriggerArea(RegionDef left, RegionDef right)
    {
        if (null == left || null == right)
        {
            return 0;
        }

        return left.area_id.CompareTo(right.area_id);
    }

    /// <summary>
    /// With a game instance, leading areas whose NPC count is empty are discarded. The first
    /// remaining area is walked to but kept in the list, so it is checked again on later calls;
    /// e.g. ids [3, 7] with area 3 empty drops 3 and heads to 7. Without one, the front area is
    /// popped and walked to once the delay has passed and no loading handler is active.
    /// </summary>
    private void GotoNextNpcTriggerArea()
    {
        if (m_NpcTriggerArea.Count <= 0)
        {
            return;
        }

        RegionDef region = null;
        if (null != ServerSingleInstance.GameInstance.Me)
        {
            while (m_NpcTriggerArea.Count > 0)
            {
                if (ServerSingleInstance.GameInstance.Me.isAreaNpcNumberEmpty(m_NpcTriggerArea[0].area_id))
                {
                    m_NpcTriggerArea.RemoveAt(0);
                }
                else
                {
                    region = m_NpcTriggerArea[0];
                    break;
                }
            }

            if(null!=region)
            {
                _GotoTriggerAreaPosition(region);
            }
        }
        else
        {
            //normal
            //sometime loading handler have no mapping when change map,so just wait for a while
            if ((Time.realtimeSinceStartup - m_FindStartTime) < m_FindAreaDelayTime)
            {
                return;
            }

            // Read before the loading check, so the area is removed only when the walk actually
            // starts.
            region = m_NpcTriggerArea[0];

            if (HandlerType.LOADHANDLER == HandlerManager.CurrentHandlerType)
            {
                return;
            }

            m_NpcTriggerArea.RemoveAt(0);

            _GotoTriggerAreaPosition(region);
        }
    }

    /// <summary>
    /// Follows a navmesh path from the current position to the region point; when no path is found,
    /// nothing changes. Marking the target type as Trigger lets the next PreChooseTarget record it,
    /// so AfterChooseTarget reports arrival once a target appears.
    /// </summary>
    private void _GotoTriggerAreaPosition(RegionDef region)
    {
        if (null == region)
        {
            return;
        }

        List<Vector3> path = new List<Vector3>();
        if (!EntityUtil.NavMeshFindPath(transform.position, region.XYZ, path))
        {
            return;
        }

        EntityTransComponent transComponent = GetComponent<EntityTransComponent>();
        if (null != transComponent)
        {
            transComponent.FollowPath(path, OnTriggerAreaArrived);
            transComponent.ArrivedPlayStopAnim = true;

            m_CurTargetType = SearchTargetType.AttackTargetType_Trigger;
        }
    }

    private void OnTriggerAreaArrived()
    {
    }

    /// <summary>
    /// Casts by simulating a shortcut key press. After the base throttle in CheckCastSkill passes,
    /// the skill id is mapped to its slot index and the global ShortCutKeyClicked event is raised
    /// with it. An id not found in the slots maps to index 0.
    /// </summary>
    protected override void CastSkill(ushort id)
    {
        int idx = 0;
        if (!CheckCastSkill(id, out idx))
        {
            return;
        }

        UtilGlobalEvent._TriggerEvent(GlobalEvent.ShortCutKeyClicked, idx);
    }

    /// <summary>
    /// Routed through the fighting panel, so nothing happens while FightingPanel.Me is null.
    /// </summary>
    public override void TransToDragonSoul()
    {
        if (null != FightingPanel.Me)
        {
            FightingPanel.Me.TryToTrans();
        }
    }

    /// <summary>
    /// Also routed through the fighting panel, with the same null guard.
    /// </summary>
    protected override void UseBigSkill()
    {
        if (null != FightingPanel.Me)
        {
            FightingPanel.Me.MainPlayerUseBigSkill();
        }
    }
}
