/*
 * Runs the first battle's movement tutorial as a small state machine that tick advances. start
 * reads a target circle from area 1 of scene config 999, shows the player panel and the talk
 * bubble panel, and spawns the path-point NPC group. tick first reveals the joystick background
 * and then posts one subtitle bubble over the player. On every tick it also checks whether the
 * player is inside the circle. Reaching the circle, or having no player component, sets the finish
 * step, and finish swaps the path-point group for the barrier group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FirstBattle
{
    class FirstBattle_MoveGuide : IFirstBattleProc
    {
        enum step
        {
            none,
            show_joy_stick,
            show_opera_subtitle,
            check_in_erea,
            /// <summary>
            /// Only equality matters here: is_finish compares m_step against this value.
            /// </summary>
            finish = 10,
        };

        const int MoveTargetArea = 1;       // npc group 1 的区域1内
        const int PathPointGroup = 1;
        const int BarrierGroup = 21;

        private step m_step = step.none;

        private Vector3 m_MoveTarget = Vector3.zero;
        /// <summary>
        /// Placeholder radius; start overwrites it with the configured one.
        /// </summary>
        private float m_MoveTargetRadius = 3;

        public override void start()
        {
            SceneConfig scene_conf = TSingleton<NpcConfigManager>.Me.GetSceneConfig(999);
            RegionDef def = scene_conf.getNpcArea(MoveTargetArea);
            m_MoveTarget = def.XYZ;
            // The area width is scaled by 0.01 to become the radius, so a width of 300 gives a
            // radius of 3 units.
            m_MoveTargetRadius = def.width * 0.01f;

            PlayerAlwaysPanel.Me.ShowPanel();

            m_step = step.show_joy_stick;

            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(PathPointGroup);

            NpcTalkBubblePanel.Me.ShowPanel();


        }

        public override void tick()
        {
            switch (m_step)
            {
                case step.show_joy_stick:
                    check_show_joy_stick();
                    break;
                case step.show_opera_subtitle:
                    show_opera_subtitle_list();
                    break;
                default:
                    break;
            }

            // This runs every tick whatever the step, so the player can end the guide even before
            // the joystick or bubble steps have run.
            check_in_trigger_area();
        }

        public override void finish()
        {
            TSingleton<FirstBattleSystem>.Me.DeleteNpcGroup(PathPointGroup);
            TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(BarrierGroup);
        }

        public override bool is_finish
        {
            get
            {
                return m_step == step.finish;
            }
        }


        void check_show_joy_stick()
        {
            // If the panel object is not there yet, the step is left unchanged and the check
            // repeats on the next tick.
            if (null == PlayerAlwaysPanel.Me.gameObject)
                return;

            GameObject joy_stickBg = CoreUtility.findGameObjectX(PlayerAlwaysPanel.Me.gameObject, "JoyStick.JoyStickBackground");
            // A missing joystick background ends the whole guide instead of retrying.
            if (null == joy_stickBg)
            {
                m_step = step.finish;
                return;
            }

            joy_stickBg.SetActive(true);

            m_step = step.show_opera_subtitle;
        }

        void show_opera_subtitle_list()
        {
            // If either check fails, the step stays show_opera_subtitle, so the bubble is retried
            // on the next tick.
            if (NpcTalkBubblePanel.Me == null)
                return;

            if (null == NpcTalkBubblePanel.Me.gameObject)
                return;


            KeyValuePair<UInt64, string> content = new KeyValuePair<ulong, string>(EntityManager.Me.GetPlayerId(), RCD.OperaSubtitleContent(149).Text);
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnNpcTalkBubble, content);

            // The step moves on before the timer is set, so the bubble is posted once.
            // check_in_erea has no case in tick, so from here only the area check does any work.
            m_step = step.check_in_erea;

            // After 6 seconds the same event is sent with empty text for the player id, which
            // clears the bubble.
            UtilGlobalTimer._AddOnceTimer(6, () =>
            {
                UtilGlobalEvent._TriggerEvent(GlobalEvent.OnNpcTalkBubble, new KeyValuePair<UInt64, string>(EntityManager.Me.GetPlayerId(), ""));
            });
        }

        void check_in_trigger_area()
        {
            MainPlayerBaseComponent player_cmpt = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            // Without a player component the guide cannot be completed, so it ends at once.
            if (null == player_cmpt)
            {
                m_step = step.finish;
                return;
            }

            Vector3 loc = player_cmpt.transform.position;
            // For example, a distance of 4.2 with a radius of 3 returns and keeps waiting, while a
            // distance of 2.5 falls through to the trigger.
            if (Vector3.Distance(loc, m_MoveTarget) > m_MoveTargetRadius)
                return;


            m_step = step.finish;
            //do trigger
            player_cmpt.TriggerEvent(BarrierGroup);


            // Attack and movement stay off after this step; finish here does not turn them back
            // on.
            TSingleton<FirstBattleSystem>.Me.CanAttack = false;
            TSingleton<FirstBattleSystem>.Me.CanMove = false;
        }
    }
}
