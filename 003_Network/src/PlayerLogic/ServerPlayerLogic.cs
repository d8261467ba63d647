/*
 * Holds server-side player logic: a base class that keeps the owning player component, and a death
 * handler. The handler subscribes in its constructor and unsubscribes in destroy. It listens for
 * the player's PK death event and for the instance confirm-finish global event, which
 * re-initializes property logic. On death it marks the player dead, sends a death message with
 * killer, skill and scene type, and runs cleanup. Cleanup removes NPCs the player summoned, clears
 * spell and buff state, signals the instance when the main player dies, and leaves battle. It then
 * aborts any spell being cast.
 */
using System;
using UnityEngine;
using ServerSingleInstance;
using Network;

namespace PlayerLogic
{
	public class ServerPlayerLogic
	{
		/// <summary>
		/// Owning player component, shared by every derived logic.
		/// </summary>
		protected EntityPlayerServerLogicComponent m_Player;

		public ServerPlayerLogic(EntityPlayerServerLogicComponent player)
		{
			m_Player = player;
		}

		public virtual void destroy()
		{
		}
	}

	public class ServerPlayerLogic_Death : ServerPlayerLogic
	{
		public ServerPlayerLogic_Death(EntityPlayerServerLogicComponent player)
			: base(player)
		{
			m_Player.RegisterEvent((int)EntityEvent.ServerPkEntry_Die, OnServerPkEntry_Die);
			UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceConfirmFinish, OnServerGameInstanceConfirmFinish);
		}

		public override void destroy()
		{
			m_Player.UnregisterEvent((int)EntityEvent.ServerPkEntry_Die, OnServerPkEntry_Die);
			// Both subscriptions made in the constructor are removed, so destroy must be called to
			// stop callbacks.
			UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceConfirmFinish, OnServerGameInstanceConfirmFinish);
			base.destroy();
		}

		void OnServerGameInstanceConfirmFinish(object arg)
		{
			var playerProLogic = m_Player.GetPlayerLogic<ServerPlayerLogic_Property>();
			if (playerProLogic != null)
				playerProLogic.InitProperty();
		}

		void OnServerPkEntry_Die(object arg)
		{
			// The event argument is a boxed ushort skill id; a null argument means skill 0.
			ushort skill_id = (arg == null) ? (ushort)0 : (ushort)arg;

			m_Player.SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Death);

			DiePlayerDeathReliveClientCmd msg = new DiePlayerDeathReliveClientCmd();
			msg.tempid = EntityUtil.GetEntityId(m_Player.EntityID);
			msg.skill_id = skill_id;
            if (ServerSingleInstance.GameInstance.Me != null)
                msg.scene_type = (byte)ServerSingleInstance.GameInstance.Me.m_InstanceEntry.Type;
			msg.killer.FromEntityID(m_Player.GetValueT<ulong>("Killer", 0));
			TSingleton<DeathReliveMsg>.Me.DoDiePlayerDeathReliveClientCmd(msg);
			deathAction();

			EntityClientSkillController skillctr = m_Player.GetComponent<EntityClientSkillController>();
			if (skillctr)
			{
				SkillEventBase skill = skillctr.getCurrentSpell();
				if (skill != null)
					skill.setAbort(true);
			}
		}

		void clearCallNpc()
		{
			ulong playerId = m_Player.EntityID;
			TSingleton<GameNpcManager>.Me.ForeachNpc((EntityComponent entity) =>
			{
				// Any NPC whose Master equals this player's entity id is asked to delete itself.
				if (entity.GetValueT<ulong>("Master", 0) == playerId)
				{
					entity.TriggerEvent((int)GameLogicDef.GLEvent_Type.DELETE_NPC_REQUEST, null);
				}

				return true;
			});
		}

		void deathAction()
		{
			clearCallNpc();
			
			m_Player.TriggerEvent((int)EntityEvent.OnClearSpellAction, null);
			EntityClientBuffStatusContainer buff_num = m_Player.GetComponent<EntityClientBuffStatusContainer>();
			if (buff_num)
			{
				buff_num.clearStatusByType(StatusClearType.StatusClearType_Death, 0);
			}
			
			if (m_Player.IsMainPlayer && GameInstance.Me != null)
			{
				GameInstance.Me.OnMainPlayerDie();
			}

			// Enemy lists are only cleared, and battle left, when the player carries the Battle
			// state.
			if (m_Player.HasBoolState(StateBoolType.StateBoolType_Battle))
			{
				EntityEnemyManagerComponent enemys = m_Player.GetComponent<EntityEnemyManagerComponent>();
				if (enemys)
				{
					enemys.clearEnemy(true);
					enemys.LeaveBattle();
				}
			}
		}
	}
}
