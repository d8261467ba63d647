/*
 * Selects targets for one skill cast on the client and builds the attack command for it. Init
 * copies the skill row's distance, target-flag and release-centre settings and, for the main
 * player, the auto-lock parameters. CheckTarget then passes every entity to
 * ForeachEntityExec_CollectEntityInDistance, which fills m_TargetInfos with entities inside range
 * and shape and m_AutoLockList with lock candidates that were not accepted; FilterTargetInfos
 * turns the first list into m_Targets. NoTargetAutoLock and SendToServer read those lists, so they
 * only reflect the current cast after CheckTarget (or CheckAll) has run following Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using GameLogic;

/**
 * 技能施法状态
 */

class EntitySkillCastProcesser
{
    /// <summary>
    /// Candidate record: angle is degrees between the caster's facing and the direction from the
    /// release centre, dist is the distance from that centre, and the 180 and 1000 defaults sort an
    /// unset record last.
    /// </summary>
    protected class TargetInfo
    {
        public ulong target;
        public float angle = 180;
        public float dist = 1000;
        public uint attack_count = 0;

        /// <summary>
        /// Orders by angle, then distance, then entity id, so candidates with equal angles still
        /// sort into a fixed order.
        /// </summary>
        public static int CompareTo_angle(TargetInfo lho, TargetInfo rho)
        {
            if (lho.angle != rho.angle)
            {
                return lho.angle.CompareTo(rho.angle);
            }
            if (lho.dist != rho.dist)
            {
                return lho.dist.CompareTo(rho.dist);
            }
            return lho.target.CompareTo(rho.target);
        }

        /// <summary>
        /// Same keys with distance first; NoTargetAutoLock uses it to pick the nearest lock
        /// candidate.
        /// </summary>
        public static int CompareTo_distance(TargetInfo lho, TargetInfo rho)
        {
            if (lho.dist != rho.dist)
            {
                return lho.dist.CompareTo(rho.dist);
            }
            if (lho.angle != rho.angle)
            {
                return lho.angle.CompareTo(rho.angle);
            }
            return lho.target.CompareTo(rho.target);
        }
    }

    public SkillEntry m_SkillData;

    public bool m_ShowMessage;

    public ulong m_MainTarget;

    // 施法主角引用
    public EntityComponent m_Caster;

    // 选不到目标时候的校正角度(度)
    public const float UnselectTargetAdjustAngle = 30f; 

    public uint m_TargetsFlag;
    public Dictionary<ulong, uint> AttackCountList;

    public Vector3 m_MapTargetPos = Vector3.zero;

    public Vector3 m_ReleaseCenter = Vector3.zero;

    /// <summary>
    /// Entity radius scaled by 100 and truncated, e.g. EntityRadius 0.5 gives 50; 0.01 is passed to
    /// GetValueT as its fallback.
    /// </summary>
    public static uint getEntityBVR(EntityComponent entity)
    {
        return (uint)(entity.GetValueT("EntityRadius", 0.01f) * 100);
    }

    /// <summary>
    /// Distance from the caster's edge to a point on the same scale of 100; it is clamped to 0
    /// because subtracting a larger radius from a uint would wrap around.
    /// </summary>
    public static uint getSkillBvDist(EntityComponent caster, Vector3 des_pos)
    {
        uint dist = (uint)(Vector3.Distance(caster.transform.position, des_pos) * 100);
        uint caster_bvr = getEntityBVR(caster);
        if (dist < caster_bvr)
        {
            return 0;
        }
        return dist - caster_bvr;
    }

    /// <summary>
    /// Edge-to-edge distance between two entities: a centre distance of 2.0 (200) with radii 50 and
    /// 30 gives 120; overlapping entities give 0.
    /// </summary>
    public static uint getSkillBvDist(EntityComponent caster, EntityComponent target)
    {
        uint dist = (uint)(Vector3.Distance(caster.transform.position, target.transform.position) * 100);
        uint caster_bvr = getEntityBVR(caster);
        uint bvr = getEntityBVR(target);
        if (dist < (caster_bvr + bvr))
        {
            return 0;
        }
        return dist - (caster_bvr + bvr);
    }

    protected List<TargetInfo> m_TargetInfos = new List<TargetInfo>();

    protected List<TargetInfo> m_AutoLockList = new List<TargetInfo>();

    public float m_MinDist;

    public float m_MaxDist;

    public SkillCastAutoLockMode m_AutoLockMode;
    public float m_AutoLockDist;
    public float m_AutoLockAngle; //[0, 90]

    /// <summary>
    /// A row with id 0 returns false before any field is assigned, so the previous state is kept.
    /// </summary>
    public bool Init(SkillEntry skillData, bool msg, EntityComponent caster)
    {
        if (skillData.id == 0)
        {
            return false;
        }
        m_SkillData = skillData;
        m_ShowMessage = msg;
        m_Caster = caster;

        // Table distances are divided by 100 to match the 0.01 factor applied to getSkillBvDist in
        // the range check.
        m_MinDist = skillData.DistanceNear / 100f;
        m_MaxDist = skillData.DistanceFar / 100f;

        m_TargetsFlag = skillData.Targets;

        ReleaseCenterType centerType = (ReleaseCenterType)m_SkillData.Center;
        // By default the map target lies straight ahead at the skill's far distance but never
        // closer than 5, and the release centre is the caster's own position.
        float distance = m_MaxDist > 5f ? m_MaxDist : 5f;
        m_MapTargetPos = m_Caster.transform.position + (m_Caster.transform.forward * distance);
        m_ReleaseCenter = m_Caster.transform.position;

        // Self-offset centre types move both the release centre and the map target ahead of the
        // caster by the type's position after SelfOffset_1m plus one, so SelfOffset_1m itself
        // gives 1 m; this relies on those enum values being consecutive.
        if ((int)ReleaseCenterType.ReleaseCenterType_SelfOffset_1m <= (int)centerType && (int)centerType <= (int)ReleaseCenterType.ReleaseCenterType_SelfOffset_10m)
        {
            distance = 1f * ((int)centerType - (int)ReleaseCenterType.ReleaseCenterType_SelfOffset_1m + 1);
            m_MapTargetPos = m_Caster.transform.position + (m_Caster.transform.forward * distance);
            m_ReleaseCenter = m_MapTargetPos;
        }

        // Auto-lock settings are parsed only for the main player; other casters keep whatever
        // m_AutoLockMode already holds.
        if (m_Caster.IsMainPlayer)
        {
            float angle = 0f;
            m_AutoLockMode = (SkillCastAutoLockMode)m_SkillData.ParseAutoLock(out m_AutoLockDist, out angle);
            m_AutoLockAngle = angle;
        }
        return true;
    }

    /// <summary>
    /// CheckTarget runs first, so target lists are rebuilt even when a later check fails; the ||
    /// short-circuits, so CheckStatus runs only if CheckProperties passes.
    /// </summary>
    public bool CheckAll()
    {
        // 这里是否可以使用技能失败
        if (!CheckTarget())
        {
            //失败字符串已填入，不需要添加
            return false;
        }
        if (!CheckProperties() || !CheckStatus())
        {
            //失败字符串已填入，不需要添加
            return false;
        }
        return true;
    }

    public bool CheckProperties()
    {
        // In FirstBattle the rage cost is not enforced.
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            return true;
        }
        uint rage = m_Caster.GetValueT<uint>("Rage", 0);
        if (m_SkillData.CostRage >= 0 && m_SkillData.CostRage > rage)
        {
            InvalidMessage = Localization.Get("NeedRage");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether an entity matches the skill's target flags. Dead entities never match, and
    /// with the Self flag the caster matches at once. With the Enemy flag, another player matches a
    /// PK skill when its Country differs from the caster's or the caster is Country_YuLiu5, and a
    /// non-PK skill only when both countries are equal.
    /// </summary>
    public bool CheckTargetFlag(EntityComponent entity)
    {
        if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
        {
            return false;
        }
        SceneEntryType entry_type = EntityUtil.GetEntityType(entity.EntityID);

        // 自己
        if (0 != ((uint)TargetsType.TargetsType_Self & m_TargetsFlag))
        {
            if (entity.EntityID == m_Caster.EntityID)
            {
                // 自己不用进一步判断
                return true;
            }
        }

        // 敌人(玩家和敌方npc)
        if (0 != ((uint)TargetsType.TargetsType_Enemy & m_TargetsFlag))
        {
            if (SceneEntryType.SceneEntry_Player == entry_type && entity.EntityID != m_Caster.EntityID)
            {
                Country society = Country.Country_Num;
                if (m_SkillData.Ispk)
                {
                    society = m_Caster.GetValueT<Country>("Country", Country.Country_Num);
                    if (Country.Country_YuLiu5 == society)
                    {
                        return true;
                    }
                    return entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) != m_Caster.GetValueT<Country>("Country", Country.Country_Num);
                }
                return entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) == m_Caster.GetValueT<Country>("Country", Country.Country_Num);
            }
        }

        // From here only entities carrying NpcBaseComponent can match: a known NPC row that is not
        // tab-selectable or shares the caster's Country is rejected, and an NPC entity then needs
        // one of the monster-class bits in m_TargetsFlag.
        NpcProperty npcProperty = null;
        if (null != entity.GetComponent<NpcBaseComponent>())
        {
            npcProperty = RCD.NpcProperty((int)entity.GetValueT<uint>("LogicID", 0));
            if (npcProperty != null)
            {
                if (npcProperty.IsTabSelectable == 0)
                {
                    return false;
                }
                if (entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) == m_Caster.GetValueT<Country>("Country", Country.Country_Num))
                {
                    return false;
                }
            }
            if (SceneEntryType.SceneEntry_NPC == entry_type)
            {
                uint checker = 64u | (uint)TargetsType.TargetsType_Elite_Monster;
                checker |= (uint)TargetsType.TargetsType_World_Boss;
                if (0 != (checker & m_TargetsFlag))
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Per-entity callback for ForeachEntities; it always returns true so iteration covers every
    /// entity, and it only appends to m_TargetInfos and m_AutoLockList.
    /// </summary>
    private bool ForeachEntityExec_CollectEntityInDistance(EntityComponent entity)
    {
        // 检查目标的类型是否符合
        if (null == entity || false == CheckTargetFlag(entity))
        {
            return true;
        }

        // 不能选择不同阵营的目标
        if (entity.gameObject.layer != m_Caster.gameObject.layer)
        {
            return true;
        }

        TargetInfo info = new TargetInfo();
        info.target = entity.EntityID;

        // Distance and angle are measured from the release centre, while the facing is the
        // caster's and bvDist is edge-to-edge from the caster, so with a self-offset centre these
        // refer to different points.
        Vector3 self2Dest = entity.transform.position - m_ReleaseCenter;
        Vector3 selffacing = m_Caster.transform.forward;
        float dist = self2Dest.magnitude;
        float bvDist = 0.01f * getSkillBvDist(m_Caster, entity);
        SkillRangeType rangeType = (SkillRangeType)m_SkillData.RangeType;
        float range = (float)m_SkillData.Range / 100f;

        float targetAngle = Vector3.Angle(selffacing, self2Dest);
        info.angle = targetAngle;
        info.dist = dist;

        // A candidate closer than 0.1 to the release centre is accepted without the range, shape
        // or auto-lock checks, and its attack_count stays 0.
        if (dist < 0.1f)
        {  
            // 距离小于某个值的，直接作为目标
            m_TargetInfos.Add(info);
            return true;
        }

        if(AttackCountList != null)
            AttackCountList.TryGetValue(info.target, out info.attack_count);

        // Auto Lock List
        if (SkillCastAutoLockMode.None != m_AutoLockMode)
        {
            // Auto-lock candidates: within 1 unit the allowed angle doubles (a lock angle of 30
            // accepts up to 60), otherwise the target must be inside both the lock distance and
            // the lock angle.
            if (dist < 1f && m_AutoLockAngle < 90f)
            {
                // 贴身目标，只要角度小于锁定角度的2倍，则进行锁定
                if (targetAngle < m_AutoLockAngle * 2f)
                {
                    m_AutoLockList.Add(info);
                }
            }
            else if (dist < m_AutoLockDist && targetAngle < m_AutoLockAngle)
            {
                m_AutoLockList.Add(info);
            }
        }

        { // 释放目标
            // The release range uses the edge-to-edge distance and is inclusive at both ends.
            if (!(bvDist >= m_MinDist && bvDist <= m_MaxDist))
            {
                // 距离不对
                return true;
            }

            switch (rangeType)
            {
                // Each sector case compares the angle off the caster's facing with a half-angle:
                // 45 here, UnselectTargetAdjustAngle (30) for Sector_30, 60 for Sector_60 and 90
                // for HalfCircle.
                case SkillRangeType.SkillRangeType_Sector: // 有一个角度范围的告诉判断, 这里暂时写死90度
                    {
                        if (targetAngle >= 45)
                        {
                            return true;
                        }
                        break;
                    }
                case SkillRangeType.SkillRangeType_Sector_30:
                    {
                        if (targetAngle >= UnselectTargetAdjustAngle)
                        {
                            return true;
                        }
                        break;
                    }
                case SkillRangeType.SkillRangeType_Sector_60:
                    {
                        if (targetAngle >= 60)
                        {
                            return true;
                        }
                        break;
                    }
                case SkillRangeType.SkillRangeType_HalfCircle:
                    {
                        if (targetAngle >= 90)
                        {
                            return true;
                        }
                        break;
                    }
                case SkillRangeType.SkillRangeType_Line:
                    {
                        if (targetAngle >= 90)
                        {
                            return true;
                        }
                        // Line skills accept only targets ahead whose perpendicular offset is
                        // within half the range: dist 4 at 30 degrees gives an offset of 2, so
                        // Range 300 (half-width 1.5) rejects it.
                        float linesaLength = dist * Mathf.Sin(MathTools.AngleToRadian(targetAngle));
                        if (linesaLength > 0.5 * range)
                        {
                            return true;
                        }
                        break;
                    }
                case SkillRangeType.SkillRangeType_BidirectionalLine:
                    {
                        // The bidirectional line skips the ahead check; Vector3.Angle lies between
                        // 0 and 180, so the sine is never negative.
                        float linesaLength = dist * Mathf.Sin(MathTools.AngleToRadian(targetAngle));
                        if (Mathf.Abs(linesaLength) > 0.5 * range)
                        {
                            return true;
                        }
                        break;
                    }
                default:
                    break;
            }
            // Accepted targets are taken out of the auto-lock list, leaving it with lock
            // candidates that fell outside the release range or shape.
            m_TargetInfos.Add(info);
            m_AutoLockList.Remove(info);
        }
        return true; // continue
    }

    /// <summary>
    /// Sorts candidates by angle and copies up to TargetMaxNum ids into m_Targets, 0 meaning no
    /// limit; e.g. five candidates with TargetMaxNum 3 keep the three nearest the caster's facing.
    /// </summary>
    public void FilterTargetInfos()
    {
        m_Targets.Clear();
        if (m_TargetInfos.Count == 0)
        {
            return;
        }
        m_TargetInfos.Sort(TargetInfo.CompareTo_angle);
        int limit = Mathf.Min((int)m_SkillData.TargetMaxNum, m_TargetInfos.Count);
        if (m_SkillData.TargetMaxNum == 0)
        {
            limit = m_TargetInfos.Count;
        }
        for (int i = 0; i < limit; i++)
        {
            m_Targets.Add(m_TargetInfos[i].target);
        }
    }

    /*
     * 选择目标
     */
    public List<ulong> m_Targets = new List<ulong>();
    /// <summary>
    /// All three lists are cleared on every call, so targets from an earlier check never carry
    /// over.
    /// </summary>
    public bool CheckTarget()
    {
        // 按照服务器的算法找到目标
        m_Targets.Clear();
        m_TargetInfos.Clear();
        m_AutoLockList.Clear();
        SkillReleaseType type = (SkillReleaseType)m_SkillData.ReleaseType;
        switch (type)
        {
            case SkillReleaseType.SkillReleaseType_Self:
                {
                    EntityManager.Me.ForeachEntities(ForeachEntityExec_CollectEntityInDistance);
                    FilterTargetInfos();
                    m_MainTarget = m_Caster.EntityID;
                    return true;
                }

            // The main target is the first entry after the angle sort, the one nearest the
            // caster's facing.
            case SkillReleaseType.SkillReleaseType_Target:
                {
                    EntityManager.Me.ForeachEntities(ForeachEntityExec_CollectEntityInDistance);
                    FilterTargetInfos();
                    if (m_Targets.Count == 0)
                    {
                        // 目标技能无目标情况，返回
                        if (m_Caster.IsMainPlayer)
                        {
                            //
                            // 主角的目标技能无选择，则直接发送到服务器，
                            // 这样让施法角度搜索友军、怪物、npc
                            //
                            return true;
                        }
                        // Only casters other than the main player fail here when nothing is found.
                        return false;
                    }
                    m_MainTarget = m_Targets[0]; // first target as main target
                    return true;
                }

            // Grid skills collect no entities, so m_Targets stays empty.
            case SkillReleaseType.SkillReleaseType_Grid:
                {
                    // 寻找方向，然后判断区域
                    m_MainTarget = 0;
                    return true;
                }

            case SkillReleaseType.SkillReleaseType_Front:
                {
                    EntityManager.Me.ForeachEntities(ForeachEntityExec_CollectEntityInDistance);
                    FilterTargetInfos();
                    m_MainTarget = 0;
                    return true;
                }
            default:
                break;
        }
        // Unknown release types pass with empty target lists.
        return true;
    }

    /*
     * 检查角色当前状态是否可以释放技能
     */
    public bool CheckStatus()
    {
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            return true;
        }
        // 目前还没有区分角色可以与不可以放技能的状态设计
        return true;
    }

    /// <summary>
    /// Set by CheckProperties on failure; nothing in this class clears it, so it can still hold
    /// text from an earlier failure.
    /// </summary>
    public string InvalidMessage = "";

    /*
     * 自动锁定，当没有找到目标时候，
     */
    public ulong NoTargetAutoLock()
    {
        // Returns 0 when release targets exist, when the main player is dragging the joystick, or
        // when no lock candidate was collected; otherwise it returns the nearest candidate by
        // CompareTo_distance.
        if (m_Targets.Count > 0)
        {
            return 0;
        }
        if (m_Caster.IsMainPlayer && JoyStick.IsDraging)
        {
            return 0;
        }

        // 主要这里是在攻击的时候找目标用的，应该是玩家的攻击目标，而不是服务器给的英雄目标
        {
            if (m_AutoLockList.Count > 0)
            {
                m_AutoLockList.Sort(TargetInfo.CompareTo_distance);
                return m_AutoLockList[0].target;
            }
        }
        return 0;
    }

    public void SendToServer()
    {
        // The command starts from the skill row, the caster's current position and m_MapTargetPos
        // as the destination.
        NewAttackSkillClientCmd cmd = new NewAttackSkillClientCmd();
        cmd.skill_id = m_SkillData.id;
        cmd.skill_level = m_SkillData.Level;
        cmd.caster.FromEntityID(m_Caster.EntityID);
        cmd.caster_pos.XYZ = m_Caster.transform.position;
        cmd.des_pos.XYZ = m_MapTargetPos;
        {
            DateTime now = System.DateTime.Now;
			// Timestamp from the local wall-clock minute, second and millisecond: 12:34:56.789
			// gives 34*1000000 + 56*100000 + 789 = 39600789.
			cmd.time_stamp = (uint)(now.Minute * 1000000 + now.Second * 100000 + now.Millisecond);
        }
        // Skills without MainSkillHurt send no targets.
        if (!m_SkillData.MainSkillHurt)
        {
            m_Targets.Clear();
        }


        ulong wantAttackTarget = 0;
        MainPlayerSkillComponent skillComp = m_Caster.GetComponent<MainPlayerSkillComponent>();
        if (skillComp)
        {
            wantAttackTarget = skillComp.LastWantAttackTarget;
        }
        // If the target remembered from the previous cast is still among the targets, the
        // destination becomes that entity's position instead of the point ahead.
        if (0 != wantAttackTarget && m_Targets.Contains(wantAttackTarget))
        {
            cmd.des_pos.XYZ = EntityUtil.GetEntityPosition(wantAttackTarget);
        }
        cmd.SetTargets(m_Targets.ToArray());
        // Remembers the target nearest the caster's facing for the next cast's destination check.
        if (skillComp && m_Targets.Count > 0)
        {
            skillComp.LastWantAttackTarget = m_Targets[0];
        }
        // The cast runs locally through EntityClientSkillController in FirstBattle or when
        // ServerSingleInstance.GameInstance.Me exists; otherwise the command goes out over the
        // network.
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType ||
            ServerSingleInstance.GameInstance.Me!=null)
        {
            // 副本中使用
            EntityClientSkillController skillControl = m_Caster.GetComponent<EntityClientSkillController>();
            if (null != skillControl)
            {
                skillControl.CastSkillEx(cmd);
            }
        }
        else 
        {
            // 非副本中使用
            Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.NEW_ATTACK_SKILL_CLIENTCMD_CS, cmd);
        }
    }
}
