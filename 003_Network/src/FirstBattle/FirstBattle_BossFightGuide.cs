/*
 * Runs the boss-fight stage of the first battle as a step machine advanced by tick, with one
 * handler per step. start reads the target area from the scene config, spawns the path-point group
 * and locks boss HP. When the player reaches the area, monsters and barriers spawn, input freezes
 * and BattlePrevOpera1 plays; afterwards the fight runs until player HP falls to MainPlayerLockHp.
 * BattlePrevOpera2 then plays, followed by the dragon-soul fetch panel and the use guide, and boss
 * HP unlocks. Once every monster in MonsterGroup is dead, BattleAfterOpera1 plays and the step
 * becomes finish; step.none has no handler and holds the machine while a 2-second timer is
 * pending.
 */
using System;
using UnityEngine;

namespace FirstBattle
{
	class FirstBattle_BossFightGuide : IFirstBattleProc
	{
		enum step
		{
			none,
			check_move_to_area,
			wait_opera_play,
			wait_fetch_dragonsoul,
			wait_use_dragonsoul,
			wait_monster_die,
			wait_player_hp_to_1,
			finish = 100
		}

		const Int32 DragonSoulUseGuide = 4;

		const Int32 MoveTargetArea = 3;
		const Int32 PathPointGroup = 5;
		const Int32 MonsterGroup = 6;
		const Int32 BarrierGroup = 23;

		const Int32 BattlePrevOpera1 = 914; //前战斗动画1
		const Int32 BattlePrevOpera2 = 913; //前战斗动画2

		const Int32 BattleAfterOpera1 = 912; //战斗后动画1

		public const UInt32 MainPlayerLockHp = 450;

		step m_step = step.none;
		Vector3 m_MoveTarget = Vector3.zero;
		float m_MoveTargetRadius = 3.0f;
		/// <summary>
		/// Records which opera was started, so proc_wait_opera_play knows which step follows it.
		/// </summary>
		private int curPlayOperaId = 0;

		public override void start()
		{
			SceneConfig SceneCfg = TSingleton<NpcConfigManager>.Me.GetSceneConfig(FirstBattleSystem.FirstBattleMapId);
			RegionDef MoveTargetArea_0 = SceneCfg.getNpcArea(MoveTargetArea);

			m_MoveTarget = MoveTargetArea_0.XYZ;
			// The area width is scaled by 0.01 into the arrival radius, so a width of 300 gives
			// 3.0; the 3.0 default is replaced here.
			m_MoveTargetRadius = MoveTargetArea_0.width * 0.01f;

			PlayerAlwaysPanel.Me.ShowPanel();
			m_step = step.check_move_to_area;

			TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(PathPointGroup);
			TSingleton<FirstBattleSystem>.Me.LockBossHp = true;
        }

		public override void tick()
		{
			switch (m_step)
			{
				case step.check_move_to_area:
					{
						proc_check_move_to_area();
					}
					break;
				case step.wait_opera_play:
					{
						proc_wait_opera_play();
					}
					break;
                case step.wait_fetch_dragonsoul:
                    {
                        proc_wait_fetch_dragonsoul();
                    }
                    break;
				case step.wait_use_dragonsoul:
					{
						proc_wait_use_dragonsoul();
					}
					break;
				case step.wait_monster_die:
					{
						proc_wait_monster_die();
					}
					break;
				case step.wait_player_hp_to_1:
					{
						proc_wait_player_hp_to_1();
					}
					break;
			}
		}

		public override void finish()
		{

		}

		public override bool is_finish
		{
			get
			{
				return (step.finish == m_step);
			}
		}

		void proc_wait_monster_die()
		{
			// Waits until no live monster remains in MonsterGroup; IsAllMonsterNpcDieInGroup also
			// returns true when the group tracks no NPCs.
			if (false == TSingleton<FirstBattleSystem>.Me.IsAllMonsterNpcDieInGroup(MonsterGroup))
			{
				return;
			}

			MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
			if (role)
			{
				role.SetValueT<UInt32>("DragsoulTransId", (UInt32)0);
				role.TriggerEvent((int)EntityEvent.EntityHurtDecHp, null);
			}
			// Parking on step.none keeps tick from running this handler again while the timer
			// waits.
			m_step = step.none;

			TSingleton<FirstBattleSystem>.Me.CanMove = false;
			TSingleton<FirstBattleSystem>.Me.CanAttack = false;

			UtilGlobalTimer._AddOnceTimer(2.0f, () =>
			{
				// The callback does nothing if the battle has stopped or the step has moved on
				// during the 2-second wait.
				if (false == TSingleton<FirstBattleSystem>.Me.Valid)
				{
					return;
				}

				if (step.none != m_step)
					return;

				m_step = step.wait_opera_play;
				curPlayOperaId = BattleAfterOpera1;
				TSingleton<SDOperaSystem>.Me.startOpera(curPlayOperaId);

				if (FirstBattleGuidePanel.Me)
				{
					FirstBattleGuidePanel.Me.ShowHideParent(false);
				}

			}, true);
		}

		void proc_wait_opera_play()
		{
			// Nothing happens until the opera in curPlayOperaId stops playing. The guide panel is
			// then shown again, and the opera id chooses the next step.
			if (TSingleton<SDOperaSystem>.Me.isOperaPlaying(curPlayOperaId))
				return;

			if (FirstBattleGuidePanel.Me)
			{
				FirstBattleGuidePanel.Me.ShowHideParent(true);
			}

			if (BattlePrevOpera1 == curPlayOperaId)
			{
				TSingleton<FirstBattleSystem>.Me.CanMove = true;
				TSingleton<FirstBattleSystem>.Me.CanAttack = true;
				m_step = step.wait_player_hp_to_1;
				TSingleton<ServerSingleInstance.GameNpcManager>.Me.ResumeAllNpcAI();
			}
			else if (BattlePrevOpera2 == curPlayOperaId)
			{
				TSingleton<FirstBattleSystem>.Me.CanMove = false;
				TSingleton<FirstBattleSystem>.Me.CanAttack = false;
				m_step = step.wait_fetch_dragonsoul;
				TSingleton<ServerSingleInstance.GameNpcManager>.Me.PauseAllNpcAI();
                DragonSoulFetchPanel.Me.ShowPanel();
			}
			else if (BattleAfterOpera1 == curPlayOperaId)
			{
				m_step = step.finish;
			}
		}
        void proc_wait_use_dragonsoul()
        {
            // Waits while DragonSoulUseGuide is still the current guide, then until
            // DragsoulTransId becomes nonzero; a missing player ends the stage instead.
            if (NewPlayerGuidePanel.Me.m_CurrGuideId == DragonSoulUseGuide)
            {
                return;
            }
            MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == role)
            {
                m_step = step.finish;
                return;
            }

            if (role.GetValueT<UInt32>("DragsoulTransId", 0) == 0)
            {
                return;
            }

            TSingleton<FirstBattleSystem>.Me.CanMove = true;
            TSingleton<FirstBattleSystem>.Me.CanAttack = true;
            m_step = step.wait_monster_die;
            TSingleton<ServerSingleInstance.GameNpcManager>.Me.ResumeAllNpcAI();

            // Boss HP stays locked from start until this point.
            TSingleton<FirstBattleSystem>.Me.LockBossHp = false;
        }
        void proc_wait_fetch_dragonsoul()
        {
            // Both the logic flag and the visible flag of the fetch panel must be off before the
            // use guide starts.
            if (DragonSoulFetchPanel.Me.logicVisible)
            {
                return;
            }
            if (DragonSoulFetchPanel.Me.visible)
            {
                return;
            }

            NewPlayerGuidePanel.Me.StartGuide(DragonSoulUseGuide);
            m_step = step.wait_use_dragonsoul;
        }

		void proc_wait_player_hp_to_1()
		{
			MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
			if (null == role)
			{
				m_step = step.finish;
				TSingleton<ServerSingleInstance.GameNpcManager>.Me.PauseAllNpcAI();
				return;
			}

			// Continues only when HP is at or below MainPlayerLockHp: an HP of 451 keeps waiting,
			// while 450 proceeds.
			if (role.GetValueT<UInt32>("HP", 0) > MainPlayerLockHp)
			{
				return;
			}

			m_step = step.none;

			TSingleton<ServerSingleInstance.GameNpcManager>.Me.PauseAllNpcAI();
			EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(),
				(int)EntityEvent.EntityHurtDecHp, null);

			UtilGlobalTimer._AddOnceTimer(2.0f, () =>
			{
				if (false == TSingleton<FirstBattleSystem>.Me.Valid)
				{
					return;
				}

				if (step.none != m_step)
					return;

				if (FirstBattleGuidePanel.Me)
				{
					FirstBattleGuidePanel.Me.ShowHideParent(false);

				}

				m_step = step.wait_opera_play;
				curPlayOperaId = BattlePrevOpera2;
				TSingleton<SDOperaSystem>.Me.startOpera(BattlePrevOpera2);

			}, true);
		}

		void proc_check_move_to_area()
		{
			Vector3 pos = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
			// Arrival means the player is within m_MoveTargetRadius of the area centre; until
			// then, each tick returns here.
			if (Vector3.Distance(pos, m_MoveTarget) > m_MoveTargetRadius)
				return;

			// The path points are replaced by the monster and barrier groups. NPC AI stays paused,
			// with movement and attacks off, until BattlePrevOpera1 ends.
			TSingleton<FirstBattleSystem>.Me.DeleteNpcGroup(PathPointGroup);
			TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(MonsterGroup);
			TSingleton<FirstBattleSystem>.Me.CreateNpcGroup(BarrierGroup);

			TSingleton<ServerSingleInstance.GameNpcManager>.Me.PauseAllNpcAI();

			TSingleton<FirstBattleSystem>.Me.CanMove = false;
			TSingleton<FirstBattleSystem>.Me.CanAttack = false;

			EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(),
				(int)EntityEvent.EntityHurtDecHp, null);

			if (FirstBattleGuidePanel.Me)
			{
				FirstBattleGuidePanel.Me.ShowHideParent(false);
			}

			m_step = step.wait_opera_play;
			curPlayOperaId = BattlePrevOpera1;
			TSingleton<SDOperaSystem>.Me.startOpera(curPlayOperaId);
		}
	};
}
