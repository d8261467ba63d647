/*
 * Player combat hooks driven by entity events: attacking or being hit clears the matching
 * statuses, and added enemies feed threat into the enemy manager. The constructor registers three
 * handlers and destroy unregisters the same three, so the handlers stay attached until destroy is
 * called.
 */
using UnityEngine;

namespace PlayerLogic
{
    public class ServerPlayerLogic_PkEntry : ServerPlayerLogic
    {
        public ServerPlayerLogic_PkEntry(EntityPlayerServerLogicComponent player)
            : base(player)
        {
            m_Player.RegisterEvent((int)EntityEvent.ServerPkEntry_AttackMe, attackMe);
            m_Player.RegisterEvent((int)EntityEvent.ServerPkEntry_beAttacked, beAttacked);
            m_Player.RegisterEvent((int)EntityEvent.ServerPkEntry_AddEnemy, addEnemy);
        }

        public override void destroy()
        {
            base.destroy();
            m_Player.UnregisterEvent((int)EntityEvent.ServerPkEntry_AttackMe, attackMe);
            m_Player.UnregisterEvent((int)EntityEvent.ServerPkEntry_beAttacked, beAttacked);
            m_Player.UnregisterEvent((int)EntityEvent.ServerPkEntry_AddEnemy, addEnemy);
        }

        private void attackMe(object arg)
        {
            EntityClientBuffStatusContainer container = m_Player.GetComponent<EntityClientBuffStatusContainer>();
            // Clears Attack-type statuses, passing 0 as the id argument.
            container.clearStatusByType(StatusClearType.StatusClearType_Attack, 0);
        }

        void addEnemy(object arg)
        {
            // An argument of any other type is ignored.
            EventArgument<EntityComponent, EntitySkillData, int, int> param = arg as EventArgument<EntityComponent, EntitySkillData, int, int>;
            if (param == null)
            {
                return;
            }

            EntityComponent target = param.arg1;
            int threat = param.arg3;
            int logicId = param.arg4;

            m_Player.GetComponent<EntityEnemyManagerComponent>().addThreat(target, threat, logicId, true);

            // If the target has a master, the master receives a share of the threat through a
            // recursive call, which repeats up the chain until no master entity is found.
            EntityComponent owner = EntityManager.Me.GetEntityComponent<EntityComponent>(target.GetValueT<ulong>(EntityPropertyID.Master));
            if (null != owner)
            {
                NpcProperty prop = RCD.NpcProperty((int)target.GetValueT<uint>(EntityPropertyID.LogicID));
                // CallerThreat is a percentage with integer truncation: threat 200 with
                // CallerThreat 50 gives 100, while threat 3 with 33 gives 0.
                int threat1 = threat * prop.CallerThreat / 100;

                EventArgument<EntityComponent, EntitySkillData, int, int> param1 = new EventArgument<EntityComponent, EntitySkillData, int, int>(owner, null, threat1, 0);
                addEnemy(param1);
            }
        }

        void beAttacked(object arg)
        {
            EventArgument<EntityComponent, SkillHurt, EntitySkillData> param = arg as EventArgument<EntityComponent, SkillHurt, EntitySkillData>;
            if (param == null)
            {
                return;
            }

            // Help skills leave statuses in place; other skills clear Attacked-type statuses,
            // passing the skill id.
            if (!param.arg3.isHelpSkill())
            {
                EntityClientBuffStatusContainer container = m_Player.GetComponent<EntityClientBuffStatusContainer>();
                container.clearStatusByType(StatusClearType.StatusClearType_Attacked, param.arg3.m_Skill.id);
            }
        }
    }
}
