/*
 * Gives a server NPC its skills and chooses which AI skill to cast. The constructor reads the
 * NPC's property row, registers the normal attack, the casting AI-skill rows and the passive
 * skills with the skill controller, and watches "BoolState" to cancel a running spell once casting
 * becomes forbidden. doAiSkill walks the AI-skill list round-robin from where the last success
 * left off, checks each row's own conditions, then dispatches by TargetType to a self cast, a
 * targeted cast, call for help, flee or script handling, and counts each successful use. The
 * useSkill overloads enforce the attack interval, stop movement and cast through
 * ForceCastSkillNoCheck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NpcLogic
{
    public class ServerNpcLogic_AiSkill : ServerNpcLogic
    {
        /// <summary>
        /// AISkill row ids from the property row's backslash-separated AiSkill field; their order
        /// is the order doAiSkill tries them in.
        /// </summary>
        private List<int>               m_AiSkillList       = new List<int>();
        /// <summary>
        /// How often each AISkill row, keyed by its Id, has fired; compared with the row's UseTime
        /// and emptied only by clearSkillUsedTime.
        /// </summary>
        private Dictionary<int, uint>   m_AiSkillUseTime    = new  Dictionary<int, uint>();
        private int                     m_do_skill_idx;                         // 轮休技能索引
        private EntityClientSkillController    m_SkillController;                      // 技能控制器
        /// <summary>
        /// Set in the constructor from View divided by 100, for example 500 becomes 5.0.
        /// </summary>
        public float ViewRange = 5f;                            // 视野范围
        /// <summary>
        /// Seconds between two casts, from AttSpeed in milliseconds, for example 1500 becomes 1.5.
        /// </summary>
        public float m_NpcAttackInterval;
        public ushort m_NormalSkillId;
        /// <summary>
        /// When non-zero it replaces the normal attack range; set after a successful "CurTarget" AI
        /// skill and reset to 0 by useSkill once the attack interval has passed.
        /// </summary>
        private int m_AttackRange;
        private int m_NormalAttackRange;
        /// <summary>
        /// Seconds spent in combat, computed by CheckMeCondition from "NpcFightTime" and read by
        /// CheckAiSkillMeCondition.
        /// </summary>
        private float m_ProcessTime;

        // 清除技能使用CD
        public void clearSkillUsedTime()
        {
            m_AiSkillUseTime.Clear();
        }

        public ServerNpcLogic_AiSkill(EntityNpcServerLogicComponent npc)
            : base(npc)
        {
            m_SkillController = m_Npc.GetComponent<EntityClientSkillController>();
            NpcProperty np = RCD.NpcProperty((int)npc.GetValueT<uint>("LogicID", 0));
            ViewRange = np.View / 100.0f;
            m_NormalSkillId = np.NormalSkill;
            m_NpcAttackInterval = np.AttSpeed / 1000.0f;
            m_AiSkillList.AddRange(CoreStringTools.StringToInts(np.AiSkill, '\\'));
            // 普攻技能
            {
                SkillEntry spell = RCD.SkillEntry(m_NormalSkillId, 1);
                if (null != spell)
                {
                    // If the normal skill has no entry, the normal attack range stays 0.
                    m_NormalAttackRange = spell.DistanceFar;
                }
            }
            m_SkillController.addSkill(m_NormalSkillId, 1);
            //ai 技能
            foreach (int i in m_AiSkillList)
            {
                AISkill ai_skill = RCD.SelectDic<int, AISkill>(i);
                if (ai_skill != null)
                {
                    // Rows with SkillId 0 register nothing.
                    if (0 != ai_skill.SkillId)
                        {
                            // CallHelp, Flee and Script rows are handled without a cast, so their
                            // skill is not registered. Their handlers run in doAiSkill() without
                            // needing a registered skill.
                            if ( "CallHelp" != ai_skill.TargetType && "Flee" != ai_skill.TargetType && "Script" != ai_skill.TargetType)
                            {
                                m_SkillController.addSkill(ai_skill.SkillId, 1);
                            }
                        }
                }
            }
            // 被动技能
            {
                int[] passivitys = CoreStringTools.StringToInts(np.PassivitySkill, '\\');
                foreach (int pid in passivitys)
                {
                    m_SkillController.addSkill((UInt16)pid, 1);
                }
                m_Npc.ConnectProperty("BoolState", OnBoolStateChanged);
            }
        }
        public override void destroy()
        {
            base.destroy();
            m_Npc.DisconnectProperty("BoolState", OnBoolStateChanged);
        }
        void OnBoolStateChanged(string property, object oldVal, object newVal)
        {
            UInt32 old_state = (UInt32)oldVal;
            UInt32 new_state = (UInt32)newVal;
            // Reacts only when the cannot-use-skill bit goes from clear to set, so repeated
            // changes of other bits do not cancel again.
            if (0 == MathTools.has_bits(old_state, (uint)StateBoolType.StateBoolType_CannotUseSkill)
                && 0 != MathTools.has_bits(new_state, (uint)StateBoolType.StateBoolType_CannotUseSkill)
                && m_SkillController )
            {
                // cancel skill
                SkillEventBase spell = m_SkillController.getCurrentSpell();
                if (null != spell)
                {
                    spell.cancel();
                }
            }
        }

        public int AttackRange
        {
            get 
            {
                // Example: after a "CurTarget" cast with DistanceFar 3, AttackRange reads 3 until
                // a later useSkill clears the override, after which it falls back to the normal
                // attack range.
                if (m_AttackRange != 0)
                {
                    return m_AttackRange;
                }
                return m_NormalAttackRange;
            }
            set
            {
                m_AttackRange = value;
            }
        }

        public bool canUseSkill(EntitySkillData skill, EntityComponent target)
        {
            if (m_Npc.HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
            {
                return false;
            }
            // All skills share one attack interval counted from the controller's last cast.
            if (Time.realtimeSinceStartup < m_SkillController.LastDoSkillTime + m_NpcAttackInterval)
            {
                return false;
            }
            // check skill remain cd
            if(!skill.checkColdTime())
            {
                return false;
            }
            // Rage and HP must cover the skill's cost; a missing value counts as 0.
            if (m_Npc.GetValueT<uint>("Rage", 0) < skill.m_Entry.CostRage)
            {
                return false;
            }
            if (m_Npc.GetValueT<UInt32>("HP", 0) < skill.m_Entry.CostHp)
            {
                return false;
            }
            // check target
            if (null != target)
            {
                if(!skill.checkCastEntity(target))
                {
                    return false;
                }
                // With a target, the distance given by getSkillBvDist must be within the skill's
                // DistanceFar; position casts pass null and skip these target checks.
                if (EntitySkillCastProcesser.getSkillBvDist(m_Npc, target) > skill.m_Entry.DistanceFar)
                {
                    return false;
                }
            }
            return true;
        }

        public EntitySkillData getSkill(UInt16 skill_id)
        {
            if (null == m_SkillController)
            {
                return null;
            }
            return m_SkillController.getSkill(skill_id);
        }

        public bool useSkill(EntitySkillData skill, EntityComponent target)
        {
            if (null == skill || null == target)
            {
                return false;
            }
            // check skill share cd
            if (Time.realtimeSinceStartup - m_SkillController.LastDoSkillTime > m_NpcAttackInterval)
            {
                m_AttackRange = 0;
            }
            else
            {
                return false;
            }
            
            if (!canUseSkill(skill, target))
            {
                return false;
            }

            // Movement stops before the cast command is built; the command carries skill id,
            // level, caster, target id and the target's position.
            ServerNpcLogic_Move move_logic = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
            move_logic.stopMove();

            AttackSkillClientCmd skill_cmd = new AttackSkillClientCmd();
            skill_cmd.skill_id = skill.m_Skill.id;
            skill_cmd.SkillLevel = skill.m_Skill.level;
            skill_cmd.caster.FromEntityID(m_Npc.EntityID);
            skill_cmd.target.FromEntityID(target.EntityID);
            skill_cmd.des_pos.XYZ = target.transform.position;
            // Returns the controller's result, so false means the cast itself was refused.
            return m_SkillController.ForceCastSkillNoCheck(skill_cmd);
        }

        public bool useSkill(EntitySkillData skill, Vector3 pos)
        {
            if (null == skill)
            {
                return false;
            }
            // check skill share cd
            if (Time.realtimeSinceStartup - m_SkillController.LastDoSkillTime > m_NpcAttackInterval)
            {
                m_AttackRange = 0;
            }
            else
            {
                return false;
            }

            if (!canUseSkill(skill, null))
            {
                return false;
            }

            ServerNpcLogic_Move move_logic = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
            move_logic.stopMove();

            AttackSkillClientCmd skill_cmd = new AttackSkillClientCmd();
            skill_cmd.skill_id = skill.m_Skill.id;
            skill_cmd.SkillLevel = skill.m_Skill.level;
            skill_cmd.caster.FromEntityID(m_Npc.EntityID);
            // No target id is set; the cast aims only at the given position.
            skill_cmd.des_pos.XYZ = pos;
            return m_SkillController.ForceCastSkillNoCheck(skill_cmd);
        }

        public bool useSkill(EntityComponent target)
        {
            // The normal attack first needs the shared cooldown and the attack interval; a missing
            // normal skill makes useSkill return false.
            if (!m_SkillController.checkSkillShareColdTime())
            {
                return false;
            }
            if (Time.realtimeSinceStartup < m_SkillController.LastDoSkillTime + m_NpcAttackInterval)
            {
                return false;
            }
            EntitySkillData skill = m_SkillController.getSkill(m_NormalSkillId);
            return useSkill(skill, target);
        }

        public bool CheckMeCondition()
        {
            if (m_AiSkillList.Count <= 0)
            {
                return false;
            }
            if (m_Npc.HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
            {
                return false;
            }
            // The controller is fetched again on each call and a missing one blocks all AI skills.
            m_SkillController = m_Npc.GetComponent<EntityClientSkillController>();
            if (null == m_SkillController)
            {
                return false;
            }
            if (!m_SkillController.checkSkillShareColdTime())
            {
                return false;
            }
            // 仇恨
            float fight_time = m_Npc.GetValueT<float>("NpcFightTime", 0);
            // A fight time near zero means the NPC is not in combat, so no AI skill is tried.
            if (fight_time < 0.001f)
            {
                return false;
            }
            m_ProcessTime = Time.realtimeSinceStartup - fight_time;
            return true;
        }

        public bool CheckAiSkillMeCondition(AISkill ai_skill)
        {
            // 战斗状态
            if (ai_skill.BeginTime * 1.0f > m_ProcessTime)
            {
                return false;
            }
            // 使用次数
            if (ai_skill.UseTime != 0)
            {
                uint used_time = 0;
                m_AiSkillUseTime.TryGetValue(ai_skill.Id, out used_time);
                if (used_time >= ai_skill.UseTime)
                {
                    return false;
                }
            }
            // 概率
            if (0 < ai_skill.Rate && ai_skill.Rate < 100)
            {
                int use_rate = UnityEngine.Random.Range(0, 100);
                if (use_rate > ai_skill.Rate)
                {
                    return false;
                }
            }
            // hp
            uint hp = (uint)(100.0f * m_Npc.GetValueT<uint>("HP", 0) / m_Npc.GetValueT<uint>("MaxHP", 1));
            if (hp < ai_skill.HpLower)
            {
                return false;
            }
            if (ai_skill.HpUpper != 0 && hp > ai_skill.HpUpper)
            {
                return false;
            }
            // rg
            uint rg = (uint)(100.0f * m_Npc.GetValueT<uint>("Rage", 0) / m_Npc.GetValueT<uint>("MaxRage", 1));
            if (rg < ai_skill.MpLower)
            {
                return false;
            }
            if (ai_skill.MpUpper != 0 && rg > ai_skill.MpUpper)
            {
                return false;
            }
            // self condition
            uint[] self_status = CoreStringTools.StringToUInts(ai_skill.SelfStatus, '\\');
            if (null != self_status && self_status.Length > 0)
            {
                bool has_status = false;
                EntityClientBuffStatusContainer cs = m_Npc.GetComponent<EntityClientBuffStatusContainer>();
                if (null == cs)
                {
                    return false;
                }
                foreach (uint s in self_status)
                {
                    if (cs.hasStatus((UInt16)s))
                    {
                        has_status = true;
                        break;
                    }
                }
                if(!has_status)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CheckAiSkillTargetCondition(AISkill ai_skill, EntityComponent target)
        {
            // target hp
            uint hp = (uint)(100.0f * target.GetValueT<uint>("HP", 0) / target.GetValueT<uint>("MaxHP", 1));
            if (hp < ai_skill.TargetHpLower)
            {
                return false;
            }
            if (ai_skill.TargetHpUpper != 0 && hp > ai_skill.TargetHpUpper)
            {
                return false;
            }
            // target rage
            uint rg = (uint)(100.0f * target.GetValueT<uint>("Rage", 0) / target.GetValueT<uint>("MaxRage", 1));
            if (rg < ai_skill.TargetMpLower)
            {
                return false;
            }
            if (ai_skill.TargetMpUpper != 0 && rg > ai_skill.TargetMpUpper)
            {
                return false;
            }
            // target role
            if (ai_skill.TargetRole != 0 && EntityUtil.GetEntityType(target.EntityID) == SceneEntryType.SceneEntry_Player && (Byte)target.GetValueT<Role>("Role", Role.Role_Num) != ai_skill.TargetRole)
            {
                return false;
            }
            // target condition
            uint[] target_status = CoreStringTools.StringToUInts(ai_skill.TargetStatus, '\\');
            if (null != target_status && target_status.Length > 0)
            {
                bool has_status = false;
                EntityClientBuffStatusContainer cs = target.GetComponent<EntityClientBuffStatusContainer>();
                if (null == cs)
                {
                    return false;
                }
                foreach (uint s in target_status)
                {
                    if (cs.hasStatus((UInt16)s))
                    {
                        has_status = true;
                        break;
                    }
                }
                if (!has_status)
                {
                    return false;
                }
            }
            return true;
        }

        private void addAiSkillUsedTime(int ai_skill)
        {
            // A row never used starts from 0, so its first use stores 1.
            uint used_time = 0;
            m_AiSkillUseTime.TryGetValue(ai_skill, out used_time);
            m_AiSkillUseTime[ai_skill] = used_time + 1;
        }

        private void collectAiSkillTarget(AISkill ai_skill, List<EntityComponent> targets)
        {
            EntityEnemyManagerComponent enemy_manager = m_Npc.GetComponent<EntityEnemyManagerComponent>();
            // "CurTarget" and "Hate" add targets without CheckAiSkillTargetCondition; "Npc" and
            // "Player" add only targets that pass it.
            if (ai_skill.TargetType == "CurTarget")
            {
                EntityComponent enemy = enemy_manager.getChooseTarget();
                if (null == enemy)
                {
                    return;
                }
                targets.Add(enemy);
            }
            else if (ai_skill.TargetType == "Hate")
            {
                // The enemy list for HateSeq is added first, then the enemies at each index listed
                // in HatePos.
                enemy_manager.getEnemyList(ai_skill.HateSeq, targets);
                int[] skey = CoreStringTools.StringToInts(ai_skill.HatePos, '\\');
                foreach (int k in skey)
                {
                    EntityComponent e = enemy_manager.getEnemybyIndex(k);
                    if (e)
                    {
                        targets.Add(e);
                    }
                }
            }
            else if (ai_skill.TargetType == "Npc")
            {
                List<UInt32> npc_ids = new List<uint>(CoreStringTools.StringToUInts(ai_skill.NpcId, '\\'));
                ServerSingleInstance.GameNpcManager.Me.ForeachNpcByType(NpcType.NpcType_Monster,
                    delegate(EntityComponent npc)
                    {
                        if (!CheckAiSkillTargetCondition(ai_skill, npc))
                        {
                            return true;
                        }
                        // An empty NpcId list accepts every monster that passes the target
                        // conditions.
                        if (npc_ids.Count > 0)
                        {
                            if (npc_ids.Contains(npc.GetValueT<uint>("LogicID", 0)))
                            {
                                targets.Add(npc);
                            }
                        }
                        else
                        {
                            targets.Add(npc);
                        }
                        return true;
                    });
            }
            else if (ai_skill.TargetType == "Player")
            {
                MainPlayerBaseComponent p = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
                if (p && CheckAiSkillTargetCondition(ai_skill, p))
                {
                    targets.Add(p);
                }
            }
        }

        private bool doAiSkill(AISkill ai_skill, EntitySkillData skill)
        {
            if (!CheckAiSkillMeCondition(ai_skill))
            {
                return false;
            }
            if (ai_skill.TargetType == "Self")
            {
                return doAiSkill_Self(ai_skill, skill);
            }
            else if (ai_skill.TargetType == "CallHelp")
            {
                return doAiSkill_CallHelp(ai_skill);
            }
            else if (ai_skill.TargetType == "Flee")
            {
                return doAiSkill_Flee(ai_skill);
            }
            else if (ai_skill.TargetType == "Script")
            {
                return doAiSkill_Script(ai_skill);
            }
            else
            {
                // Only the NPC's own limits are checked here, with a null target, before any
                // target is collected.
                if (!canUseSkill(skill, null))
                {
                    return false;
                }
                return doAiSkill_Targets(ai_skill, skill);
            }
        }

        private bool doAiSkill_Self(AISkill ai_skill, EntitySkillData skill)
        {
            // Helpful skills target the NPC itself, harmful ones are cast at its own position, and
            // a skill with neither effect fails.
            if (skill.hasHelpEffect())
            {
                return useSkill(skill, m_Npc);
            }
            else if (skill.hasBadEffect())
            {
                return useSkill(skill, m_Npc.transform.position);
            }
            return false;
        }

        private bool doAiSkill_CallHelp(AISkill ai_skill)
        {
            ServerNpcLogic_Move move = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
            // CallHelpRange is divided by 100 before the move logic uses it; the AI event then
            // hands control to the state machine, and this always counts as a success.
            move.HelpRange = ai_skill.CallHelpRange / 100.0f;
            // switch to hide
            m_Npc.SendAiEvent(AIEventEnum.AE_BEGIN_CALL_HELP);
            return true;
        }

        private bool doAiSkill_Flee(AISkill ai_skill)
        {
            ServerNpcLogic_Move move = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
            // Flee distances are divided by 100 like the other ranges, and FleeTime is passed on
            // unchanged.
            move.m_FleeTime = (uint)ai_skill.FleeTime;
            move.m_FleeMinDistance = ai_skill.FleeMinDist / 100.0f;
            move.m_FleeMaxDistance = ai_skill.FleeMaxDist / 100.0f;
            // switch to flee
            m_Npc.SendAiEvent(AIEventEnum.AE_BEGIN_FLEE);
            return true;
        }

        private bool doAiSkill_Script(AISkill ai_skill)
        {
            // Returns true, so doAiSkill counts the row as used.
            return true;
        }

        private bool doAiSkill_Targets(AISkill ai_skill, EntitySkillData skill)
        {
            List<EntityComponent> targets = new List<EntityComponent>();
            collectAiSkillTarget(ai_skill, targets);
            if (targets.Count <= 0)
            {
                return false;
            }
            foreach (EntityComponent t in targets)
            {
                // The first target that passes checkCastEntity and actually receives the cast ends
                // the search.
                if (skill.checkCastEntity(t) && useSkill(skill, t))
                {
                    return true;
                }
            }
            return false;
        }

        // 释放技能
        public bool doAiSkill()
        {
            if (!CheckMeCondition())
            {
                return false;
            }
            // 技能
            int k_size = m_AiSkillList.Count;
            // Example: four rows and a start index of 2 means they are tried in order 2, 3, 0, 1,
            // and a success at 3 makes the next scan start at 0.
            for (int i = 0; i < m_AiSkillList.Count; i++)
            {
                int j = (m_do_skill_idx + i) % k_size;
                AISkill ai_skill = RCD.SelectDic<int, AISkill>(m_AiSkillList[j]);
                if (null == ai_skill)
                {
                    continue;
                }
                EntitySkillData skill = m_SkillController.getSkill(ai_skill.SkillId);
                // Rows whose skill is not registered are skipped, except call-for-help, flee and
                // script rows, which need no cast.
                if (null == skill && "CallHelp" != ai_skill.TargetType && "Flee" != ai_skill.TargetType && "Script" != ai_skill.TargetType)
                {
                    continue;
                }
                if(doAiSkill(ai_skill, skill))
                {
                    addAiSkillUsedTime(ai_skill.Id);
                    m_do_skill_idx = j + 1;
                    m_do_skill_idx %= k_size;
                    // A successful "CurTarget" cast sets the range override to that skill's
                    // DistanceFar.
                    if (ai_skill.TargetType == "CurTarget")
                    {
                        AttackRange = skill.m_Entry.DistanceFar;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
