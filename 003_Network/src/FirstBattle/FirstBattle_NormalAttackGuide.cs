/*
 * Runs the first battle's normal-attack tutorial: an opening opera, a guided attack, a fight
 * against monster group 2, and a closing opera. start spawns the monster group and the boy group,
 * pauses all NPC AI, and one second later starts opera 910. tick dispatches on m_step. Delays are
 * handled with one-shot timers, which park m_step at none and, when they fire, advance only if
 * FirstBattleSystem is still valid and the step is still none. finish turns movement and attack
 * back on, removes the monster group and resumes NPC AI.
 */
using UnityEngine;
using ServerSingleInstance;

namespace FirstBattle
{
    public class FirstBattle_NormalAttackGuide : IFirstBattleProc
    {
        enum step
        {
            none,
            wait_opera_play,
            wait_normal_attack_guide,
            wait_monster_die,

            finish = 100,
        }


        const int BattlePrevOpera = 910;        // 退终端对话
        const int BattleAfterOpera = 911;       // 小屁孩对话

        const int NormalAttackGuideId = 2;

        const int MonsterGroup = 2;

        const int BoyGroup = 101;


        private step m_step = step.none;

        /// <summary>
        /// Id of the opera that proc_wait_opera_play waits on. If it is still 0 when that step
        /// runs, the guide finishes at once.
        /// </summary>
        private int curPlayOperaId;

        public override void start()
        {

            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(MonsterGroup);
            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(BoyGroup);

            TSingleton<GameNpcManager>.Me.PauseAllNpcAI();

            // The none step has no case in tick, so nothing advances until the timer below fires.
            m_step = step.none;

            UtilGlobalTimer._AddOnceTimer(1, () =>
            {
                if (!TSingleton<FirstBattleSystem>.Me.Valid)
                    return;

                // If anything has already moved the step on, the timer does nothing, so the opera
                // starts at most once.
                if (m_step != step.none)
                    return;

                curPlayOperaId = BattlePrevOpera;

                if (FirstBattleGuidePanel.Me)
                {
                    // The guide panel is hidden while an opera plays and shown again when each
                    // opera ends.
                    FirstBattleGuidePanel.Me.ShowHideParent(false);
                }

                TSingleton<SDOperaSystem>.Me.startOpera(curPlayOperaId);

                m_step = step.wait_opera_play;
            });



        }


        public override void tick()
        {
            switch (m_step)
            {
                case step.wait_opera_play:
                    proc_wait_opera_play();
                    break;

                case step.wait_monster_die:
                    proc_wait_monster_die();
                    break;
                case step.wait_normal_attack_guide:
                    proc_wait_normal_attack();
                    break;


                default:
                    break;
            }
        }

        public override void finish()
        {
            TSingleton<FirstBattleSystem>.Me.CanMove = true;
            TSingleton<FirstBattleSystem>.Me.CanAttack = true;
            TSingleton<FirstBattleSystem>.Me.DeleteNpcGroup(MonsterGroup);
            TSingleton<GameNpcManager>.Me.ResumeAllNpcAI();
        }

        public override bool is_finish
        {
            get
            {
                return m_step == step.finish;
            }
        }

        private void proc_wait_opera_play()
        {
            if (curPlayOperaId == 0)
            {
                m_step = step.finish;
                return;
            }

            //等待当前对话结束，继续后续的
            if (TSingleton<SDOperaSystem>.Me.isOperaPlaying(curPlayOperaId))
                return;

            //对话结束

            if (BattlePrevOpera == curPlayOperaId)
            {
                if (FirstBattleGuidePanel.Me)
                {
                    FirstBattleGuidePanel.Me.ShowHideParent(true);
                }

                //下一步  ：等待战斗引导

                m_step = step.none;

                //怪物开始移动
                TSingleton<GameNpcManager>.Me.ResumeAllNpcAI();


                // When opera 910 ends, the monsters move for 2 seconds while the player is held
                // still. The timer then pauses the NPCs again and opens guide 2.
                TSingleton<FirstBattleSystem>.Me.CanMove = false;
                TSingleton<FirstBattleSystem>.Me.CanAttack = false;

                float TriggerAttackGuideTime = 2;
                //开启引导
                UtilGlobalTimer._AddOnceTimer(TriggerAttackGuideTime, () =>
                {
                    // Movement and attack are turned back on before the validity checks, so they
                    // are restored even if the timer then returns early.
                    TSingleton<FirstBattleSystem>.Me.CanMove = true;
                    TSingleton<FirstBattleSystem>.Me.CanAttack = true;

                    if (!TSingleton<FirstBattleSystem>.Me.Valid)
                        return;

                    if (m_step != step.none)
                        return;

                    //再次暂停NPC 
                    TSingleton<GameNpcManager>.Me.PauseAllNpcAI();

                    //下一步  ：等待战斗引导
                    m_step = step.wait_normal_attack_guide;

                    // proc_wait_normal_attack waits until the panel's current guide id is no
                    // longer 2.
                    NewPlayerGuidePanel.Me.StartGuide(NormalAttackGuideId);
                });


                return;
            }


            //小屁孩对话

            if (BattleAfterOpera == curPlayOperaId)
            {
                if (FirstBattleGuidePanel.Me)
                {
                    FirstBattleGuidePanel.Me.ShowHideParent(true);
                }

                // Closing opera 911 has ended, so the guide is done. Any other id leaves the step
                // at wait_opera_play, and the check repeats on every tick.
                m_step = step.finish;
            }


            return;


        }

        private void proc_wait_normal_attack()
        {
            // While the panel still shows guide 2, the guided attack is not over.
            if (NormalAttackGuideId == NewPlayerGuidePanel.Me.m_CurrGuideId)
                return;

            //开启怪物死亡检查
            m_step = step.wait_monster_die;

            //怪物开始移动
            TSingleton<GameNpcManager>.Me.ResumeAllNpcAI();

           
        }

        private void proc_wait_monster_die()
        {
            // Waits until FirstBattleSystem reports every monster in group 2 as dead.
            if (!TSingleton<FirstBattleSystem>.Me.IsAllMonsterNpcDieInGroup(MonsterGroup))
                return;

            //触发怪物死亡 ，防止出现没有触发的情况


            m_step = step.none;


            //暂停移动
            TSingleton<FirstBattleSystem>.Me.CanMove = false;
            // The player is frozen for the victory dialogue, and OnNpcDie is then raised on the
            // player entity with null data. Movement and attack stay off until finish turns them
            // back on.
            TSingleton<FirstBattleSystem>.Me.CanAttack = false;

            //让玩家也触发怪物死亡逻辑 
            EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(), (int)EntityEvent.OnNpcDie, null);

            //胜利对话
            UtilGlobalTimer._AddOnceTimer(2.5f, () =>
            {

                if (!TSingleton<FirstBattleSystem>.Me.Valid)
                    return;

                if (m_step != step.none)
                    return;

                //下一步  ：播放后续对话
                m_step = step.wait_opera_play;

                // Setting 911 sends the next proc_wait_opera_play into the closing branch, which
                // finishes the guide once this opera stops playing.
                curPlayOperaId = BattleAfterOpera;

                TSingleton<SDOperaSystem>.Me.startOpera(curPlayOperaId);

                if (FirstBattleGuidePanel.Me)
                {
                    // Hidden here and shown again by the 911 branch once the opera ends.
                    FirstBattleGuidePanel.Me.ShowHideParent(false);
                }

            }, true );






        }



    }
}
