/*
 * Handles combat events for an NPC: the constructor registers three entity event handlers and
 * destroy removes them. Attacking clears statuses of the attack clear type. An added enemy's
 * threat goes to the enemy manager and is also passed on, scaled, to that enemy's master. Being
 * hit by a skill that is not a help skill raises AE_BE_ATTACKED and clears statuses for that
 * skill's id.
 */
using System;

namespace NpcLogic
{
	class ServerNpcLogic_PkEntry : ServerNpcLogic
	{
		//------------------------------------------------------------
		// 构造函数
		//------------------------------------------------------------
		public ServerNpcLogic_PkEntry(EntityNpcServerLogicComponent npc)
			: base (npc)
		{
			m_Npc.RegisterEvent((int)EntityEvent.ServerPkEntry_AttackMe, attackMe);
			m_Npc.RegisterEvent((int)EntityEvent.ServerPkEntry_beAttacked, beAttacked);
			m_Npc.RegisterEvent((int)EntityEvent.ServerPkEntry_AddEnemy, addEnemy);
		}

		//------------------------------------------------------------
		// 析构函数
		//------------------------------------------------------------
		//清理
		public override void destroy()
		{
			base.destroy();
			m_Npc.UnregisterEvent((int)EntityEvent.ServerPkEntry_AttackMe, attackMe);
			m_Npc.UnregisterEvent((int)EntityEvent.ServerPkEntry_beAttacked, beAttacked);
			m_Npc.UnregisterEvent((int)EntityEvent.ServerPkEntry_AddEnemy, addEnemy);
		}

		private void attackMe(object arg)
		{
			//攻击会对其他类（npc）造成影响
			m_Npc.GetComponent<EntityClientBuffStatusContainer>().clearStatusByType(StatusClearType.StatusClearType_Attack, 0);
		}

		private void addEnemy(object arg)
		{
			Int32 threat, order;
			EntityComponent predator;

			// Any argument that is not exactly this EventArgument type is ignored.
			var p = arg as EventArgument<EntityComponent, EntitySkillData, Int32, Int32>;
			if(null == p)
			{
				return;
			}
			predator = p.arg1;
			threat = p.arg3;
			order = p.arg4;
			m_Npc.GetComponent<EntityEnemyManagerComponent>().addThreat(predator, threat, order);

			//召唤物在打时，为召唤主人创建一个召唤物的仇恨，船不需要处理
			EntityComponent master_npc = EntityManager.Me.GetEntityComponent<EntityComponent>(predator.GetValueT<ulong>("Master", 0));
			if (null != master_npc)
			{
				NpcProperty CfgNpc = RCD.NpcProperty((int)predator.GetValueT<uint>("LogicID", 0));
				// The master's threat uses the attacker's CallerThreat percentage with integer
				// math: threat 200 at 50 gives 100. The recursive call treats the master as the
				// attacker, so a master that has a master of its own passes threat on again.
				int master_threat = threat*CfgNpc.CallerThreat/100;
				var p_master = new EventArgument<EntityComponent, EntitySkillData, Int32, Int32>(master_npc, null, master_threat, 0);

				addEnemy(p_master);
			}
		}

		private void beAttacked(object arg)
		{
			// arg3 carries the skill data; its skill id selects which attacked-type statuses are
			// cleared.
			var p = arg as EventArgument<EntityComponent, SkillHurt, EntitySkillData>;
			if(null == p)
			{
				return;
			}
			//这里可以判断是否仅抵抗技能影响，或者仅抵抗物理伤害
			if (!p.arg3.isHelpSkill())
			{
				// Help skills neither raise the AI event nor clear statuses.
				m_Npc.SendAiEvent(AIEventEnum.AE_BE_ATTACKED);

				//被攻击对其影响
				m_Npc.GetComponent<EntityClientBuffStatusContainer>().clearStatusByType(StatusClearType.StatusClearType_Attacked, p.arg3.m_Skill.id);
            }
        }
	}
}
