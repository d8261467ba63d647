/*
 * Plays a skill on an entity and applies its timed side effects. PlaySkill sets the entity to
 * fight stance, marks it as using a skill and clears the previous skill's buffs. It then raises an
 * attack command event aimed ahead of the entity and applies the skill's self statuses as buffs. A
 * 100 ms global timer, registered while the component is enabled, ends the skill after a 2000 ms
 * countdown and expires buffs by real time. Expiring or clearing a buff raises a status-removal
 * event and destroys its summoned NPCs. onSkillPlayFinished subscribers are notified when the
 * skill animation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEntitySkillComponent : EntityComponent
{
    /// <summary>
    /// One applied status: its packed key, its real start time and duration in seconds, and up to
    /// three summoned entity ids, where 0 marks an empty slot.
    /// </summary>
    class BuffState
    {
        public uint statusKey;
        public float startTime;
        public float Time;
        public ulong[] summon = new ulong[3];
    }

    List<BuffState> m_cacheBuff = new List<BuffState>();
    /// <summary>
    /// Counter for the next summoned NPC id. Ids 7, 8 and 9 map to summon slots 0 to 2, and the
    /// counter goes back to 7 whenever all buffs are cleared.
    /// </summary>
    uint m_StartCommonId = 7;

    /// <summary>
    /// Countdown in milliseconds, reduced by 100 on each timer tick while ES_USEING_SKILL is set.
    /// </summary>
    float m_ClearTime = 0.0f;

    public delegate void SkillPlayFinished();

    SkillPlayFinished m_skillFinished;
    /// <summary>
    /// Records that listeners were already told the current skill finished, so shutdown does not
    /// notify them a second time.
    /// </summary>
    bool m_skillFinishedSend = false;
    public event SkillPlayFinished onSkillPlayFinished
    {
        add { m_skillFinished += value; }
        remove { m_skillFinished -= value; }
	}

    public override void OnInit()
    {
        m_skillFinished = null;
        m_skillFinishedSend = false;
        m_cacheBuff.Clear();
        m_StartCommonId = 7;
        //时间重置为0
        m_ClearTime = 0.0f;
        SetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.FightState);

        RegisterEvent((int)EntityEvent.EntitySpellAnimDeactived, OnEntitySpellAnimDeactived);
    }

    public override void OnShutDown()
    {
        m_skillFinished = null;
        m_skillFinishedSend = false;
        m_cacheBuff.Clear();
        m_StartCommonId = 7;
        //时间重置为0
        m_ClearTime = 0.0f;

        if (!m_skillFinishedSend)
        {
            if (null != m_skillFinished)
            {
                m_skillFinished();
            }
        }
        m_skillFinishedSend = true;
    }

    void OnEnable()
    {
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.1f, OnEntityTimer_100ms);
    }

    void OnDisable()
    {
        // Tolerates the global timer singleton being gone when the component is disabled.
        if (null != TSingletonX<UtilGlobalTimer>.Me)
        {
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnEntityTimer_100ms);
        }
    }


	public  void PlaySkill( SkillKey skill)
	{
		//默认进入战斗姿态
		SetValueT<PlayerWeaponState>( "WeaponState", PlayerWeaponState.FightState);

		//播放技能动画
        m_skillFinishedSend = false;
        SetEntityState(EntityStateIndex.ES_USEING_SKILL, true);
        // With 100 ms ticks the value reaches exactly 0 after 20 ticks, which is not below zero.
        // The skill therefore ends on the 21st tick, about 2.1 s, unless the animation-deactivated
        // event arrives first.
        m_ClearTime = 2000;
		
        //默认5米的距离
		float attack_distance = 5;
        SkillEntry entry = RCD.SkillEntry(skill.id, skill.level);
        if ( entry != null)
        {

            // Distance is read from the text after the first '='; for example, "d=3.5" gives 3.5
            // m. A failed parse leaves 0, and anything under 0.5 falls back to 5. With no '=', or
            // '=' at index 0, the 5 m default stays.
            int point = entry.Distance.IndexOf('=');
            if (point > 0)
            {
                float.TryParse(entry.Distance.Substring(point + 1), out attack_distance);

                if (attack_distance < 0.5f)
                {
                    attack_distance = 5;
                }
            }
        }

        // The previous skill's buffs and summons are removed before new ones are added; this also
        // resets the summon id counter.
        RemoveSkillStatu();

		///抛出使用技能的事件
		NewAttackSkillClientCmd cmd = new NewAttackSkillClientCmd ();
		
		cmd.skill_level = skill.level;
		cmd.skill_id = skill.id;
		cmd.des_pos.XYZ = transform.position + transform.forward * attack_distance;

		DateTime now = DateTime.Now;
		// Packs the wall-clock minute, second and millisecond into one number. Example: mm:ss.ms
		// of 12:34.567 gives 12,000,000 + 3,400,000 + 567 = 15,400,567.
		cmd.time_stamp = (uint)(now.Minute*1000000 + now.Second*100000 + now.Millisecond);
		cmd.verify_key = 0x01;

		TriggerEvent((int)EntityEvent.OnNewAttackSkillClientCmd, cmd);

        AddSkillStatus(skill);
	}

    void OnEntityTimer_100ms()
    {
        if (HasEntityState(EntityStateIndex.ES_USEING_SKILL))
        {
            // The decrement happens inside the condition, so it only runs while the skill state is
            // set.
            if ((m_ClearTime -= 100.0f) < 0.0f)
            {
                OnEntitySpellAnimDeactived(null);
            }
        }
        if (m_cacheBuff.Count > 0)
        {
            // Walking backwards keeps indices valid while RemoveAt shifts later entries down.
            for (int i = m_cacheBuff.Count - 1; i >= 0; i--)
            {
                BuffState it = m_cacheBuff[i];
                // A buff whose status entry was missing keeps Time 0, so it expires on the first
                // tick after it was added.
                if (Time.realtimeSinceStartup - it.startTime > it.Time)
                {
                    _RemoveBuff(it);
                    m_cacheBuff.RemoveAt(i);
                }
            }
        }
    }

    void OnEntitySpellAnimDeactived(System.Object arg)
    {
        if (null != m_skillFinished)
            m_skillFinished();
        // Set here so that a later OnShutDown does not report the same skill a second time.
        m_skillFinishedSend = true;
        m_ClearTime = 0;

        SetEntityState(EntityStateIndex.ES_USEING_SKILL, false);

        Animation anim = GetAnimation();
        anim.CrossFade(EntityUtil.GetEntityIdleClipName(this));
    }

    void AddSkillStatus(SkillKey skill)
    {
        SkillEntry entry = RCD.SkillEntry(skill.id, skill.level);
        if (entry != null)
        {
            List<std_pair<int, int>> statu = SkillStatusUtil.skillKeyParse(entry.SelfStatus);
            List<StatusKey> buff_list = new List<StatusKey>();
            foreach (std_pair<int, int> it in statu)
            {
                {
                    // The buff key packs the pair's second value (the level in the table lookup
                    // below) together with its first value (the id).
                    UInt32 key = UnionTools.merge((ushort)it.second,(ushort)it.first);
                    BuffState state = new BuffState();
                    state.statusKey = key; //表数据大部分是short转int

                    state.startTime = Time.realtimeSinceStartup;
                    SkillStatusEntry statusEntry = RCD.SkillStatusEntry((UInt16)it.first, (UInt16)it.second);
                    if (statusEntry != null)
                    {
                        // Table durations are in milliseconds; for example, 5000 becomes 5.0 s for
                        // the real-time comparison in the timer.
                        state.Time = statusEntry.Time / 1000.0f;
                        SkillStatusEntry soneTimeStatus = statusEntry;
                        // Summons are created one second later, and only if this buff is still
                        // cached, meaning it was not expired or cleared in the meantime.
                        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(1.0f, () => { if (m_cacheBuff.Contains(state)) CreateStatusSummonEntity(soneTimeStatus, state);});
                    }
                    m_cacheBuff.Add(state);
                }
                StatusKey skillkey = new StatusKey();
                skillkey.id = (UInt16)it.first;
                skillkey.level = (UInt16)it.second;
                buff_list.Add(skillkey);
            }
            // The buff list sent with the event holds every parsed pair, including those without a
            // status table entry.
            if (m_cacheBuff.Count > 0)
            {
                TriggerEvent((int)EntityEvent.SetMapScreenBuffList, buff_list);
            }
        }
    }

    void RemoveSkillStatu()
    {
        foreach ( BuffState it in  m_cacheBuff )
        {
            _RemoveBuff(it);
        }
        m_cacheBuff.Clear();
        m_StartCommonId = 7;
    }

    void _RemoveBuff(BuffState state)
    {
        EntityStatusChangeInfo data = new EntityStatusChangeInfo();
        data.status = state.statusKey;
        data.flag = BuffOpFlag.Remove;
        TriggerEvent((int)EntityEvent.OnEntityStatusChange, data);

        foreach (ulong it in state.summon)
        {
            if (it != 0)
            {
                EntityManager.Me.DestroyEntityNoCache(it);
            }
        }
    }

    void CreateStatusSummonEntity(SkillStatusEntry statusEntry,BuffState state)
    {
        if (null == statusEntry)
        {
            return;
        }
        foreach (StatusElement it in statusEntry.StatusElements)
        {
            //Npc显示尸体/招怪换图
            if ((int)SkillStatusElementEnum.SkillStatusElement_0034 == it.id || (int)SkillStatusElementEnum.SkillStatusElement_0038 == it.id)
            {
                AddNpcMapScreenClientCmd cmd = new AddNpcMapScreenClientCmd();
                Vector3 dir = transform.position + transform.forward * 1.5f;
                cmd.data.map_entry_base.pos.XYZ = dir;
                cmd.data.table_id = (UInt16)it.space;
                cmd.data.dir = (UInt16)ConfigUtil.EulerAngleToConfig(transform.rotation.eulerAngles.y);
                _CreateSummon(cmd, state);
            }
        }

    }

    void _CreateSummon(AddNpcMapScreenClientCmd cmd,BuffState state)
    {
        // Once ids 7 to 9 are used up, further summons are ignored until RemoveSkillStatu resets
        // the counter.
        if (m_StartCommonId > 9)
        {
            return;
        }
        int type = (int)(SceneEntryType.SceneEntry_NPC);
        ulong id = EntityUtil.MakeEntityID((SceneEntryType)type, m_StartCommonId++);
        // After the post-increment, counter - 8 is the slot of the id just used; for example, id 7
        // goes to slot 0.
        state.summon[m_StartCommonId - 7 - 1] = id;
        GameObject entity = EntityManager.Me.GetEntity(id);
        // An existing entity with this id is reused; otherwise a new view entity is created under
        // the UI entity root.
        if (null == entity)
        {
            entity = new GameObject("Npc_" + cmd.data.map_entry_base.id.ToString() + "_" + cmd.data.table_id.ToString());
            entity.transform.parent = Util.UIEntityRoot.transform;
            EntityCreator.CreateViewEntity(entity, id, true,"UIEntity");
        }

        EntityBaseComponent ent_base = entity.GetComponent<EntityBaseComponent>();
        // Pre-init, fill from the command data, then init. The position is set last so the
        // command's coordinates are what the entity ends up with.
        EntityUtil.PreInitEntity(entity);
        MapScreenPlayerData_Util._FillMapNpc(ent_base, cmd.data);
        EntityUtil.InitEntity(entity);
        entity.transform.position = cmd.data.map_entry_base.pos.XYZ;
    }

}
