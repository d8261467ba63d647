/*
 * Holds one hit's outcome between calculation and application: m_hp is the amount and m_hurt_ret
 * is a set of flag bits. calculate fills both, choosing treat or hurt from the skill's HurtType
 * bits. implyResult, called on the same instance, then runs the hurt or treat bookkeeping and adds
 * statuses. formulaOne changes HP, and sendResultToPlayers raises a command event on the attacker.
 * reset clears only m_hp and m_hurt_ret.
 */
using System;
using UnityEngine;

public class SkillHurt
{
	public UInt32 m_hp;
	public UInt32 m_suck_hp;
	public UInt32 m_anti_hp;
	public UInt32 m_hurt_ret;
	public UInt64 m_time_stamp;

	public void reset()
	{
		m_hp = 0;
		m_hurt_ret = 0;
	}

	public void implyResult(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill, Vector3 attack_pos, UInt32 effectid = 0, UInt32 time_stamp = 0)
	{
		// Nothing happens when either side is missing or the defender is already dead.
		if (null == attacker || null == defencer || defencer.HasEntityState((int)EntityStateIndex.ES_DEAD))
		{
			return;
		}

		// This switch compares HurtType for equality, while calculate tests bits. A value equal to
		// neither constant skips both steps and goes straight to statuses, and a step returning
		// false stops everything after it.
		switch (skill.m_Entry.HurtType)
		{
			case (UInt32)SkillHurtType.SkillHurtType_Hurt:
				{
					if (!implyHurt(attacker, defencer, skill))
					{
						return;
					}
				}
				break;
			case (UInt32)SkillHurtType.SkillHurtType_Treat:
				{
					if (!implyTreat(attacker, defencer, skill))
					{
						return;
					}
				}
				break;
		}


		skill.addStatusByHurtType(defencer, UInt32.MaxValue, attack_pos);

		formulaOne(attacker, defencer, skill);

        sendResultToPlayers(attacker, defencer, skill, effectid, time_stamp);
	}

	public bool implyHurt(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		// TotalDamage grows by the calculated m_hp, before the crit and resist changes that
		// formulaOne makes later.
		defencer.SetValueT<Int32>("TotalDamage", defencer.GetValueT<Int32>("TotalDamage", 0) + (Int32)m_hp);
        defencer.TriggerEvent((int)EntityEvent.ServerPkEntry_beAttacked, new EventArgument<EntityComponent, SkillHurt, EntitySkillData>(attacker, this, skill));
        attacker.TriggerEvent((int)EntityEvent.ServerPkEntry_AttackMe, new EventArgument<EntityComponent, SkillHurt, EntitySkillData>(defencer, this, skill));

		// Threat added is m_hp times the threat percent over 100, plus the flat value: 200 * 50 /
		// 100 + 10 = 110.
		Int32 threatvar = (Int32)(m_hp * skill.getPropValue(SkillProp.Prop_Threat_percent) / 100 + skill.getPropValue(SkillProp.Prop_Threat_value));
		defencer.TriggerEvent((int)EntityEvent.ServerPkEntry_AddEnemy, new EventArgument<EntityComponent, EntitySkillData, Int32, Int32>(attacker, skill, threatvar, 0));
		if (skill.m_Entry.DecThreat != 0)
		{
			// A nonzero DecThreat is passed negated, so it lowers the attacker's threat on the
			// defender by that percentage.
			addDefencerRatio(defencer.GetComponent<EntityEnemyManagerComponent>(), attacker.GetComponent<EntityEnemyManagerComponent>(), -skill.m_Entry.DecThreat);
		}

		return true;
	}

	private static void addDefencerRatio(EntityEnemyManagerComponent defener, EntityEnemyManagerComponent attacker, Int32 threat_ratio)
	{
		if (null == defener || null == attacker || threat_ratio == 0)
		{
			return;
		}

		Int32 threat;
		Int32 leftCount;
		// Only an attacker already known to the defender has its threat scaled: a threat of 400
		// with a ratio of -30 adds -120.
		if (defener.getThreatVal(attacker.EntityID, out threat, out leftCount))
		{
			threat *= threat_ratio;
			threat /= 100;
			defener.addThreat(attacker, (int)threat, 0, false);
		}

		// An NPC attacker with a Master passes a ratio scaled by the master's CallerThreat percent
		// on to the master, e.g. -30 * 50 / 100 = -15. The recursion ends at a zero ratio, at a
		// non-NPC attacker, or at one without a master.
		if (SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(attacker.EntityID))
		{
			UInt64 masterId = attacker.GetValueT<UInt64>("Master", 0ul);
			if (0ul != masterId)
			{
				EntityEnemyManagerComponent master = EntityManager.Me.GetEntityComponent<EntityEnemyManagerComponent>(masterId);
				if (null != master)
				{
					NpcProperty npcProperty = RCD.NpcProperty((Int32)master.GetValueT<UInt32>("LogicID", 0));
					if (null != npcProperty)
					{
						addDefencerRatio(defener, master, threat_ratio * npcProperty.CallerThreat / 100);
					}
				}
			}
		}
	}

	public bool implyTreat(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		// Treatment needs both sides in the same Country, with Country_Num as the default when
		// unset; it adds m_hp to the defender's TotalThreat.
		if (attacker.GetValueT<Country>("Country", Country.Country_Num) != defencer.GetValueT<Country>("Country", Country.Country_Num))
		{
			return false;
		}

		defencer.SetValueT<Int32>("TotalThreat", defencer.GetValueT<Int32>("TotalThreat", 0) + (Int32)m_hp);

		return true;
	}

	public void calculate(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		m_hurt_ret = 0;
		// Milliseconds since startup.
		m_time_stamp = (UInt64)(Time.realtimeSinceStartup * 1000);
		// The treat bit is checked first. A treat is computed only between entities of the same
		// Country, and only when the attacker is not Country_YuLiu5.
		if ((skill.m_Entry.HurtType & (UInt32)SkillHurtType.SkillHurtType_Treat) != 0)
		{
			if (attacker.GetValueT<Country>("Country", Country.Country_Neutral) == defencer.GetValueT<Country>("Country", Country.Country_Neutral) && Country.Country_YuLiu5 != attacker.GetValueT<Country>("Country", Country.Country_Neutral))
			{
				calculateTreat(attacker, defencer, skill);
			}
		}
		else if ((skill.m_Entry.HurtType & (UInt32)SkillHurtType.SkillHurtType_Hurt) != 0)
		{
			calculateAttack(attacker, defencer, skill);
		}
	}

	public void calculateTreat(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		m_hurt_ret |= (UInt32)SkillHurtUIType.SkillHurtUIType_Treat;
		m_hp = 0;

		
		EntityClientDamageComponent attack_damage = attacker.GetComponent<EntityClientDamageComponent>();
		if (null != attack_damage)
		{
			m_hp = attack_damage.damage(SkillHurtType.SkillHurtType_Treat, defencer, skill);
		}
	}

	public void calculateAttack(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		// A defender with DontSubHp gets no Damage flag here and no Crit or Resist flag below,
		// though SuckHp and AntiHp can still be set.
		if (!defencer.HasBoolState(StateBoolType.StateBoolType_DontSubHp))
		{
			m_hurt_ret |= (uint)HurtRetType.HurtRet_Damage;
		}
		m_hp = 0;

		EntityClientDamageComponent attack_damage = attacker.GetComponent<EntityClientDamageComponent>();
		if (null == attack_damage)
		{
			return;
		}

		m_hp = attack_damage.damage(SkillHurtType.SkillHurtType_Hurt, defencer, skill);

		EntityClientBuffStatusContainer defencerBuffContainer = defencer.GetComponent<EntityClientBuffStatusContainer>();
		if (defencerBuffContainer)
		{
			// AvoidInjury, clamped to 0..100, removes that percentage: 200 with 25 leaves 150, and
			// 100 leaves 0.
			uint Temp = (uint)Mathf.Clamp(defencerBuffContainer.getElementValue(SkillElementProperty.AvoidInjury), 0, 100);
			m_hp = m_hp * (100-Temp) / 100;
		}

		if (attack_damage.isCritical(skill) && !defencer.HasBoolState(StateBoolType.StateBoolType_DontSubHp))
		{
			m_hurt_ret |= (UInt32)SkillHurtUIType.SkillHurtUIType_Crit;
		}

		if (attack_damage.isSuckHp(skill))
		{
			m_hurt_ret |= (UInt32)SkillHurtUIType.SkillHurtUIType_SuckHp;
		}

		EntityClientDamageComponent defence_damage = defencer.GetComponent<EntityClientDamageComponent>();
		if (defence_damage)
		{
			if (defence_damage.isResist(skill)  && !defencer.HasBoolState(StateBoolType.StateBoolType_DontSubHp))
			{
				m_hurt_ret |= (UInt32)SkillHurtUIType.SkillHurtUIType_Resist;
			}

			if (defence_damage.isAnti(skill))
			{
				m_hurt_ret |= (UInt32)SkillHurtUIType.SkillHurtUIType_AntiHp;
			}
		}
	}

	public void formulaOne(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
		EntityClientDamageComponent attack_damage = attacker.GetComponent<EntityClientDamageComponent>();
		EntityClientDamageComponent defence_damage = defencer.GetComponent<EntityClientDamageComponent>();
		if (null == attack_damage || null == defence_damage)
		{
			return;
		}

		UInt16 skillLogicID = 0;
		if (null != skill)
		{
			skillLogicID = skill.m_Skill.id;
		}

        InstanceEventUtil.Event_UseSkill(attacker.EntityID, defencer.EntityID, skillLogicID, (HurtRetType)m_hurt_ret, m_hp);

		UInt32 real = m_hp;
		// Suck and anti amounts use the value before crit and resist. A player draining an NPC
		// keeps one fifth, so 150 gives 30.
		if (0 != (m_hurt_ret & (UInt32)SkillHurtUIType.SkillHurtUIType_SuckHp))
		{
			m_suck_hp = real;
			if (SceneEntryType.SceneEntry_Player == EntityUtil.GetEntityType(attack_damage.EntityID)
				&& SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(defence_damage.EntityID))
			{
				m_suck_hp = real / 5;
			}
			if (null != attack_damage)
			{
				attack_damage.addHp(m_suck_hp);
			}
		}

		if (0 != (m_hurt_ret & (UInt32)SkillHurtUIType.SkillHurtUIType_AntiHp))
		{
			// The attacker's buff container turns the reflected amount into m_anti_hp, which is
			// then taken from the attacker's HP.
			m_anti_hp = attacker.GetComponent<EntityClientBuffStatusContainer>().handleOwnerSubHp(real);
			attack_damage.subHp(m_anti_hp, 0);
		}

		if (defencer.HasBoolState(StateBoolType.StateBoolType_DontSubHp) && 0 != (m_hurt_ret & (UInt32)HurtRetType.HurtRet_Damage))
		{
			real = 0;
			m_hurt_ret = MathTools.clr_bits(m_hurt_ret, (UInt32)HurtRetType.HurtRet_Damage);
		}
		// Crit doubles the amount, and resist halves a crit or cancels a plain hit: 150 becomes
		// 300 on a crit, 150 on crit plus resist, and 0 on resist alone.
		if (0 != (m_hurt_ret & (uint)SkillHurtUIType.SkillHurtUIType_Crit))
		{
			real *= 2;
		}

		if (0 != (m_hurt_ret & (uint)SkillHurtUIType.SkillHurtUIType_Resist))
		{
			if (0 != (m_hurt_ret & (uint)SkillHurtUIType.SkillHurtUIType_Crit))
			{
				real /= 2;
			}
			else
			{
				real = 0;
			}
		}

		if (0 == real)
		{
			return;
		}

		// Damage passes through the defender's buff container before subHp, while a treat adds the
		// amount unchanged; a zero amount has already returned.
		if (0 != (m_hurt_ret & (UInt32)HurtRetType.HurtRet_Damage))
		{
			real = defencer.GetComponent<EntityClientBuffStatusContainer>().handleOwnerSubHp(real);
			defence_damage.subHp(real, skill.m_Skill.id);
		}
		else if (0 != (m_hurt_ret & (UInt32)SkillHurtUIType.SkillHurtUIType_Treat))
		{
			defence_damage.addHp(real);
		}
	}

	//send skill result to myself and others
	public void sendResultToPlayers(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill, UInt32 effectid = 0, UInt32 time_stamp = 0)
	{
		if (null == attacker || null == defencer || null == skill)
		{
			return;
		}

		// With no flags set, nothing is sent.
		if (0 == m_hurt_ret)
		{
			return;
		}

		EffectStateSkillClientCmd skillCmd;
		skillCmd = new EffectStateSkillClientCmd();
		// Caster and target ids and types are each split out of the EntityID by EntityUtil.
		skillCmd.caster.target_id = EntityUtil.GetEntityId(attacker.EntityID);
		skillCmd.caster.target_type = (byte)EntityUtil.GetEntityType(attacker.EntityID);
		skillCmd.target.target_id = EntityUtil.GetEntityId(defencer.EntityID);
		skillCmd.target.target_type = (byte)EntityUtil.GetEntityType(defencer.EntityID);
		skillCmd.skill_id = skill.m_Entry.id;
		skillCmd.skill_level = skill.m_Entry.Level;
		// value carries m_hp, the calculated amount, not the crit- or resist-adjusted amount
		// applied in formulaOne.
		skillCmd.value = m_hp;
		skillCmd.flag = m_hurt_ret;
        skillCmd.effect_id = effectid;
        skillCmd.time_stamp = time_stamp;
		
		attacker.TriggerEvent((int)EntityEvent.OnCasterEffectStateSkillClientCmd, skillCmd);
	}

	public void runHurtStatus(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{

	}

	public void suckHp(EntityClientSkillController attacker, EntityComponent defencer, EntitySkillData skill)
	{
	}
}
