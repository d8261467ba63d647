/*
 * Runs the first battle as a queue of IFirstBattleProc stages; only the head stage is started,
 * ticked and finished. StartInstance resets state, queues four guide stages and starts the first
 * one. tick moves to the next stage when the head reports is_finish, and after the last stage it
 * sends the enter-game message and stops. Valid is true only while stages remain, so outside the
 * battle CanMove and CanAttack read true and LockBossHp reads false, whatever was set. NPCs
 * spawned for a group are tracked by entity id, so stages can delete them or test whether their
 * monsters are dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base stage whose hooks do nothing; is_finish stays false unless overridden.
/// </summary>
public class IFirstBattleProc
{
	public virtual void start()
	{
	}

	public virtual void tick()
	{
	}

	public virtual void finish()
	{
	}

	public virtual bool is_finish
	{
		get
		{
			return false;
		}
	}
}

public class FirstBattleSystem : TSingleton<FirstBattleSystem>
{
	public const Int32 FirstBattleMapId = 999;

	bool m_LockBossHp = false;
	public bool LockBossHp
	{
		get
		{
			if (false == Valid)
				return false;
			return m_LockBossHp;
		}
		set
		{
			m_LockBossHp = value;
		}
	}

	Dictionary<UInt64, Int32> m_NpcId_Group = new Dictionary<UInt64, Int32>();

	public bool Valid
	{
		get
		{
            return m_FirstBattleProcList.Count > 0;
		}
	}

	bool m_CanMove = true;
	public bool CanMove
	{
		get
		{
			if (false == Valid)
				return true;
			else
				return m_CanMove;
		}
		set
		{
			m_CanMove = value;
		}
	}
	bool m_CanAttack = true;
	public bool CanAttack
	{
		get
		{
			if (false == Valid)
				return true;
			else
				return m_CanAttack;
		}
		set
		{
			m_CanAttack = value;
		}
	}
	List<IFirstBattleProc> m_FirstBattleProcList = new List<IFirstBattleProc>();
	public void StartInstance()
	{
		StopInstance();

		m_FirstBattleProcList.Add(new FirstBattle.FirstBattle_MoveGuide());
		m_FirstBattleProcList.Add(new FirstBattle.FirstBattle_NormalAttackGuide());
		m_FirstBattleProcList.Add(new FirstBattle.FirstBattle_SkillAttackGuide());
		m_FirstBattleProcList.Add(new FirstBattle.FirstBattle_BossFightGuide());
		m_FirstBattleProcList[0].start();
        MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (role)
        {
            // Requests dragon soul resources 1000, 2000 and 3000 for the player's Role; skipped
            // when no player component exists.
            UInt16[] ussids = new ushort[] { 1000, 2000, 3000 };
            EntityUtil.RequestLoadDragonSoulResource(ussids, role.GetValueT<Role>("Role", Role.Role_Num));
        }
	}

	public void StopInstance()
	{
		m_FirstBattleProcList.Clear();

		m_LockBossHp = false;

		m_CanMove = true;
		m_CanAttack = true;

		foreach (var item in m_NpcId_Group)
		{
			EntityManager.Me.DestroyEntityCache(item.Key);
		}
	}

	public void tick()
	{
		if (m_FirstBattleProcList.Count <= 0)
		{
			return;
		}

		// A finished head is finished and removed, and the next stage is started here; its first
		// tick comes on the following call.
		if (m_FirstBattleProcList[0].is_finish)
		{
			m_FirstBattleProcList[0].finish();
			m_FirstBattleProcList.RemoveAt(0);
			if (m_FirstBattleProcList.Count <= 0)
			{
				FirstBattleGuidePanel.Me.SendEnterGameMessage();
				StopInstance();
				return;
			}
			m_FirstBattleProcList[0].start();
			return;
		}

		m_FirstBattleProcList[0].tick();
	}

	public void CreateNpcGroup(Int32 group)
	{
		if (group == 0)
			return;

		SceneConfig SceneCfg = TSingleton<NpcConfigManager>.Me.GetSceneConfig(FirstBattleMapId);
		foreach (NpcDef npcDef in SceneCfg.NpcSet)
		{
			if (group == npcDef.groupid)
			{
				EntityComponent component = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(null, npcDef, 0, 1);
				if (component)
				{
					// Dictionary.Add throws if this entity id is already tracked.
					m_NpcId_Group.Add(component.EntityID, group);
				}
			}
		}
	}

	public void DeleteNpcGroup(Int32 group,bool incDead = true)
	{
		if (group == 0)
			return;

		List<UInt64> removeList = new List<UInt64>();
		foreach (var item in m_NpcId_Group)
		{
			if (item.Value == group)
			{
				removeList.Add(item.Key);
				// With incDead false, dead NPCs are left undestroyed, yet their ids still leave
				// the map because they were added to removeList first.
				if (!incDead)
				{ 
					EntityBaseComponent comp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(item.Key);
					if (comp && comp.HasEntityState((int)EntityStateIndex.ES_DEAD))
					{ 
						continue;
					}
				}

				EntityManager.Me.DestroyEntityCache(item.Key);
			}
		}

		// Removal runs after the loop, because changing a Dictionary while enumerating it throws.
		foreach (var Key in removeList)
		{
			m_NpcId_Group.Remove(Key);
		}
	}

	public bool IsAllMonsterNpcDieInGroup(Int32 group)
	{
		if (group == 0)
			return false;

		foreach (var item in m_NpcId_Group)
		{
			if (item.Value == group)
			{
				EntityComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(item.Key);
				
				if (null == entity)
					continue;

				// Missing, non-monster and dead entities are skipped, and any live monster returns
				// false. A group with no live monsters, or with none tracked, returns true.
				if (NpcType.NpcType_Monster != entity.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX)
					|| entity.HasEntityState((int)EntityStateIndex.ES_DEAD))
				{
					continue;
				}
				else
				{
					return false;
				}
			}
		}

		return true;
	}
};
