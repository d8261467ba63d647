/*
 * Runs an NPC's death on the server and, when it applies, its later revival. DoDeathLogic marks
 * the NPC dead, notifies listeners, rolls and sends item and money drops, clears buffs, enemies
 * and the player's selection, and runs the NPC's script Die method. It then leaves m_DieStep at
 * Die. DeathLoop is a step machine driven by a 100 ms global timer. It moves from Die through
 * LostItem and CheckRecycle, then either unregisters the NPC from the instance or waits out the
 * relive interval and calls Relive. Drop rolls compare values from
 * GameInstance.Me.IncLostPercentTable against table percentages scaled by 100.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ServerSingleInstance;
using ServerExtension;
using Network;

namespace NpcLogic
{
	internal class ServerNpcLogic_Death : ServerNpcLogic
	{
		private NpcDieStep m_DieStep;
		private bool m_NeedRecycle;
		/// <summary>
		/// Relive delay read from the NPC's property row; zero means the NPC is recycled instead of
		/// revived.
		/// </summary>
		private int m_ReliveInterval;
		private ServerTimer m_WaitReliveTimer;

		public ServerNpcLogic_Death(EntityNpcServerLogicComponent npc):base(npc)
		{
			// The LogicID value is the key into the NPC property table and the drop table.
			NpcProperty np = RCD.NpcProperty((int)m_Npc.GetValueT<uint>("LogicID", 0));

			m_ReliveInterval = np.ReliveInterval;
		}

		public override void destroy()
		{
			// The timer is removed here so the global timer does not keep calling into a destroyed
			// logic.
			base.destroy();

			if (TSingletonX<UtilGlobalTimer>.Me != null)
				TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(_death_loop_100ms);
		}

		public void DoDeathLogic(ushort skill_id)
		{
			InstanceEventUtil.Event_NpcDie(m_Npc.GetValueT<ulong>("Killer", 0), m_Npc.EntityID, skill_id);

			// In a FirstBattle map, the NPC whose entity id is 100 skips every death step after
			// the die event.
			if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType && 100 == EntityUtil.GetEntityId(m_Npc.EntityID))
				return;

			m_Npc.SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Death);

			death_sendmsg(skill_id);
			death_killer();
			death_clearSelectPlayer();
			death_action();

			// AI is paused before AE_DIE is sent, so the AI only reacts to the death event and not
			// to normal ticks.
			m_Npc.SetValueT<bool>("NpcAiPause", true);
			m_Npc.SendAiEvent(AIEventEnum.AE_DIE);
		}
		
		private void death_sendmsg(ushort skill_id)
		{
			DieNpcDeathReliveClientCmd msg = new DieNpcDeathReliveClientCmd();

			msg.tempid = EntityUtil.GetEntityId(m_Npc.EntityID);
			msg.skill_id = skill_id;
			msg.killer.FromEntityID(m_Npc.GetValueT<ulong>("Killer", 0));

			m_Npc.TriggerEvent((int)EntityEvent.OnNpcDie, msg);
		}
		
		private void death_killer()
		{
			EntityComponent killer_entity = EntityManager.Me.GetEntityComponent<EntityComponent>(m_Npc.GetValueT<ulong>("Killer", 0));
			if (null != killer_entity)
			{
				ulong owner_id = killer_entity.GetValueT<ulong>("Master", 0);
				EntityComponent owner = EntityManager.Me.GetEntityComponent<EntityComponent>(owner_id);
				if (null != owner)
					killer_entity = owner;
			}

			if (killer_entity)
			{
				EntityUtil.GetEntityType(killer_entity.EntityID);
			}
		}

		private void death_clearSelectPlayer()
		{
			MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
			// Only a selection that points at this NPC is cleared; any other target stays.
			if (player && player.GetValueT<ulong>("SelectedEntity", 0) == m_Npc.EntityID)
			{
				player.SetValueT<ulong>("SelectedEntity", 0);
			}
		}
		
		private void death_action()
		{
			// NPCs killed by the system give no drops.
			if (!m_Npc.KillBySystem)
			{
				dieToLostItem();
			}

			ServerNpcLogic_Move move = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
			if (null != move && move.isMoving)
				move.sendStop();

			// Entry state for DeathLoop; the loop's first tick in this state registers the
			// repeating timer.
			m_DieStep = NpcDieStep.NpcDieStep_Die;

			EntityClientBuffStatusContainer buff_num = m_Npc.GetComponent<EntityClientBuffStatusContainer>();
			buff_num.clearStatusByType(StatusClearType.StatusClearType_Death, 0);
			// Death-type statuses are cleared first, and then every remaining status is removed.
			buff_num.removeAllStatus(false);

			EntityEnemyManagerComponent enemys = m_Npc.GetComponent<EntityEnemyManagerComponent>();
			enemys.clearEnemy(true);

			UniLuaCSharpModule logic = ServerScript.GameNpcScript.GetNpcModule(m_Npc.GetValueT<uint>("LogicID", 0));
			if(logic != null && logic.HasMethod("Die"))
			{
				logic.CallMethod("Die", m_Npc.GetValueT<ulong>("Killer", 0), m_Npc.EntityID);
			}

			if(GameInstance.Me != null)
			{
				NpcDef birthdata = m_Npc.GetValueT<NpcDef>("NpcBirthData", null);
				if(birthdata != null && birthdata.areaid > 0)
				{
					GameInstance.Me.subNpcNumberFromArea(birthdata.areaid, birthdata.id);
				}

				if (birthdata != null)
					GameInstance.Me.addKillNpc(birthdata.id);
			}
		}

		private ServerSingleInstance.GameNpcTeam getTeam()
		{
			if (GameInstance.Me == null)
				return null;
			return GameInstance.Me.getTeam(m_Npc.GetValueT<int>("NpcTeamId", -1));
		}
		
		private bool isTeamAnyOneBattle(ServerSingleInstance.GameNpcTeam team)
		{
			return false;
		}

		private void _death_loop_100ms()
		{
			DeathLoop();
		}

		private void DeathLoop()
		{
			switch (m_DieStep)
			{
				case NpcDieStep.NpcDieStep_Die:
					TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.1f, _death_loop_100ms, false);
					m_DieStep = NpcDieStep.NpcDieStep_LostItem;
					break;
				case NpcDieStep.NpcDieStep_LostItem:
					m_DieStep = NpcDieStep.NpcDieStep_CheckRecycle;
					break;
				case NpcDieStep.NpcDieStep_CheckRecycle:
					// An NPC is recycled instead of revived when recycling was requested, when it
					// has no relive interval, or when it has a nonzero Master value.
					if (m_NeedRecycle || 0 == m_ReliveInterval || 0 != m_Npc.GetValueT<ulong>("Master", 0))
					{
						m_DieStep = NpcDieStep.NpcDieStep_Recycle;
					}
					else
					{
						GameNpcTeam team = getTeam();
						if (null != team && isTeamAnyOneBattle(team))
						{
							// wait next loop
							break;
						}

						m_DieStep = NpcDieStep.NpcDieStep_WaitRelive;
						// The interval is divided by 1000, so a ReliveInterval of 5000 gives the
						// ServerTimer 5.0.
						m_WaitReliveTimer = new ServerTimer(m_ReliveInterval / 1000.0f, 0);
					}
					break;
				case NpcDieStep.NpcDieStep_Recycle:
					// The step is set to None before unregistering, so the next tick removes the
					// timer.
					m_DieStep = NpcDieStep.NpcDieStep_None;
					if(GameInstance.Me != null)
						GameInstance.Me.unregNpc(m_Npc);
					break;
				case NpcDieStep.NpcDieStep_WaitRelive:
					// Without a relive timer or a live game instance, the NPC falls back to
					// recycling.
					if (null == m_WaitReliveTimer || GameInstance.Me == null)
					{
						m_DieStep = NpcDieStep.NpcDieStep_Recycle;
					}
					else if (m_WaitReliveTimer)
					{
						// The timer object used as a bool decides readiness; until it is true,
						// each tick stays in WaitRelive.
						Relive();
						m_DieStep = NpcDieStep.NpcDieStep_None;
					}
					break;
				case NpcDieStep.NpcDieStep_None:
					if (TSingletonX<UtilGlobalTimer>.Me != null)
						TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(_death_loop_100ms);
					break;
			}
		}

		private void Relive()
		{
			if (GameInstance.Me != null)
				GameInstance.Me.regNpc(m_Npc);

			ServerNpcLogic_Move npcmove = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
			if (npcmove.hasPatrolPath)
			{
				// Patrol progress is reset so the revived NPC starts its path from the first
				// point.
				npcmove.PatrolIndex = 0;
				npcmove.PatrolBreakPos = Vector3.zero;
			}

			Vector3 relive_point = this.m_Npc.transform.position;
			NpcDef birthdata = m_Npc.GetValueT<NpcDef>("NpcBirthData", null);
			if (birthdata != null)
			{
				// The NPC revives at its birth position when it has birth data, and otherwise
				// where it died.
				relive_point = birthdata.XYZ;
			}
			NpcProperty np = RCD.NpcProperty((int)m_Npc.GetValueT<uint>("LogicID", 0));

			m_Npc.SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
			m_Npc.SetValueT<ulong>("Killer", 0);

			// A Camp value of 100 takes the map's default camp; any other value is cast directly
			// to Country.
			if (np.Camp == 100)
				m_Npc.SetValueT<Country>("Country", ServerMapUtil.getServerMapDefaultCamp());
			else
				m_Npc.SetValueT<Country>("Country", (Country)np.Camp);

			npcmove.goTo(relive_point);

			if (npcmove.hasPatrolPath)
			{
				npcmove.patrol();
			}

			m_Npc.SendAiEvent(AIEventEnum.AE_RELIVE);
		}

		void getNormalLostItem(ItemLostListEntry lostData, List<std_pair<uint, uint>> result)
		{
			// SelfLostList holds ';'-separated "id-count-percent" entries; entries that do not
			// parse to exactly three numbers are skipped.
			if (string.IsNullOrEmpty(lostData.SelfLostList))
				return;

			var lostlist = lostData.SelfLostList.Split(';');
			foreach (var itemdata in lostlist)
			{
				var dataarry = CoreStringTools.StringToUInts(itemdata, '-');
				if (3 != dataarry.Length)
					continue;

				var prob = GameInstance.Me.IncLostPercentTable();
				// Each entry gets its own roll and is kept when the roll is at most percent×100;
				// for a percent of 30, a roll of 3000 is kept and 3001 is not.
				if (prob > 100 * dataarry[2])
					continue;

				result.Add(new std_pair<uint, uint>(dataarry[0], dataarry[1]));
			}
		}

		void getMutexLostItem(ItemLostListEntry lostData, List<std_pair<uint, uint>> result)
		{
			// Mutex lists 1 through 20 are each rolled once on their own, so every list can add
			// its own item.
			for (int index = 0; index < 20; ++index)
			{
				var itemdatalist = lostData.getWholeLostList(index + 1);
				getSingleMutexLostItem(itemdatalist, result);
			}
		}

		void getSingleMutexLostItem(string wholeLostList, List<std_pair<uint, uint>> result)
		{
			List<uint[]> probability = new List<uint[]>();
			var wholelist = wholeLostList.Split(';');
			foreach (var itemdata in wholelist)
			{
				var dataarry = CoreStringTools.StringToUInts(itemdata, '-');
				if (3 != dataarry.Length)
					continue;

				probability.Add(dataarry);
			}

			List<uint> probranges = new List<uint>();
			probranges.Add(0);
			uint totalprob = 0;
			// Weights build cumulative bounds: for weights 20 and 30 the bounds are 0, 20, 50.
			foreach (var prob in probability)
			{
				totalprob += prob[2];
				probranges.Add(totalprob);
			}

			var randprob = GameInstance.Me.IncLostPercentTable();
			for (int index = 1; index < probranges.Count; ++index)
			{
				// One roll picks the entry whose range (previous×100, current×100] contains it.
				// With bounds 0, 20, 50, a roll of 2500 picks the second entry and a roll above
				// 5000 picks none, so each list gives at most one item.
				if (randprob <= probranges[index - 1] * 100 || randprob > probranges[index] * 100)
					continue;

				var targetdata = probability[index - 1];
				result.Add(new std_pair<uint,uint>( targetdata[0], targetdata[1]));
			}
		}

		void dieToLostItem()
		{
			if (GameInstance.Me == null)
				return;

			ItemLostListEntry lostData = RCD.SelectDic<int, ItemLostListEntry>((int)m_Npc.GetValueT<uint>("LogicID", 0));
			if (null == lostData)
			{
				return;
			}

			List<std_pair<uint, uint>> lostitemlist = new List<std_pair<uint,uint>>();
			getNormalLostItem(lostData, lostitemlist);
			getMutexLostItem(lostData, lostitemlist);

			// A MoneyProb of 0 always allows money; otherwise one roll must be at most
			// MoneyProb×100.
			bool CanLostMoney = (0 == lostData.MoneyProb) ? true : false;
			if(!CanLostMoney) 
			{
				ushort prob = GameInstance.Me.IncLostPercentTable();
				CanLostMoney = prob <= 100 * lostData.MoneyProb;
			}

			uint lostmoney = 0;
			if(CanLostMoney)
			{
				int[] arry = CoreStringTools.StringToInts(lostData.Money, '-');
				if(2 == arry.Length)
				{
					// Money comes from the "min-max" pair through the int overload of
					// Random.Range, whose maximum is exclusive.
					lostmoney = (uint)UnityEngine.Random.Range(arry[0], arry[1]);
				}
			}

			InstanceNpcLostClientCmd lostmsg = new InstanceNpcLostClientCmd();
			lostmsg.money = lostmoney;
			List<ItemLost> dropedlost = new List<ItemLost>();
			Vector3 deadpos = this.m_Npc.transform.position;
			foreach (std_pair<uint, uint> lostdata in lostitemlist)
			{
				// At most three items are dropped; normal-list items are added before mutex-list
				// items, so they fill the slots first.
				if (dropedlost.Count >= 3)
					break;

				ItemDataEntry itemdata = RCD.ItemDataEntry(lostdata.first);
				if (null == itemdata)
					continue;
				
				ItemLost lostitem = new ItemLost();
				lostitem.item_baseid = lostdata.first;
				lostitem.item_num = lostdata.second;
				// Each drop is scattered up to 2 units on X and Z. It falls back to the death
				// position when the ground height there is invalid or differs from the death
				// height by more than 1.
				Vector3 droppos = deadpos + new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), 0, UnityEngine.Random.Range(-2.0f, 2.0f));
				droppos.y = ServerMapUtil.CheckMapHeight(droppos);
				if(ServerMapUtil.IsInvalidHeight(droppos.y))
					droppos = deadpos;
				else if(Mathf.Abs(droppos.y - deadpos.y) > 1.0f)
					droppos = deadpos;
				lostitem.XYZ = droppos;
				dropedlost.Add(lostitem);
			}

			if(dropedlost.Count > 0)
			{
				lostmsg.num = (uint)dropedlost.Count;
				lostmsg.lost = dropedlost.ToArray();
			}
			else
			{
				// With no item drops, only the gold effects are played; the message below is still
				// sent with the money amount.
				InstanceLostItemBaseComponent.PlayGoldFlyEffect(this.m_Npc, 2.0f);
				InstanceLostItemBaseComponent.PlayGoldCoinEffect(this.m_Npc.transform.position);
			}
			
			TSingleton<Network.MsgDataHolder.InstanceMsg>.Me.DoInstanceNpcLostClientCmd(lostmsg);
		}
	}
}
