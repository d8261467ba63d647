/*
 * Drives an NPC's movement on the server. It reads speeds, ranges and a patrol route from the
 * NPC's config and birth data, picks the current move speed, and turns destinations into navmesh
 * paths sent as NpcMoveSyncMsg entity events. goPos, goToFindPath, wander, flee and callHelper all
 * end in navmeshGo or navmeshGo1, which record the path's last point in m_MoveDstPos; the patrol
 * state machine compares the NPC's position with that point to decide when it has arrived. A
 * server-controlled move from serverCtrlMove sets the speed until the ServerControlMoveFinished
 * event clears it. Vector3.zero stands for "none" in MoveTarget, m_MoveDstPos and PatrolBreakPos.
 */
using System;
using System.Collections.Generic;
using Network;
using UnityEngine;
using ServerScript;
using ServerSingleInstance;

namespace NpcLogic
{
	// 这是一个有移动能力的npc类（npc的一个逻辑）
	public class ServerNpcLogic_Move : ServerNpcLogic
	{
		/// <summary>
		/// Number of failed path attempts after which mayNeedGoHome raises AE_MV_OUTOF_RANGE; at 1,
		/// the first failure already does.
		/// </summary>
		public const uint NeedGoHomeNoway = 1;

		//npc出生时候的朝向角度
		public ushort BirthDirection = 0;
		//npc出生时候的出生点位置
		public Vector3 BirthPos = Vector3.zero;
		//npc(怪物)开始追逐玩家的警戒范围，玩家进入该范围时候就立即开始追逐
		public float ViewRange = 5.0f;
		//npc（怪物）的追逐范围，追逐时候，离怪物出生点的距离不可以超过该范围，否则回城
		public float ChaseRange = 5.0f;
		//怪物群集地范围
		public float HelpRange;
		//威胁范围,玩家离怪物的距离不可以超过该范围
		public float ThreatRange = 5.0f;
		//怪物游荡范围，以怪物初始位置为中心点，任选一位置作为目的地，移动向该目的地
		//此时怪物的状态是闲置时候的状态,不是战斗状态
		public uint NoWander = 0;
		//战斗中移动速度
		public int BattleSpeed = 50;
		//出生移动速度
		public int MoveSpeed = 20;

		//巡逻路线上的各个编号的点列表
		public List<Vector3> m_PatrolPath = new List<Vector3 >();
		//server端控制npc行为的状态标志
		public ServerCtrlStep m_ServerCtrl = ServerCtrlStep.ServerCtrlStep_None;
		//巡逻状态机的当前状态
		public PatrolState m_PatrolState;
		//目标点
		public Vector3 m_MoveDstPos = Vector3.zero;
		//下个巡逻点的编号
		public int PatrolIndex = 0;
		//如果怪物的巡逻线路是单线的就填true，如果有回路就填false。例如：1-2-3-1-2-3....
		public bool isOnePatrol = false;
		//怪物的移动状态
		public MoveMentType m_MovementType = MoveMentType.MoveMent_NONE;
		//怪物无路可走的次数
		public uint NoPathCount = 0;
		//巡逻时候，最后走到的点的位置
		public Vector3 PatrolBreakPos = Vector3.zero;

		/// <summary>
		/// Speed that setupMoveSpeed uses while a server-controlled move is active; 0 lets the
		/// normal speed rules apply instead.
		/// </summary>
		public int m_ServerCtrlSpeed = 100;
		/// <summary>
		/// The flag given to serverCtrlMove with the EMS_SERVERCTRL bit ORed in; cleared to 0 when
		/// the server move finishes.
		/// </summary>
		uint m_ServerCtrlFlag = 0;

		/// <summary>
		/// flee keeps picking random destinations while this is above 0, and ends the flee once it
		/// is 0 and the NPC has stopped.
		/// </summary>
		public uint m_FleeTime = 0;
		public float m_FleeMinDistance;
		public float m_FleeMaxDistance;
		//------------------------------------------------------------
		// 构造函数
		//------------------------------------------------------------
		public ServerNpcLogic_Move(EntityNpcServerLogicComponent npc)
			: base (npc)
		{
			// Config ranges are in hundredths of a unit, hence the divisions by 100 below; for
			// example, View 500 gives a ViewRange of 5.0.
			NpcProperty CfgNpc = RCD.NpcProperty ((int)npc.GetValueT<uint> ("LogicID", 0));
			MoveSpeed = CfgNpc.Speed;
			BattleSpeed = CfgNpc.Mvspd;

			ViewRange = CfgNpc.View/100.0f;
			ChaseRange = CfgNpc.ChaseRange/100.0f;
			ThreatRange = CfgNpc.ThreatView/100.0f;
			// NoWander stays in config units here; wander divides it by 100 when it uses it.
			NoWander = CfgNpc.NoWander;

			NpcDef birthdata = m_Npc.GetValueT<NpcDef> ("NpcBirthData", null);
			if (null != birthdata)
			{
				// Fills m_PatrolPath from the birth data's patrol field; an NPC without birth data
				// keeps an empty route, and patrol then returns at once.
				PatrolPath.parse_partol_list (m_PatrolPath, birthdata.patrol);
				// A patrol starts from its point 0 (where patrol NPCs are born) towards the next.
				if (hasPatrolPath)
					m_PatrolState = PatrolState.Patrol_Go_Next;
				// Without birth data, BirthDirection and BirthPos keep 0 and Vector3.zero.
				BirthDirection = (ushort)birthdata.dir;
				BirthPos = birthdata.XYZ;
			}

			// m_ServerCtrl is still None here, so the config speed plus buffs sets the starting
			// "MoveSpeed".
			setupMoveSpeed ();

			// Both handlers are removed again in destroy.
			m_Npc.RegisterEvent((int)EntityEvent.ServerControlMoveFinished,OnServerCtrlMoveArrived);
			m_Npc.ConnectProperty("BoolState", OnBoolStateChanged);
		}

		//------------------------------------------------------------
		// 析构函数
		//------------------------------------------------------------
		//清理
		public override void destroy()
		{
			base.destroy ();
			m_Npc.UnregisterEvent((int)EntityEvent.ServerControlMoveFinished,OnServerCtrlMoveArrived);
			m_Npc.DisconnectProperty("BoolState", OnBoolStateChanged);
		}

		//------------------------------------------------------------
		void OnBoolStateChanged(string property, object oldVal, System.Object newVal)
		{
			// Only a change of bit 1u from clear to set matters: a moving NPC is halted in place
			// at that moment, while the bit staying set or being cleared does nothing.
			UInt32 oldState = (UInt32)oldVal;
			UInt32 newState = (UInt32)newVal;
			bool old_has = MathTools.has_bits(oldState, 1u) != 0;
			bool new_has = MathTools.has_bits(newState, 1u) != 0;
			if(!old_has && new_has)
			{
				if(isMoving)
					sendStop();
			}
		}
		//是否处于移动状态
		public bool isMoving
		{
			get
			{
				// A MoveTarget of Vector3.zero means the NPC has no move target.
				return Vector3.zero != m_Npc.GetComponent<EntityTransComponent>().MoveTarget;
			}
		}

		public void setupMoveSpeed()
		{
			// Priority order: an active server-controlled move with a nonzero speed wins; an NPC
			// under ES_LOCK_OPERATOR keeps its current speed untouched; otherwise the config speed
			// plus buffs is used.
			if (m_ServerCtrl != ServerCtrlStep.ServerCtrlStep_None && m_ServerCtrlSpeed != 0)
			{
				m_Npc.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(m_ServerCtrlSpeed));
				return;
			}
			if (m_Npc.HasEntityState(EntityStateIndex.ES_LOCK_OPERATOR))
			{
				return;
			}

			Int32 additionvalue = 0;
			Int32 additionpercent = 0;
			EntityClientBuffStatusContainer buff_status_con = m_Npc.GetComponent<EntityClientBuffStatusContainer>();
			if (null != buff_status_con)
			{
				// Net buff effect: additions minus subtractions, once as a flat value and once as
				// a percentage.
				additionvalue = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddValue) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubValue));
				additionpercent = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddPercent) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubPercent));
			}
			int speed = MoveSpeed;

			// Battle speed applies in battle, and also to any NPC whose IsCanFight property is
			// false.
			if (m_Npc.HasBoolState(StateBoolType.StateBoolType_Battle)||!m_Npc.GetValueT<bool>("IsCanFight", true))
			{
				speed = BattleSpeed;
			}

			// Flat bonus first, then percent: speed 50 with +10 flat and +20% gives (50+10)*1.2 =
			// 72; a negative result is clamped to 0.
			int timeraddition = (int)((speed + additionvalue)*(1.0f+additionpercent/100.0f));
			if (timeraddition < 0)
			{
				timeraddition = 0;
			}
			m_Npc.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(timeraddition));
		}

		/// <summary>
		/// Uses the same buff formula as setupMoveSpeed, but always starts from BattleSpeed and
		/// ignores server control, ES_LOCK_OPERATOR and battle state.
		/// </summary>
		public void forceSetBattleSpeed()
		{
			Int32 additionvalue = 0;
			Int32 additionpercent = 0;
			EntityClientBuffStatusContainer buff_status_con = m_Npc.GetComponent<EntityClientBuffStatusContainer>();
			if (null != buff_status_con)
			{
				additionvalue = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddValue) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubValue));
				additionpercent = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddPercent) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubPercent));
			}

			int speed = BattleSpeed;
			int timeraddition = (int)(((float)speed + additionvalue)*(1.0f+additionpercent/100.0f));
			if (timeraddition < 0)
			{
				timeraddition = 0;
			}

			m_Npc.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(timeraddition));
		}

		/// <summary>
		/// Like forceSetBattleSpeed, but always starts from MoveSpeed.
		/// </summary>
		public void forceSetNormalSpeed()
		{
			Int32 additionvalue = 0;
			Int32 additionpercent = 0;
			EntityClientBuffStatusContainer buff_status_con = m_Npc.GetComponent<EntityClientBuffStatusContainer>();
			if (null != buff_status_con)
			{
				additionvalue = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddValue) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubValue));
				additionpercent = (int)(buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddPercent) - buff_status_con.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubPercent));
			}

			int speed = MoveSpeed;
			int timeraddition = (int)(((float)speed + additionvalue)*(1.0f+additionpercent/100.0f));
			if (timeraddition < 0)
			{
				timeraddition = 0;
			}

			m_Npc.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(timeraddition));
		}

		public void mayNeedGoHome()
		{
			// Counts the path failures reported by goToFindPath; the out-of-range AI event is
			// raised once the count reaches NeedGoHomeNoway.
			NoPathCount++;
			if (NoPathCount >= NeedGoHomeNoway)
			{
				m_Npc.SendAiEvent(AIEventEnum.AE_MV_OUTOF_RANGE);
			}
		}

		//移动到指定位置
		public void goTo(Vector3 pos)
		{
			// Acts only while the NPC is in SceneEntryState_Normal; a missing property reads as
			// SceneEntryState_MAX and also returns.
			SceneEntryState scene_entry_state = (SceneEntryState)m_Npc.GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_MAX);
			if (SceneEntryState.SceneEntryState_Normal != scene_entry_state)
			{
				return;
			}

			// The move goes to the skill command handler as a ShiftSkillClientCmd for this NPC,
			// not as a navmesh path; the NPC's current yaw is converted to config direction for
			// it.
			ShiftSkillClientCmd msg;
			msg = new ShiftSkillClientCmd();
			msg.target.FromEntityID(m_Npc.EntityID);
			msg.pos.XYZ = pos;
			msg.dir = (ushort)ConfigUtil.EulerAngleToConfig(m_Npc.transform.rotation.eulerAngles.y);
			Network.MsgDataHolder.SkillCommandMsg.Me.OnShfitSkillClientCmd1(msg);
		}

		//移动到指定位置
		//des_pos：目标位置 move_type：移动类型（随机、巡逻、追逐）
		public void goPos(Vector3 des_pos,MoveMentType move_type)
		{
			// With no target entity, goToFindPath skips its chase and follow checks and paths
			// straight to des_pos.
			goToFindPath(des_pos, move_type, null);
		}

		//根据指定的起点和终点移动，中间过程用A星寻路
		private bool navmeshGo(Vector3 src,Vector3 des,uint move_flag)
		{
			// If no path is found, m_MoveDstPos is reset to zero so that patrol and other callers
			// see no pending destination.
			List<Vector3> path = new List<Vector3>();
			if (!EntityUtil.NavMeshFindPath(src,des,path))
			{
				m_MoveDstPos = Vector3.zero;
				return false;
			}

			// The speed is recomputed before each new path.
			setupMoveSpeed();

			// The path's last point is the one patrol compares against to detect arrival.
			m_MoveDstPos = path[path.Count - 1];
			NpcMoveSyncMsg msg = new NpcMoveSyncMsg();
			msg.type = move_flag;
			msg.src_pos = m_Npc.transform.position;
			// The message's point list starts with the current position, followed by every path
			// point in order.
			msg.des_pos.Add(msg.src_pos);
			for (int i = 0;i < path.Count;i++)
			{
				msg.des_pos.Add(path[i]);
			}
			EntityUtil.TriggerEntityEvent(m_Npc.EntityID, (int)EntityEvent.NpcMoveSyncMsg, msg);
			return true;
		}

		/// <summary>
		/// Takes the same steps as navmeshGo; wander is its caller here.
		/// </summary>
		private bool navmeshGo1(Vector3 src,Vector3 des,uint move_flag)
		{
			List<Vector3> path = new List<Vector3>();
			if (!EntityUtil.NavMeshFindPath(src,des,path))
			{
				m_MoveDstPos = Vector3.zero;
				return false;
			}

			setupMoveSpeed();

			m_MoveDstPos = path[path.Count - 1];
			NpcMoveSyncMsg msg = new NpcMoveSyncMsg();
			msg.type = move_flag;
			msg.src_pos = m_Npc.transform.position;
			msg.des_pos.Add(msg.src_pos);
			for (int i = 0;i < path.Count;i++)
			{
				msg.des_pos.Add(path[i]);
			}
			EntityUtil.TriggerEntityEvent(m_Npc.EntityID, (int)EntityEvent.NpcMoveSyncMsg, msg);
			return true;
		}


		//目标可能移动，需要改变方向
		public bool goToFindPath(Vector3 des_pos,MoveMentType move_type,EntityComponent target)
		{
            // Order matters here. A move-blocked NPC returns before anything changes. A stale
            // server-controlled state (m_ServerCtrl set while the entity lacks the EMS_SERVERCTRL
            // move flag) is cleared before setupMoveSpeed runs, so the server speed is not reused.
            if (!checkMove())
            {
                return false;
            }
            if (m_ServerCtrl != ServerCtrlStep.ServerCtrlStep_None && EntityUtil.HasMoveFlag(m_Npc, (uint)EMOVE_STATUS.EMS_SERVERCTRL) == false)
            {
                OnServerCtrlMoveArrived(null);
            }
            setupMoveSpeed();

            // m_MovementType is updated even when the call returns early below.
            m_MovementType = move_type;

            Vector3 target_pos = m_Npc.GetComponent<EntityTransComponent>().MoveTarget;
            // If the NPC is already heading to exactly this point, the current path is kept and
            // the call reports success.
            if (target_pos == des_pos)
            {
                return true;
            }

            //看不见的目标直接走过去
            Vector3 src_pos = m_Npc.transform.position;
            Vector3 real_des_pos = des_pos;
            if (null != target)
            {
                // The tolerance is in hundredths of a unit, so 300 means 3.0 units. When chasing,
                // it becomes the skill logic's AttackRange plus getEntityBVR; for example, 200 +
                // 50 = 250, which is 2.5 units.
                uint chase_range = 300;
                if (MoveMentType.MoveMent_Chase == move_type)
                {
					chase_range = (uint)m_Npc.GetNpcLogic<ServerNpcLogic_AiSkill>().AttackRange+EntitySkillCastProcesser.getEntityBVR(m_Npc);
                }
                if (des_pos != Vector3.zero)
                {
                    // If the current move target already lies within that tolerance of des_pos, no
                    // new path is computed while the target moves only slightly.
                    if (Vector3.Distance(target_pos, des_pos) < (chase_range / 100.0f))
                    {
                        return true;
                    }
                }

                if (MoveMentType.MoveMent_Chase == move_type)
                {
                    real_des_pos = getAdjustPos(src_pos, des_pos);
                    // A chase is bounded by ChaseRange around the point where the fight began, not
                    // around BirthPos; beyond that the NPC stops and may be sent home.
                    float chase_dis = Vector3.Distance(m_Npc.GetComponent<EntityEnemyManagerComponent>().getFightBegin(), real_des_pos);
                    if (chase_dis > ChaseRange)
                    {
                        mayNeedGoHome();
						stopMove();
                        return false;
                    }
                }
                else if(MoveMentType.MoveMent_Follow == move_type)
                {
                    real_des_pos = getAdjustPos(src_pos, des_pos);
                }
            }

            // Failing to find a path also counts toward going home.
            bool findpath = navmeshGo(src_pos, real_des_pos, (uint)MoveFlag.MF_MovePath);
            if (!findpath)
            {
                mayNeedGoHome();
				stopMove();
                return false;
            }

            return true;
		}

		/// <summary>
		/// Returns des_pos unchanged, so chase and follow moves aim straight at the given position.
		/// </summary>
		public Vector3 getAdjustPos(Vector3 src_pos, Vector3 des_pos)
		{
			return des_pos;
		}

		//使用的技能是需要调整位置的
		public bool skillMove(Vector3 new_pos)
		{
			return false;
		}

		//停止移动
		public void stopMove()
		{
			// Does nothing when the NPC has no move target.
			if(!isMoving)
				return;

			m_MoveDstPos = Vector3.zero;
			sendStop();
		}

		public void sendStop()
		{
			// A move message whose only point is the current position halts the NPC where it
			// stands; unlike stopMove, this leaves m_MoveDstPos as it is.
			NpcMoveSyncMsg msg = new NpcMoveSyncMsg();
			msg.type = (uint)MoveFlag.MF_Keyboard;
			msg.src_pos = m_Npc.transform.position;
			msg.des_pos.Add(msg.src_pos);
			m_Npc.TriggerEvent((int)EntityEvent.NpcMoveSyncMsg, msg);
		}

		//改变怪物的方向
		public void changeDir(ushort dir)
		{
			// dir is in config units and is converted to a Euler angle for the "Direction"
			// property.
			m_Npc.SetValueT<float>("Direction", ConfigUtil.ConfigToEulerAngle(dir));
		}

		public bool isFullBlock(Vector3 pos)
		{
			return false;
		}

		//是否能移动
		public bool checkMove()
		{
			if(m_Npc.HasBoolState(StateBoolType.StateBoolType_CannotMove))
			{
				return false;
			}

			return true;
		}

		//是否有巡逻状态
		public bool hasPatrolPath
		{
			get
			{
				return m_PatrolPath.Count >0;
			}
		}

		private GameNpcTeam getTeam()
		{
			// Without an NpcTeamId property, team id -1 is looked up; without a GameInstance, no
			// team is returned.
			if (null == GameInstance.Me)
			{
				return null;
			}
			return GameInstance.Me.getTeam(m_Npc.GetValueT<int>("NpcTeamId", -1));
		}

		private bool isTeamEveryOneReady(GameNpcTeam team)
		{
			// Always returns false, so Patrol_Wait_Team in patrol moves straight on to
			// Patrol_Go_Next.
			return false;
		}

		private void TeamGoPatrolIdx(int idx)
		{
			// Callers check getTeam() for null first. Each team member whose route has a point idx
			// is sent there and set to Patrol_Wait_Self; members in Patrol_Go_Back are skipped
			// unless they are this NPC.
			getTeam().ForEachNpc(delegate(EntityComponent npc)
			{
				ServerNpcLogic_Move move = npc.GetComponent<EntityNpcServerLogicComponent>().GetNpcLogic<ServerNpcLogic_Move>();
				if (move.m_PatrolPath.Count > idx && (move == this || move.m_PatrolState != PatrolState.Patrol_Go_Back))
				{
					move.PatrolIndex = idx;
					move.goPos(move.m_PatrolPath[idx], MoveMentType.MoveMent_Patrol);
					move.m_PatrolState = PatrolState.Patrol_Wait_Self;
				}
				return true;
			});
		}

		//巡逻过程
		public void patrol()
		{
			if (m_PatrolPath.Count <= 0)
			{
				return;
			}

			// Runs state transitions within one call until a state has to wait (switch_continue
			// false) or a one-way route ends. After Go_Next or Go_Back issues a move, the state is
			// Patrol_Wait_Self, and its distance check normally ends the loop on the next pass.
			bool switch_continue = true;
			while(switch_continue)
			{
				switch(m_PatrolState)
				{
				case PatrolState.Patrol_Not_GoOn:
				{
					switch_continue = false;
					break;
				}
				case PatrolState.Patrol_Wait_Self:
				{
					// Arrival means being within 0.1 units of the last path point that navmeshGo
					// recorded.
					float dis = Vector3.Distance(m_Npc.transform.position,m_MoveDstPos);
					if (dis > 0.1f)
					{
						switch_continue = false;
					}
					else
					{
						//如果使用了调整寻路，有可能走到目的地时离目要路点有一定的距离
						//判断npc如果有团队，则等待团队的其他成员也到达该点，然后才开始去下个路点
						if (m_Npc.GetValueT<int>("NpcTeamId", 0) != 0)
						{
							m_PatrolState = PatrolState.Patrol_Wait_Team;
						}
						else
						{
							m_PatrolState = PatrolState.Patrol_Go_Next;
						}
					}
					break;
				}
				case PatrolState.Patrol_Wait_Team:
				{
					GameNpcTeam team = getTeam();
					if (null != team && isTeamEveryOneReady(team))
					{
						switch_continue = false;
					}
					else
					{
						m_PatrolState = PatrolState.Patrol_Go_Next;
					}
					break;
				}
				case PatrolState.Patrol_Go_Next:
				{
					// Example with 3 points and PatrolIndex 2: the next index wraps to 0. A
					// looping route heads for point 0, while a one-way route (isOnePatrol) keeps
					// index 2 and stops in Patrol_Not_GoOn.
					int OldPatrolIndex = PatrolIndex;
					Vector3 next_pos = getNextPatrolPos();
					this.PatrolIndex = getNextPatrolIndex();
					//如果是单线巡逻，且走到路的尽头了，不要丢怪
					if (this.PatrolIndex == 0 && isOnePatrol)
					{
						//重新恢复回路
						this.PatrolIndex = OldPatrolIndex;
						m_PatrolState = PatrolState.Patrol_Not_GoOn;
						return;
					}

					GameNpcTeam team = getTeam();
					if (null != team)
					{
						// With a team, every eligible member, this NPC included, is sent to the
						// same index.
						TeamGoPatrolIdx(this.PatrolIndex);
					}
					else
					{
						this.goPos(next_pos, MoveMentType.MoveMent_Patrol);
						m_PatrolState = PatrolState.Patrol_Wait_Self;
					}
					break;
				}
				case PatrolState.Patrol_Go_Back:
				{
					// Resumes at the point that was being walked to, falling back to 0 if the
					// index is past the end of the route.
					if (this.PatrolIndex >= m_PatrolPath.Count)
					{
						this.PatrolIndex = 0;
					}

					GameNpcTeam team = getTeam();
					if (null != team)
					{
						TeamGoPatrolIdx(this.PatrolIndex);
					}
					else
					{
						// Clearing the break position makes isPatrolBreak return false again.
						this.PatrolBreakPos = Vector3.zero;
						this.goPos(m_PatrolPath[PatrolIndex], MoveMentType.MoveMent_Patrol);
						m_PatrolState = PatrolState.Patrol_Wait_Self;
					}
					break;
				}
				}
			}
		}

		public void flee(ulong enemy)
		{
			EntityTransComponent trans_com = m_Npc.GetComponent<EntityTransComponent>();
			EntityEnemyManagerComponent enemy_com = m_Npc.GetComponent<EntityEnemyManagerComponent>();

			Vector3 enemy_pos = EntityUtil.GetEntityPosition(enemy);
			Vector3 fight_begin = enemy_com.getFightBegin();
			// New flee destinations are picked only while flee time remains and the NPC has no
			// move target, so a flee path in progress is not replaced.
			if (m_FleeTime > 0 && trans_com.MoveTarget == Vector3.zero)
			{
				Vector3 src_pos = m_Npc.transform.position;
				Vector3 des_pos = src_pos;
				// Makes up to 4 attempts. des_pos is not reset between them, so each attempt moves
				// a further 25 to 26 units in x and in z from the previous candidate; for example,
				// vx 0.4 gives +25.4 and vx -0.3 gives -25.3.
				for (int i = 0;i < 4;++i)
				{
					float vx = UnityEngine.Random.Range(-1.0f, 1.0f);
					float vz = UnityEngine.Random.Range(-1.0f, 1.0f);
					des_pos.x += ((vx > 0.0f) ? 1.0f : -1.0f)*25.0f + vx;
					des_pos.z += ((vz > 0.0f) ? 1.0f : -1.0f)*25.0f + vz;
					des_pos.y = ServerMapUtil.CheckMapHeight(des_pos);
					// Candidates with an invalid map height are skipped.
					if (ServerMapUtil.IsInvalidHeight(des_pos.y))
					{
						continue;
					}

					float dis = Vector3.Distance(fight_begin, des_pos);
					float enemy_dis = Vector3.Distance(enemy_pos, fight_begin);
					// A candidate is accepted only if it lies within ChaseRange of the fight
					// start, the enemy is within ThreatRange of the fight start, and a path is
					// found. The enemy check gives the same answer in every attempt.
					if (dis < ChaseRange && enemy_dis < ThreatRange &&  goToFindPath(des_pos, MoveMentType.MoveMent_Random, null))
					{
						break;
					}
				}
			}

			// The flee ends once flee time is used up and the NPC has stopped.
			if (m_FleeTime == 0 && Vector3.zero == trans_com.MoveTarget)
			{
				m_Npc.SendAiEvent(AIEventEnum.AE_END_FLEE);
			}
		}

		//路线是否断开
		public bool isPatrolBreak()
		{
			// Vector3.zero means no break point is recorded.
			return PatrolBreakPos != Vector3.zero;
		}

		//智能据悉巡逻点的标号
		public int getNextPatrolIndex()
		{
			// Wraps from the last point back to 0; an empty route also yields 0.
			int Ret = PatrolIndex+1;
			if (Ret < m_PatrolPath.Count)
			{
				return Ret;
			}
			return 0;
		}

		private Vector3 getNextPatrolPos()
		{
			// An empty route returns Vector3.zero instead of indexing into the list.
			if (m_PatrolPath.Count <= 0)
			{
				return Vector3.zero;
			}

			int index = getNextPatrolIndex();
			return m_PatrolPath[index];
		}

		public void serverCtrlMove(List<Vector3> path,uint flag,ushort speed)
		{
			// A speed of 0 makes setupMoveSpeed fall back to the normal speed rules even during
			// the server move.
			m_ServerCtrlSpeed = speed;
			m_ServerCtrlFlag = flag | (uint)EMOVE_STATUS.EMS_SERVERCTRL;
			uint move_flag = m_ServerCtrlFlag;
			// m_ServerCtrl must be set before setupMoveSpeed below, so that the server speed is
			// the one picked.
			m_ServerCtrl = ServerCtrlStep.ServerCtrlStep_Move;
			NpcMoveSyncMsg msg = new NpcMoveSyncMsg();
			msg.type = move_flag;
			msg.src_pos = m_Npc.transform.position;
			// Same point list layout as navmeshGo, with the current position first and then the
			// given path; unlike navmeshGo, m_MoveDstPos is not updated.
			msg.des_pos.Add(msg.src_pos);
			for (int i = 0;i < path.Count;i++)
			{
				msg.des_pos.Add(path[i]);
			}
			setupMoveSpeed();
			EntityUtil.TriggerEntityEvent(m_Npc.EntityID, (int)EntityEvent.NpcMoveSyncMsg, msg);
		}

		void OnServerCtrlMoveArrived(object arg)
		{
			// Runs on ServerControlMoveFinished, and from goToFindPath when the move flag is gone.
			// It clears all server-control state and the MoveFlag property, then restores the
			// normal speed.
			m_ServerCtrl = ServerCtrlStep.ServerCtrlStep_None;
			m_Npc.SetValueT<uint>("MoveFlag", 0u);

			m_ServerCtrlFlag = 0;
			m_ServerCtrlSpeed = 0;
			setupMoveSpeed();
		}

		//游荡
		public void wander()
		{
			// NoWander 0 disables wandering. Any other value is a radius in hundredths of a unit;
			// for example, 300 lets the NPC pick x and z offsets within ±3 units.
			if (NoWander == 0)
			{
				return;
			}

			Vector3 src_pos = m_Npc.transform.position;
			float height = ServerSingleInstance.ServerMapUtil.CheckMapHeight(src_pos);
			// Nothing happens if the NPC's own position has an invalid map height.
			if (ServerMapUtil.IsInvalidHeight(height))
			{
				return;
			}

            // WanderBegin fires before the random point is checked, so it fires even when no move
            // follows.
            m_Npc.TriggerEvent((int)EntityEvent.ServerNpc_WanderBegin, null);

			//既然系统开始控制npc移动了，作为巡逻的目的地怪物有可能不会到了，需要重新赋值
			m_MoveDstPos = Vector3.zero;

			Vector3 pos = src_pos;
			float range = (float)NoWander/100.0f;
			pos.x += UnityEngine.Random.Range(-range, range);
			pos.z += UnityEngine.Random.Range(-range, range);
			pos.y = ServerMapUtil.CheckMapHeight(pos);
			if (ServerMapUtil.IsInvalidHeight(pos.y))
			{
				return;
			}
			navmeshGo1(src_pos, pos, (uint)MoveFlag.MF_MovePath);
			// The movement type is set to random even if no path was found.
			m_MovementType = MoveMentType.MoveMent_Random;
		}

		void updateMove()
		{
		}

		//得到npc的帮手
		//帮手的条件：阵营同、没死了、该帮手不是战斗npc、该帮手有战斗目标
		public EntityComponent checkHelper()
		{
			// Checks only the one helper named by the NPC's "Helper" property. That helper is
			// returned only if it is alive, in the same Country and already has enemies, and only
			// if this NPC has a chosen target that the helper may fight.
			ulong HelperID = m_Npc.GetValueT<ulong>("Helper", 0);
			EntityComponent helper_npc = EntityManager.Me.GetEntityComponent<EntityComponent>(HelperID);
			if (null == helper_npc)
			{
				return null;
			}
			if(helper_npc.HasEntityState(EntityStateIndex.ES_DEAD))
				return null;
			//判断阵营
			Country m_camp;
			Country h_camp;
			m_camp = m_Npc.GetValueT<Country>("Country", Country.Country_Num);
			h_camp = helper_npc.GetValueT<Country>("Country", Country.Country_Num);
			if (m_camp != h_camp)
			{
				return null;
			}
			//判断是否已经处于战斗状态
			EntityEnemyManagerComponent enemy_manager = helper_npc.GetComponent<EntityEnemyManagerComponent>();
			if (null == enemy_manager || enemy_manager.Empty)
			{
				return null;
			}

			// The target checked is this NPC's chosen target, not the helper's.
			EntityComponent target = m_Npc.GetComponent<EntityEnemyManagerComponent>().getChooseTarget();
			if (null == target)
			{
				return null;
			}

			if (!EntityClientSkillController.canPk(helper_npc, target))
			{
				return null;
			}

			return helper_npc;
		}

		//寻找团伙
		public void callHelper()
		{
			Country camp = m_Npc.GetValueT<Country>("Country", Country.Country_Num);
			Vector3 pos = m_Npc.transform.position;
			EntityEnemyManagerComponent enemy_manager = m_Npc.GetComponent<EntityEnemyManagerComponent>();
			Vector3 fight_begin_pos = enemy_manager.getFightBegin();
			EntityComponent target = enemy_manager.getChooseTarget();
			if (null == target)
			{
				return;
			}
			Vector3 target_pos = target.transform.position;

			// The search starts with a 100-unit cap and lowers it to each accepted distance, so
			// the closest qualifying monster wins.
			float nearest_dis = 100.0f;
			EntityComponent helper = null;
			Vector3 helper_pos = Vector3.zero;
			GameNpcManager.Me.ForeachNpcByType(NpcType.NpcType_Monster,
				delegate(EntityComponent entity)
			{
				if (object.ReferenceEquals(entity, m_Npc))
				{
					return true;
				}
				Country h_camp;
				h_camp = entity.GetValueT<Country>("Country", Country.Country_Num);
				if (camp != h_camp)
				{
					return true;
				}
				
				Vector3 h_pos = entity.transform.position;
				float dis = Vector3.Distance(pos, h_pos);
				// A monster qualifies only if it is within HelpRange of this NPC, within
				// ChaseRange of this NPC's fight start, and within ThreatRange of the current
				// target.
				if (dis > nearest_dis || dis > HelpRange)
				{
					return true;
				}
				
				float chase_dis = Vector3.Distance(fight_begin_pos, h_pos);
				if (chase_dis > ChaseRange)
				{
					return true;
				}
				
				float threat_dis = Vector3.Distance(h_pos, target_pos);
				if (threat_dis > ThreatRange)
				{
					return true;
				}
				nearest_dis = dis;
				helper = entity;
				helper_pos = h_pos;
				
				return true;
			}
			);

			// A helper found at Vector3.zero is treated as no helper.
			if (null == helper || Vector3.zero == helper_pos)
			{
				return;
			}
			// The helper is passed as the target, so goToFindPath applies its follow handling and
			// tolerance check.
			goToFindPath(helper_pos, MoveMentType.MoveMent_Follow, helper);
		}
	}
}
