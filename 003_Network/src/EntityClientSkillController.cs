/*
 * Manages an entity's learned skills and the skill events they start on the client. Cast commands
 * come in through CastSkill or CastSkillEx, which may first learn or re-level the skill.
 * _cast_skill then runs checkCastSkill, reads the target and builds a SkillSpellEvent or
 * SpellEventNew, and the event's prepare() result decides success. Running events live in
 * m_SkillEventController, which is cleared on shutdown, death and relive. updateDoSkillTime
 * records the last cast for the shared cooldown and pre-touch checks, and the static canPk,
 * canHurt and canHate helpers decide hostility between two entities.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class EntityClientSkillController : EntityComponent
{
    /// <summary>
    /// Holds the running skill events, ticked every 200 ms; OnPreInit replaces it with a new
    /// controller using the same interval.
    /// </summary>
    protected SkillEventController m_SkillEventController = new SkillEventController(200);
    /// <summary>
    /// Event id of the current spell. The controller numbers events from 1, so 0 matches nothing
    /// and getCurrentSpell returns null until setCurrentSpell stores a live id.
    /// </summary>
    protected int m_CurrentSpellEventId;

    /// <summary>
    /// Holds at most one entry per skill id: addSkill removes an existing entry before adding a
    /// different level, and lookups return the first match.
    /// </summary>
    private List<EntitySkillData> m_SkillData = new List<EntitySkillData>();

    /// <summary>
    /// Real time in seconds of the last cast recorded by updateDoSkillTime; together with
    /// m_LastSkillExhibitTime it forms the shared cooldown window that checkSkillShareColdTime
    /// tests.
    /// </summary>
    protected float m_LastDoSkillTime;
    protected float m_LastSkillExhibitTime;
    /// <summary>
    /// Skill id of the last recorded cast, compared with PreTouchSkill by checkPreTouchSkill; 0
    /// after a reset.
    /// </summary>
    protected uint m_LastDoSkillId;

    /// <summary>
    /// Resets all skill state, so the component starts with no learned skills, no events and no
    /// cooldown history.
    /// </summary>
    public override void OnPreInit()
    {
        m_SkillEventController = new SkillEventController(200);
        m_CurrentSpellEventId = 0;
        m_LastDoSkillTime = 0;
        m_LastSkillExhibitTime = 0;
        m_LastDoSkillId = 0;
        m_SkillData.Clear();
    }

    public override void OnInit()
    {
        // Death and relive both route to OnEntityDie, so running skill events are killed on either
        // transition.
        RegisterEvent((int)EntityEvent.OnPlayerDie, OnEntityDie);
        RegisterEvent((int)EntityEvent.OnPlayerRelive, OnEntityDie);
    }

    public override void OnShutDown()
    {
        // Aborts every running event and stops the controller's timer before the learned skills
        // are forgotten.
        m_SkillEventController.killAllEvents();
        m_SkillData.Clear();
    }

    public void OnEntityDie(object arg)
    {
        m_SkillEventController.killAllEvents();
    }

    public float LastDoSkillTime {
        get { return m_LastDoSkillTime; }
    }

    public float LastExhibitTime {
        get { return m_LastSkillExhibitTime; }
    }

    /// <summary>
    /// Casts without checkCastSkill. It needs only a nonzero level, a table row for that id and
    /// level, and a target that reads successfully. If the skill is already learned, the learned
    /// data is used, whose level may differ from cmd.SkillLevel and whose property overrides apply;
    /// otherwise the event is built straight from the table entry.
    /// </summary>
    public bool ForceCastSkillNoCheck(global::AttackSkillClientCmd cmd)
    {
        if (cmd.SkillLevel == 0) {
            return false;
        }

        SkillEntry entry = (SkillEntry)RCD.SkillEntry(cmd.skill_id, cmd.SkillLevel);
        if (null == entry) {
            return false;
        }

        SpellCastTarget target = new SpellCastTarget();
        if (!target.read(cmd, this, entry)) {
            return false;
        }

        EntitySkillData sd = getSkill(cmd.skill_id);
        if (null != sd) {
            SkillSpellEvent evt = new SkillSpellEvent(sd, this, target);
            return evt.prepare();
        }
   
        SkillSpellEvent evt2 = new SkillSpellEvent(entry, this, target);
        return evt2.prepare();
    }

    /// <summary>
    /// A level of 0 casts the skill as already learned; any other level first learns the skill or
    /// switches it to that level through addSkill. addSkill drops the old entry before the table
    /// lookup, so a level with no table row leaves the skill unlearned and this cast then fails.
    /// </summary>
    public bool CastSkillEx(global::AttackSkillClientCmd cmd)
    {
        if (0 == cmd.SkillLevel) {
            return CastSkill(cmd);
        }

        addSkill(cmd.skill_id, cmd.SkillLevel);
        return CastSkill(cmd);
    }

    /// <summary>
    /// Reports only failures: a result of 1 is raised through OnAttackResultSkillClientCmd, and
    /// success raises nothing here. The reported key carries level 1 whatever level was cast.
    /// </summary>
    public bool CastSkill(global::AttackSkillClientCmd cmd)
    {
        if (!_cast_skill(cmd)) {
            AttackResultSkillClientCmd fast = new AttackResultSkillClientCmd();
            fast.caster = cmd.caster;
            fast.skill_key = new SkillKey() { id = cmd.skill_id, level = 1 };
            fast.result = 1;
            TriggerEvent((int)EntityEvent.OnAttackResultSkillClientCmd, fast);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Follows the same learning rule as the AttackSkillClientCmd overload; if the skill ends up
    /// unlearned, _cast_skill falls back to the dragon soul big skill.
    /// </summary>
    public bool CastSkillEx(global::NewAttackSkillClientCmd cmd)
    {
        if (0 == cmd.skill_level) {
            return CastSkill(cmd);
        }

        addSkill(cmd.skill_id, cmd.skill_level);
        return CastSkill(cmd);
    }

    /// <summary>
    /// Unlike the older command, this raises OnAttackResultSkillClientCmd on every attempt, with
    /// result 0 on success and 1 on failure; the key level is fixed at 1.
    /// </summary>
    public bool CastSkill(global::NewAttackSkillClientCmd cmd)
    {
        AttackResultSkillClientCmd fast = new AttackResultSkillClientCmd();
        fast.caster = cmd.caster;
        fast.skill_key = new SkillKey() { id = cmd.skill_id, level = 1 };
        bool bResult = false;
        bResult = _cast_skill(cmd);
        if(!bResult)
        {
            fast.result = 1;
        }
        else
        {
            fast.result = 0;
        }
        TriggerEvent((int)EntityEvent.OnAttackResultSkillClientCmd, fast);
        return bResult;
    }

    /// <summary>
    /// Applies a follow-up hit to a spell already running under this skill id. NPC casters need a
    /// SkillSpellEvent and other entities a SpellEventNew; a missing event, or one of the other
    /// type (the as cast yields null), returns false. Both branches filter targets and raise
    /// OnNewSubAttackSkillClientCmd before the effect is applied at des_pos.
    /// </summary>
    public bool CastSubSkill(global::NewSubAttackSkillClientCmd cmd)
    {
        if(SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(EntityID))
        {
            SkillSpellEvent spell = m_SkillEventController.getEventBySkillId((int)cmd.skill_id) as SkillSpellEvent;
            if (null == spell)
            {
                return false;
            }

            spell.filterSubSkillTartGet(cmd.target);
            TriggerEvent((int)EntityEvent.OnNewSubAttackSkillClientCmd, cmd);
            spell.castSubSkill(cmd.des_pos.XYZ);
        }
        else
        {
           SpellEventNew spell = m_SkillEventController.getEventBySkillId((int)cmd.skill_id) as SpellEventNew;
            if (null == spell) {
                return false;
            }

            spell.setEffectIDAndTimeStamp(cmd.effect_id, cmd.time_stamp);
            spell.filterTarget(cmd.target);
            TriggerEvent((int)EntityEvent.OnNewSubAttackSkillClientCmd, cmd);
            spell.implyResult(cmd.des_pos.XYZ);
        }

        return true;
    }

    /// <summary>
    /// Fallback for a new-style command naming a skill the entity has not learned. It requires a
    /// dragon soul component whose big skill is valid, and it disables that big skill before
    /// resolving the tables, so the big skill is used up even when no DragonSkill or SkillEntry row
    /// is found. The SkillEntry id is picked from the DragonSkill row by the current soul's group,
    /// and the event gets an empty SpellCastTarget.
    /// </summary>
    private bool CheckCastDragonSoulBigSkill(global::NewAttackSkillClientCmd cmd)
    {
        GamePlayerDragonSoulComponent dragonSoulComponent = this.GetComponent<GamePlayerDragonSoulComponent>();
        if (null == dragonSoulComponent || false == dragonSoulComponent.IsBigSkillValid())
        {
            return false;
        }

        dragonSoulComponent.disableBigSkill();
        GameDragonSoul soul = dragonSoulComponent.getCurDragonSoul();
        DragonSkill skill = RCD.DragonSkill(soul.m_Data.big_skill.id, soul.m_Data.big_skill.level);
        if(null != skill)
        {
            SkillEntry entry = RCD.SkillEntry(skill[soul.m_Entry.Group], skill.Level);
            if(null != entry)
            {
                SpellCastTarget target = new SpellCastTarget();

                SkillSpellEvent skillSpellEvent = new SkillSpellEvent(entry, GetComponent<EntityClientSkillController>(), target);
                return skillSpellEvent.prepare();
            }
        }

        return false;
    }

    /// <summary>
    /// Needs a learned skill, then runs checkCastSkill with target 0 and the command's destination,
    /// reads the target from the command and builds a SkillSpellEvent; any failing step returns
    /// false before an event exists.
    /// </summary>
    private bool _cast_skill(global::AttackSkillClientCmd cmd)
    {
        EntitySkillData skillData = getSkill(cmd.skill_id);
        if (null == skillData)
        {
            return false;
        }

        if (!checkCanUseSkill(cmd.skill_id))
        {
            return false;
        }

        if (!checkCastSkill(0, cmd.des_pos.XYZ, skillData)) {
            return false;
        }

        SpellCastTarget target = new SpellCastTarget();
        if (!target.read(cmd, this, skillData.m_Entry))
        {
            return false;
        }

        SkillSpellEvent evt = new SkillSpellEvent(skillData, this, target);
        return evt.prepare();
    }

    /// <summary>
    /// Same pipeline for the new command, except that an unlearned skill falls back to the dragon
    /// soul big skill and the event is a SpellEventNew.
    /// </summary>
    private bool _cast_skill(global::NewAttackSkillClientCmd cmd)
    {
        EntitySkillData skillData = getSkill(cmd.skill_id);
        if(null == skillData)
        {
            return CheckCastDragonSoulBigSkill(cmd);
        }

        if (!checkCanUseSkill(cmd.skill_id)) {
            return false;
        }

        if (!checkCastSkill(0, cmd.des_pos.XYZ, skillData)) {
            return false;
        }

        SpellCastTarget target = new SpellCastTarget();
        if (!target.read(cmd, this, skillData.m_Entry)) {
            return false;
        }

        SpellEventNew evt = new SpellEventNew(skillData, this, target);
        evt.filterTarget(cmd.target);
        // Raised after every check passes but before prepare, so listeners see the cast even when
        // prepare then returns false.
        TriggerEvent((int)EntityEvent.OnNewAttackSkillClientCmd, cmd);
        return evt.prepare();
    }

    /* 这里只是为了服务器的 接口统一， 客户端一定是一样的， 如果修改了这里， 则客户端也需要一致修改 */
    public bool checkCanUseSkill(ushort skill_id)
    {
        return true;
    }

    /// <summary>
    /// Returns the "IsCanFight" value, which is true when unset; checkCastSkill and canPk treat
    /// false as unable to fight.
    /// </summary>
    public bool isCanNotFight()
    {
        bool bCanFight = GetValueT<bool>("IsCanFight", true);
        return bCanFight;
    }

    /// <summary>
    /// Checks run in this order: fight flag, entity state, battle status, weapon limit, blocked
    /// special skills, rage, shared cooldown, pre-touch chain, own cooldown, buff preconditions and
    /// movement. Self-release skills stop there. Other skills also need a clear path when LogicType
    /// is 1; when target resolves to an entity, they need a distance within [DistanceNear,
    /// DistanceFar], the facing and behind rules, and checkCastEntity.
    /// </summary>
    public bool checkCastSkill(UInt64 target, Vector3 des_pos, EntitySkillData skill)
    {
        if(false == isCanNotFight())
        {
            return false;
        }

        if(HasEntityState(0x1))
        {
            return false;
        }

        if(skill.m_Entry.NeedNoBattleStatus && HasBoolState(StateBoolType.StateBoolType_Battle))
        {/* 需要脱离战斗状态， 但是却处于战斗状态中*/
            return false;
        }

        if(false == checkSkillLimitWeapon(skill))
        {
            return false;
        }

        // Skills whose mutex state the caster holds are blocked while the cannot-use-skill state
        // is set; other skills ignore that state.
        if(HasBoolState(StateBoolType.StateBoolType_CannotUseSkill) && skill.isSpecialSkill())
        {
            return false;
        }

        // The rage cost comes from getPropValue, so overrides apply. A cost of 30 with 20 rage
        // fails, a missing Rage value counts as 0, and only the main player gets the chat notice.
        int rageCost = skill.getPropValue(SkillProp.Prop_RageCost_Value);
        if (0 < rageCost)
        {
            if (rageCost > GetValueT<uint>("Rage", 0u))
            {
                if (IsMainPlayer)
                {
                    ChatManager.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("System_RageNotEnough"));
                }
                return false;
            }
        }

        if(false == checkSkillShareColdTime())
        {
            return false;
        }

        if(false == checkPreTouchSkill(skill))
        {
            return false;
        }

        // The main player skips the per-skill cooldown here; other entities must pass
        // checkColdTime.
        if(false == this.IsMainPlayer && false == skill.checkColdTime())
        {
            return false;
        }

        if(false == skill.checkPreStatus())
        {
            return false;
        }

        if(false == skill.m_Entry.CanMoveUse && isMoving())
        {
            return false;
        }

        // Self-release skills skip the path, distance, facing and target checks that follow.
        if(1 == skill.m_Entry.ReleaseType) /* self */
        {
            return true;
        }

        if(1 == skill.m_Entry.LogicType && false == checkSkillLogicPath(des_pos))
        {
            return false;
        }

        EntityBaseComponent targetEntityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(target);
        if(null != targetEntityComponent)
        {
            uint distance = EntitySkillCastProcesser.getSkillBvDist(this, targetEntityComponent);
            // With DistanceNear 2 and DistanceFar 10, distances 2 through 10 pass, while 1 or 11
            // fail.
            if (distance > skill.m_Entry.DistanceFar)
            {
                return false;
            }

            if(distance < skill.m_Entry.DistanceNear)
            {
                return false;
            }

            if(skill.m_Entry.NeedFaceTarget && false == checkFaceDest(targetEntityComponent.transform.position))
            {
                return false;
            }

            if(skill.m_Entry.NeedBehindTarget && false == checkBehindTarget(targetEntityComponent))
            {
                return false;
            }
        }

        if(null != targetEntityComponent && false == skill.checkCastEntity(targetEntityComponent))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts des_pos when the NavMesh path from the entity is not partial and has at most two
    /// corners, meaning it has no bend between the start and end points.
    /// </summary>
    public bool checkSkillLogicPath(Vector3 des_pos)
    {
        NavMeshPath path = new NavMeshPath();
        NavMesh.CalculatePath(this.transform.position, des_pos, NavMesh.AllAreas, path);
        return NavMeshPathStatus.PathPartial != path.status && 2 >= path.corners.Length;
    }

    /// <summary>
    /// Accepts every skill; checkCastSkill calls it as the weapon-restriction step.
    /// </summary>
    public bool checkSkillLimitWeapon(EntitySkillData entry)
    {
        return true;
    }

    public bool checkFaceDest(Vector3 des)
    {
        return false;
    }

    public bool checkBehindTarget(EntityComponent target)
    {
        return false;
    }

    /// <summary>
    /// Learns a skill or changes its level. The same level returns the existing entry untouched,
    /// keeping its overrides and cooldown. A different level discards the old entry first and
    /// builds a new one from the table. Returns null when the table has no row for the id and
    /// level.
    /// </summary>
    public EntitySkillData addSkill(ushort skill_id, ushort skill_level)
    {
        EntitySkillData old = getSkill(skill_id);
        if (null != old)
        {
            if(old.m_Skill.level == skill_level)
            {
                return old;
            }

            m_SkillData.Remove(old);
        }

        SkillEntry skillEntry = (SkillEntry)RCD.SkillEntry(skill_id, skill_level);
        if (null == skillEntry) {
            return null;
        }

        old = new EntitySkillData(skillEntry, this);
        m_SkillData.Add(old);
        return old;
    }

    public EntitySkillData getSkill(ushort skillid)
    {
        foreach (EntitySkillData ed in m_SkillData) {
            if (ed.m_Skill.id == skillid) {
                return ed;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches id and level together, so it returns null when the skill is learned at another
    /// level.
    /// </summary>
    public EntitySkillData getSkill(ushort skill_id, ushort skill_level)
    {
        foreach(EntitySkillData ed in m_SkillData)
        {
            if(ed.m_Skill.id == skill_id && ed.m_Skill.level == skill_level)
            {
                return ed;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the removed entry, or null when the skill was not learned.
    /// </summary>
    public EntitySkillData removeSkill(ushort skill_id)
    {
        EntitySkillData skillData = getSkill(skill_id);
        if (null != skillData) {
            m_SkillData.Remove(skillData);
        }

        return skillData;
    }

    /// <summary>
    /// The controller gives the event an id and starts its timer; an event it already holds keeps
    /// its id.
    /// </summary>
    public int addEvent(SkillEventBase evt)
    {
        return m_SkillEventController.addEvent(evt);
    }

    public SkillEventBase getEventByEventId(int event_id)
    {
        return m_SkillEventController.getEventByEventId(event_id);
    }

    public SkillEventBase getEventBySkillId(int skill_id)
    {
        return m_SkillEventController.getEventBySkillId(skill_id);
    }

    public SkillEventBase getCurrentSpell()
    {
        return getEventByEventId(m_CurrentSpellEventId);
    }

    public void setCurrentSpell(int event_id)
    {
        m_CurrentSpellEventId = event_id;
    }

    /* @brief handle the skill's time stamp */
    public void updateDoSkillTime(uint shared_cold_time, uint skill_id)
    {
        // shared_cold_time is in milliseconds and is stored as seconds: 1500 becomes a 1.5 s
        // window starting now, which checkSkillShareColdTime enforces for entities other than
        // players.
        m_LastDoSkillId = skill_id;
        m_LastDoSkillTime = Time.realtimeSinceStartup;
        m_LastSkillExhibitTime = ((float)(shared_cold_time)) / 1000;
    }

    /// <summary>
    /// Clears the shared cooldown window and the pre-touch history, so the next cast passes both
    /// checks unless its entry names a pre-touch skill.
    /// </summary>
    public void clearDoSkillTime()
    {
        m_LastDoSkillTime = 0.0f;
        m_LastSkillExhibitTime = 0.0f;
        m_LastDoSkillId = 0;
    }

    /* @brief if the time is adequate to cast next skill */
    public bool checkSkillShareColdTime()
    {
        // Players always pass. Others pass only once real time exceeds the last cast time plus its
        // window: a cast at 10.0 s with a 1.5 s window blocks until after 11.5 s.
        SceneEntryType entityType = EntityUtil.GetEntityType(EntityID);
        if (SceneEntryType.SceneEntry_Player == entityType)
        {/* player is special whose skill time cd is most by skill so this check is no need to player  unless stop */
            return true;
        }

        if(m_LastDoSkillTime + m_LastSkillExhibitTime < Time.realtimeSinceStartup)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// PreTouchSkill 0 means no chain is required. Otherwise the skill is castable only right after
    /// the named one; for example, PreTouchSkill 101 passes only while the last recorded cast is
    /// 101.
    /// </summary>
    public bool checkPreTouchSkill(EntitySkillData skill)
    {
        if (0 == skill.m_Entry.PreTouchSkill)
        {
            return true;
        }

        return skill.m_Entry.PreTouchSkill == m_LastDoSkillId;
    }

    /// <summary>
    /// Counts as moving only when the transform component reports movement and the 0x10000 move
    /// flag is absent; without that component the entity is treated as stationary.
    /// </summary>
    public bool isMoving()
    {
        EntityTransComponent trans = GetComponent<EntityTransComponent>();
        bool bMoving = false;
        if(null != trans)
        {
            bMoving = trans.IsMoving;
        }
        return bMoving && false == EntityUtil.HasMoveFlag(this, 0x10000);
    }

    /// <summary>
    /// Both entities must exist, lack entity state 0x1, be able to fight and not share an NPC team,
    /// and quest, function or resource NPC casters never qualify. Passing all of these defers to
    /// canHurt.
    /// </summary>
    public static bool canPk(EntityComponent caster, EntityComponent target)
    {
        if(null == caster || null == target)
        {
            return false;
        }

        if(caster.HasEntityState(0x1) || target.HasEntityState(1))
        {
            return false;
        }

        // A missing NpcType reads as NpcType_MAX, which none of the excluded types match.
        NpcType npcType = caster.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
        if (NpcType.NpcType_Quest == npcType || NpcType.NpcType_Func == npcType || NpcType.NpcType_Resource == npcType)
        {
            return false;
        }

        if(caster.GetValueT<bool>("IsCanFight", true) == false || target.GetValueT<bool>("IsCanFight", true) == false)
        {
            return false;
        }

        if(ServerSingleInstance.GameNpcTeam.isSameTeam(caster, target))
        {
            return false;
        }

        return canHurt(caster, target);
    }

    /// <summary>
    /// Returns false when both sides share a country, which includes two entities without one since
    /// both read Country_Num, or when either is the other's master; every other path returns true.
    /// </summary>
    public static bool canHurt(EntityComponent caster, EntityComponent target)
    {
        if(null == caster || null == target)
        {
            return false;
        }

        Country casterCountry = caster.GetValueT<Country>("Country", Country.Country_Num);
        Country targetCountry = target.GetValueT<Country>("Country", Country.Country_Num);
        if(casterCountry == targetCountry)
        {
            return false;
        }

        UInt64 casterMasterId   = caster.GetValueT<UInt64>("Master", 0ul);
        UInt64 targetMasterId   = target.GetValueT<UInt64>("Master", 0ul);
        if (casterMasterId == target.EntityID || targetMasterId == caster.EntityID)
        {
            return false;
        }

        if(0 != casterMasterId && canHurt(EntityManager.Me.GetEntityComponent<EntityComponent>(casterMasterId), target))
        {
            return true;
        }

        if(0 != targetMasterId && canHurt(caster, EntityManager.Me.GetEntityComponent<EntityComponent>(targetMasterId)))
        {
            return true;
        }

        return true;
    }
    /* @brief npc hate the target or not*/
    public static bool canHate(EntityComponent caster, EntityComponent target)
    {
        // NPC casters are limited by their own ThreatView, and also by the target's when the
        // target is an NPC; a ThreatView of 15 rejects a target 16 units away. Other casters skip
        // the range test, and every case then needs canPk.
        if(null == caster || null == target)
        {
            return false;
        }

        float distance = Vector3.Distance(caster.transform.position, target.transform.position);
        EntityEnemyManagerComponent casterEnemyManager = caster.GetComponent<EntityEnemyManagerComponent>();
        EntityEnemyManagerComponent targetEnemyManager = target.GetComponent<EntityEnemyManagerComponent>();

        /* 怪物的场景使用仇恨范围， 玩家的场景选取效果范围 */
        if(SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(caster.EntityID))
        {
            if (distance > casterEnemyManager.ThreatView)
            {
                return false;
            }

            if(SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(target.EntityID)
                && distance > targetEnemyManager.ThreatView)
            {
                return false;
            }
        }

        return canPk(caster, target);
    }
}
