/*
 * Finds targets for a sub-skill agent and reports hits to the caster. Init loads the skill and
 * sub-skill tables for the agent's skill and records the start time. OnTick, called by its owner,
 * keeps the agent alive through a delay, an active window and a one-second tail. While the window
 * is open, CollectTargetAndAttack walks every entity through the flag, layer and range filters and
 * sends an attack command listing the matches. Range is tested from m_CurrentPos along m_Forward,
 * using either the skill's own range rules or the sub-skill's shapes, some of which grow over
 * time. The agent can be destroyed once enough collections have been made.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;

//搜寻副技能目标的组件
public class SubSkillTargetCollector
{
    /// <summary>
    /// m_AgentInfo must be assigned before Init, because it is read immediately. All later timings
    /// are measured from m_StartTime, set here.
    /// </summary>
    virtual public bool Init(EntitySubSkillComponent compSubSkill)
    {
        m_StartTime = Time.realtimeSinceStartup;
        m_SubSkillType = RCD.SubSkillType( m_AgentInfo.SubSkillTypeId );
        m_Caster = compSubSkill;
        m_SkillEntry = RCD.SkillEntry(m_AgentInfo.m_SkillId);
        // For the uint.MaxValue skill id, a skill entry is built in code with RangeType 2 and a
        // ContinusTime of 15000 ms, which is 15 s, instead of using the table entry.
        if (uint.MaxValue == m_AgentInfo.m_SkillId)
        {
            m_SkillEntry = new SkillEntry();
            m_SkillEntry.RangeType = 2;
            m_SkillEntry.Distance = "0=2000";
            m_SkillEntry.ContinusTime = 15000;
        }

        if (null == m_SkillEntry)
        {
            return false;
        }

        m_TargetsFlag = m_SkillEntry.Targets;

        // Fails when either table lookup is missing, so OnTick can assume both entries exist.
        return null != m_SubSkillType;
    }
    /// <summary>
    /// Returns false only when there is no agent info or the active window plus a one-second tail
    /// has passed. Example: with DelayTime 500 and ContinusTime 3000, nothing is collected for 0.5
    /// s, collection runs until 3 s, the agent idles until 4 s, and after that this returns false.
    /// </summary>
    virtual public bool OnTick()
    {
        if ( m_AgentInfo == null )
        {
            return false;
        }

        float fCurrentTime = Time.realtimeSinceStartup;
        if ( fCurrentTime < m_StartTime + m_SubSkillType.DelayTime / 1000.0f )
        {
            return true;
        }

        if (fCurrentTime > m_StartTime + m_SkillEntry.ContinusTime / 1000.0f)
        {
            if (fCurrentTime > m_StartTime + (m_SkillEntry.ContinusTime / 1000.0f + 1.0f))
            {
                return false;
            }

            //技能已经持续完成了，但是动画可能没放完，这里多持续1s
            return true;
        }

        // A CollectCount of 0 means no limit. Once the limit is reached, the agent stays alive but
        // stops collecting.
        if ( m_SubSkillType.CollectCount != 0
          && m_CollectedCount >= m_SubSkillType.CollectCount )
        {
            return true;
        }

        CollectTargetAndAttack();
        return true;
    }
    /// <summary>
    /// Destroys the agent through the caster only if the agent info asks for it.
    /// </summary>
    virtual public void ShutDown()
    {
        if (m_AgentInfo.DestroyWhenTargetCollectFinish)
        {
            m_Caster.DestroySubSkillAgent( m_AgentInfo.SubSkillAgentId, m_AgentInfo.SubSkillStampId );
        }
    }

    //搜索目标，如果搜索到了，就开始攻击
    virtual public void CollectTargetAndAttack()
    {
        // The previous targets are copied before the interval check, because m_Targets is cleared
        // below and that copy is needed to restore it.
        List<ulong> oldTargets = new List<ulong>(m_Targets);

        //检查搜寻的时间间隔
        if ( 0 != m_SubSkillType.CollectInterval)
        {
            float fNow = Time.realtimeSinceStartup;
            if (fNow < m_lastCollectTime + m_SubSkillType.CollectInterval / 1000.0f)
            {
                return;
            }
        }

        //开始搜集
        m_Targets.Clear();

        m_lastCollectTime = Time.realtimeSinceStartup;

        EntityManager.Me.ForeachEntities( CollectTargetForeachExec );

        // With no interval, entities hit in earlier passes are dropped, so each entity is sent at
        // most once for the agent's lifetime.
        if (0 == m_SubSkillType.CollectInterval)
        {
            m_Targets.RemoveAll((System.Predicate<ulong>)((ulong id) =>
            {
                return oldTargets.Contains(id);
            }));
        }

        //如果没有收集到任何目标，则不用发攻击命令
        if ( 0 == m_SubSkillType.CollectInterval && m_Targets.Count <= 0)
        {
            return;
        }

        NewSubAttackSkillClientCmd attackCmd = new NewSubAttackSkillClientCmd();
        SkillKey skillKey = new SkillKey();
        skillKey.hash_key = m_AgentInfo.m_SkillId;
        attackCmd.skill_id = skillKey.id;
        attackCmd.des_pos.XYZ = m_CurrentPos;
        attackCmd.time_stamp = m_AgentInfo.SubSkillStampId;
        attackCmd.effect_id = (uint)m_AgentInfo.SubSkillAgentId;
        attackCmd.SetTargets( m_Targets.ToArray() );

        //向服务器发送攻击伤害命令，如果服务器认可这种伤害，则在指定的时间，会有伤害播放
        if(m_Caster.SendSubSkillAttackCommand( attackCmd ))
        {
            if(CanDestroySubSkillAgent())
            {
                //搜集完成了，删除自己
                m_Caster.DestroySubSkillAgent(m_AgentInfo.SubSkillAgentId, m_AgentInfo.SubSkillStampId);
            }
        }

        // Each pass that reaches this point counts toward CollectCount, whether or not the server
        // accepted the command.
        ++m_CollectedCount;

        if (0 == m_SubSkillType.CollectInterval)
        {
            // The earlier targets are added back, so in no-interval mode m_Targets holds every
            // entity hit so far.
            m_Targets.AddRange(oldTargets);
        }
    }

    /// <summary>
    /// All four conditions must hold: destroy-on-collect is enabled, the count is limited, the
    /// limit is reached, and the agent info allows destruction.
    /// </summary>
    virtual public bool CanDestroySubSkillAgent()
    {
        return m_SubSkillType.CollectedDestroy != 0
            && m_SubSkillType.CollectCount != 0
            && m_CollectedCount >= m_SubSkillType.CollectCount
            && m_AgentInfo.DestroyWhenTargetCollectFinish;
    }

    //用于遍历整个位面的entity，来搜索收集目标的函数
    protected virtual bool CollectTargetForeachExec( EntityComponent entity )
    {
        if (null == entity || !CheckTargetFlag(entity) )
        {
            return true;
        }

        // Entities on a different GameObject layer from the caster are skipped before the range
        // check.
        if (entity.gameObject.layer != m_Caster.gameObject.layer)
        {
            return true;
        }

        //检查是否在计算范围内
        if ( CheckTargetInRange( entity ) )
        {
            m_Targets.Add(entity.EntityID);
        }

        return true;
    }

    //检查目标是否符合副技能计算的flag
    protected virtual bool CheckTargetFlag( EntityComponent entity )
    {
        
        //死亡的玩家不适用副技能
        if (entity.HasEntityState(1))
        {
            return false;
        }

        //是否施法者
        if ( (1 & m_TargetsFlag) != 0 && entity.EntityID == m_Caster.EntityID)
        {//攻击自己
            return true;
        }

        if (uint.MaxValue == m_AgentInfo.m_SkillId && 20000000001 == entity.EntityID)
        {
            return true;
        }

        SceneEntryType eEntType = EntityUtil.GetEntityType(entity.EntityID);
        // With Ispk set, only players of a different country than the caster match; otherwise only
        // players of the same country match.
        if ((2 & m_TargetsFlag) != 0  && (SceneEntryType.SceneEntry_Player) == eEntType && entity.EntityID != m_Caster.EntityID )
        {//攻击玩家
            if (m_SkillEntry.Ispk)
            {
                return entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) != m_Caster.GetValueT<Country>("Country", Country.Country_Num);
            }
            else
            {
                return entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) == m_Caster.GetValueT<Country>("Country", Country.Country_Num);
            }
        }

        NpcProperty pNpcProp = null;
        // This filter applies to every NPC before the NPC flag bits are tested: NPCs that cannot
        // be tab-selected, or that share the caster's country, are rejected.
        if(null != entity.GetComponent<NpcBaseComponent>())
        {//攻击的是NPC
            pNpcProp = RCD.NpcProperty((int)entity.GetValueT<uint>("LogicID", 0u));
            //只能选择可选中的NPC
            if (0 == pNpcProp.IsTabSelectable)
                return false;

            //不能是自己阵营的NPC
            if (entity.GetValueT<Country>("Country", Country.Country_MapDefaultCamp) == m_Caster.GetValueT<Country>("Country", Country.Country_Num))
                return false;
        }

        // Bits 64, 8, 32 and 128 are tested the same way here: each accepts an entity with an NPC
        // component only when its id also resolves to the NPC entry type.
        if((64 & m_TargetsFlag) != 0 && null != entity.GetComponent<NpcBaseComponent>())
        {//攻击可攻击敌对NPC
            if (SceneEntryType.SceneEntry_NPC != eEntType)
                return false;

            return true;
        }

        if((8 & m_TargetsFlag) != 0 && null != entity.GetComponent<NpcBaseComponent>())
        {
            if (SceneEntryType.SceneEntry_NPC != eEntType)
               return false;

            return true;
        }
        
        if((32 & m_TargetsFlag) != 0 && null != entity.GetComponent<NpcBaseComponent>())
        {
            if (SceneEntryType.SceneEntry_NPC != eEntType)
               return false;

            return true;
        }

        if((128 & m_TargetsFlag) != 0 && null != entity.GetComponent<NpcBaseComponent>())
        {
            if (SceneEntryType.SceneEntry_NPC != eEntType)
               return false;

            return true;
        }

        return false;
    }

    //检查目标是否在范围中
    //check是否在半径范围内
    protected virtual bool CheckTargetInRangeUseSkillRange( EntityComponent entity )
    {
        Vector3 distanceVec = entity.transform.position - m_CurrentPos;
        int distance = (int)(distanceVec.magnitude * 100);
        if ( distance < m_SkillEntry.DistanceNear || distance > m_SkillEntry.DistanceFar)
        {
            return false;
        }

        SkillRangeType rangeType = (SkillRangeType)(int)m_SkillEntry.RangeType;
        float fRange = (float)m_SkillEntry.Range / 100.0f;
        Vector3 forward = m_Forward;
        float fAngle = Vector3.Angle(forward, distanceVec);
        switch (rangeType)
        {
            case SkillRangeType.SkillRangeType_Circle:
                return true;
            // Sector accepts targets less than 45 degrees off forward, a 90-degree cone.
            // HalfCircle accepts targets less than 90 degrees off forward.
            case SkillRangeType.SkillRangeType_Sector:
                if (fAngle >= 45.0f)
                {
                    return false;
                }
                return true;
            case SkillRangeType.SkillRangeType_HalfCircle:
                if (fAngle >= 90.0f)
                {
                    return false;
                }
                return true;
            case SkillRangeType.SkillRangeType_Line:
                {
                    if (fAngle >= 90.0f)
                    {
                        return false;
                    }
                    Vector3 projVec = Vector3.Project(distanceVec, forward);
                    // The perpendicular distance from the forward line is length times the sine of
                    // the angle. Example: a target 5 units away at 30 degrees is 2.5 off the line,
                    // which is inside a Range of 300 (3 units).
                    float fDistance = distanceVec.magnitude * Mathf.Sin(MathTools.AngleToRadian(fAngle));

                    if (fDistance > fRange)
                    {
                        return false;
                    }
                }
                return true;
            // Unlike Line, this case has no angle limit, so targets behind the origin count too.
            case SkillRangeType.SkillRangeType_BidirectionalLine:
                {
                    Vector3 projVec = Vector3.Project(distanceVec, forward);
                    float fDistance = distanceVec.magnitude * Mathf.Sin(MathTools.AngleToRadian(fAngle));
                    if (Mathf.Abs(fDistance) > fRange)
                    {
                        return false;
                    }
                }
                return true;
        }

        return true;
    }
    //使用副技能的数值进行range计算
    protected virtual bool CheckTargetInRangeUseSubSkillRange( EntityComponent entity )
    {
        Vector3 distanceVec = entity.transform.position - m_CurrentPos;
        Vector3 forward = m_Forward;
        float distance = distanceVec.magnitude;

        SubSkillTargetCollectType rangeType = (SubSkillTargetCollectType)(m_SubSkillType.RangeType);
        switch (rangeType)
        {
            case SubSkillTargetCollectType.Circle:
                return distance < m_SubSkillType.Radius / 100.0f;
            // The ring radius grows from 0 to Radius times ExpandMaxScale over ExpandTime and then
            // stays there. Example: Radius 500, scale 2 and ExpandTime 2 give a 5-unit radius
            // after 1 s; with ExpandWidth 50, hits fall between 4.5 and 5.5 units.
            case SubSkillTargetCollectType.CircleExpand:
                {
                    float disRadius = m_SubSkillType.Radius / 100.0f
                                       * Mathf.Clamp01(((Time.realtimeSinceStartup - m_StartTime) / m_SubSkillType.ExpandTime))
                                       * m_SubSkillType.ExpandMaxScale;
                    return distance >= disRadius - m_SubSkillType.ExpandWidth/100.0f
                        && distance <= disRadius + m_SubSkillType.ExpandWidth/100.0f;
                }
            case SubSkillTargetCollectType.Sector:
                {
                    // Length is used here as a half-angle in degrees from forward, not as a
                    // distance.
                    if (Vector3.Angle(forward, distanceVec.normalized) > m_SubSkillType.Length)
                    {
                        return false;
                    }
                    return distance < m_SubSkillType.Radius / 100.0f;
                }
            case SubSkillTargetCollectType.SectorExpand://Sector和CircleExpand的叠加
                {
                    if (Vector3.Angle(forward, distanceVec.normalized) > m_SubSkillType.Length)
                    {
                        return false;
                    }

                    float disRadius = m_SubSkillType.Radius / 100.0f
                                       * Mathf.Clamp01(((Time.realtimeSinceStartup - m_StartTime) / m_SubSkillType.ExpandTime))
                                       * m_SubSkillType.ExpandMaxScale;
                    return distance >= disRadius - m_SubSkillType.ExpandWidth / 100.0f
                        && distance <= disRadius + m_SubSkillType.ExpandWidth / 100.0f;
                }
            // The projection length is unsigned, so the box extends Length in front of and behind
            // the origin, with a half-width of Radius.
            case SubSkillTargetCollectType.Rectangle:
                {
                    Vector3 projVec = Vector3.Project(distanceVec, forward);
                    float projDis = projVec.magnitude;
                    if (projDis > m_SubSkillType.Length / 100.0f)
                    {
                        return false;
                    }
                    
                    float disUp = Mathf.Sqrt(distance * distance - projDis * projDis);//和前方向上的距离
                    return disUp <= m_SubSkillType.Radius / 100.0f;
                }
            case SubSkillTargetCollectType.RectangleExpand://Rectangle和CircleExpand的叠加
                {
                    Vector3 projVec = Vector3.Project(distanceVec, forward);
                    float projDis = projVec.magnitude;//在前方向上的距离
                    // The rectangle's far edge grows over ExpandTime like the expanding circle's
                    // radius. A target must be within ExpandWidth of that edge along forward and
                    // also within ExpandWidth of the growing sideways radius.
                    float maxLenth = m_SubSkillType.Length / 100.0f * Mathf.Clamp01(((Time.realtimeSinceStartup - m_StartTime) / m_SubSkillType.ExpandTime))
                                       * m_SubSkillType.ExpandMaxScale;

                    if (projDis < maxLenth - m_SubSkillType.ExpandWidth / 100.0f
                     || projDis > maxLenth + m_SubSkillType.ExpandWidth / 100.0f)
                    {
                        return false;
                    }

                    float disUp = Mathf.Sqrt(distance * distance - projDis * projDis);//和前方向上的距离
                    float disRadius = m_SubSkillType.Radius / 100.0f//发散圆的半径
                                       * Mathf.Clamp01(((Time.realtimeSinceStartup - m_StartTime) / m_SubSkillType.ExpandTime))
                                       * m_SubSkillType.ExpandMaxScale;
                    return disUp >= disRadius - m_SubSkillType.ExpandWidth / 100.0f
                        && disUp <= disRadius + m_SubSkillType.ExpandWidth / 100.0f;
                }

        }

        return false;
    }
    //检查目标是否在范围中
    protected virtual bool CheckTargetInRange(EntityComponent entity)
    {
        if (20 == m_SubSkillType.RangeType)
        {
            return CheckTargetInRangeUseSkillRange( entity );
        }

        return CheckTargetInRangeUseSubSkillRange(entity);
    }

    public SubSkillAgentInfo m_AgentInfo;
    public Vector3 m_StartPos = Vector3.zero;
    /// <summary>
    /// The collection origin and facing used by every range test; a default forward of +Z applies
    /// until it is assigned.
    /// </summary>
    public Vector3 m_CurrentPos = Vector3.zero;
    public Vector3 m_Forward = Vector3.forward;
    public float m_StartTime;
    public List<ulong> m_Targets = new List<ulong>();
    /// <summary>
    /// Number of completed collection passes, compared with CollectCount.
    /// </summary>
    public ushort m_CollectedCount = 0;
    public SkillEntry m_SkillEntry;
    public SubSkillType m_SubSkillType;
    public EntitySubSkillComponent m_Caster;
    public float m_lastCollectTime = 0.0f;
    /// <summary>
    /// Bit mask copied from the skill entry's Targets field in Init and tested by CheckTargetFlag.
    /// </summary>
    public uint m_TargetsFlag;
}
