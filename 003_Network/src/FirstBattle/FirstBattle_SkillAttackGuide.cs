/*
 * Runs the first battle's skill-attack tutorial: walk to area 2 of scene config 999, follow skill
 * guide 3, then defeat monster group 4. start reads the target circle, shows the player panel and
 * spawns path-point group 3. Arriving in the circle interrupts the player's movement, swaps the
 * path points for the monster and barrier groups, pauses NPC AI and, one second later, opens guide
 * 3. Once the guide panel moves off guide 3, AI resumes and the step waits for every monster in
 * group 4 to die. finish deletes only the monster group.
 */
using UnityEngine;
using ServerSingleInstance;

namespace FirstBattle
{
    class FirstBattle_SkillAttackGuide : IFirstBattleProc
    {
        enum step
        {
            none,
            check_move_to_area,
            wait_guide_skill_finish,
            wait_all_monster_die,
            finish = 100,
        };


        const int MoveTargetArea = 2;       // npc区域2
        const int SkillAttackGuideId = 3;
        const int PathPointGroup = 3;
        const int MonsterGroup = 4;
        const int BarrierGroup = 22;

        private step m_step = step.none;

        private Vector3 m_MoveTarget = Vector3.zero;
        /// <summary>
        /// Placeholder radius; start overwrites it from the area config.
        /// </summary>
        private float m_MoveTargetRadius = 3;

        public override void start()
        {
            SceneConfig scene_conf = TSingleton<NpcConfigManager>.Me.GetSceneConfig(999);
            RegionDef def = scene_conf.getNpcArea(MoveTargetArea);
            m_MoveTarget = def.XYZ;
            // The width is scaled by 0.01 to give the radius, so a width of 500 gives a radius of
            // 5 units.
            m_MoveTargetRadius = def.width * 0.01f;

            PlayerAlwaysPanel.Me.ShowPanel();

            m_step = step.check_move_to_area;

            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(PathPointGroup);

        }

        public override void tick()
        {
            switch (m_step)
            {
                case step.check_move_to_area:
                    proc_check_move_to_area();
                    break;

                case step.wait_guide_skill_finish:
                    proc_wait_skill_attack_finish();
                    break;
                case step.wait_all_monster_die:
                    proc_wait_all_monster_ide();
                    break;

                default:
                    break;
            }
        }

        public override void finish()
        {
            // Only the monster group is removed; the barrier group created on arrival is left in
            // place.
            TSingleton<FirstBattleSystem>.Me.DeleteNpcGroup(MonsterGroup, false);
        }

        public override bool is_finish
        {
            get
            {
                return m_step == step.finish;
            }
        }


        void proc_check_move_to_area()
        {
            MainPlayerBaseComponent player_cmpt = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == player_cmpt)
            {
                // With no player component the guide ends before any monsters are spawned.
                m_step = step.finish;
                return;
            }

            Vector3 loc = player_cmpt.transform.position;
            // While outside the radius, the step stays check_move_to_area and is polled again on
            // the next tick.
            if (Vector3.Distance(loc, m_MoveTarget) > m_MoveTargetRadius)
                return;

            //do trigger

            player_cmpt.TriggerEvent((int)EntityEvent.InterruptMoving);

            TSingleton<FirstBattleSystem>.Me.DeleteNpcGroup(PathPointGroup);
            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(MonsterGroup);
            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(BarrierGroup);

            // Pausing AI keeps the newly spawned monsters idle during the one-second freeze and
            // while the guide is shown.
            TSingleton<GameNpcManager>.Me.PauseAllNpcAI();

            // The none step has no tick case, which parks the state machine until the timer fires.
            m_step = step.none;

            TSingleton<FirstBattleSystem>.Me.CanMove = false;
            TSingleton<FirstBattleSystem>.Me.CanAttack = false;

            UtilGlobalTimer._AddOnceTimer(1, () =>
            {
                // Input is restored before the validity checks, so it comes back even if the timer
                // returns early.
                TSingleton<FirstBattleSystem>.Me.CanMove = true;
                TSingleton<FirstBattleSystem>.Me.CanAttack = true;

                if (!TSingleton<FirstBattleSystem>.Me.Valid)
                    return;

                if (m_step != step.none)
                    return;

                m_step = step.wait_guide_skill_finish;

                NewPlayerGuidePanel.Me.StartGuide(SkillAttackGuideId);
            });

        }


        void proc_wait_skill_attack_finish()
        {
            // While the panel's current guide is still 3, the player has not finished the guided
            // skill.
            if (SkillAttackGuideId == NewPlayerGuidePanel.Me.m_CurrGuideId)
                return;

            //下一步
            m_step = step.wait_all_monster_die;

            // Monsters start acting only after the guide closes.
            TSingleton<GameNpcManager>.Me.ResumeAllNpcAI();
        }

        void proc_wait_all_monster_ide()
        {
            if (!TSingleton<FirstBattleSystem>.Me.IsAllMonsterNpcDieInGroup(MonsterGroup))
                return;

            // Ends as soon as every monster in group 4 is dead.
            m_step = step.finish;
        }
    }
}
