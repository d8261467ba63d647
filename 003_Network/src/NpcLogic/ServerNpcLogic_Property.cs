/*
 * Sets an NPC's starting properties from config: camp, HP and base move speed, with the camp taken
 * from a master entity when one exists. It then resets damage state, refreshes the move speed
 * through ServerNpcLogic_Move if present, enables threat sharing, and calls Init on the NPC's Lua
 * module. InitProperty does all of this; the constructor and destroy only pass through to the base
 * class.
 */
using System;
using UnityEngine;
using ServerScript;

namespace NpcLogic
{
	public class ServerNpcLogic_Property : ServerNpcLogic
	{
		//------------------------------------------------------------
		// 构造函数
		//------------------------------------------------------------
		public ServerNpcLogic_Property(EntityNpcServerLogicComponent npc)
			: base (npc)
		{
			
		}

		//清理
		//------------------------------------------------------------
		// 析构函数
		//------------------------------------------------------------
		public override void destroy()
		{
			base.destroy();
		}

		//------------------------------------------------------------
		public void InitProperty()
		{
			//初始化
			//server没死
			m_Npc.KillBySystem = false;
			//2015-03-02 character工具生成的npc不会初始化NPCEntity.Properties，这里重新初始化
			NpcProperty CfgNpc = RCD.NpcProperty((int)m_Npc.GetValueT<uint>("LogicID", 0));
			//Npc 的阵营
			m_Npc.SetAddProperty("Country", (Country)CfgNpc.Camp);

			// The level table is keyed by merging the config level with the NPC type.
			NpcLevelProperty CfgLevel=RCD.SelectDic<uint, NpcLevelProperty> (UnionTools.merge(CfgNpc.Level, (ushort)CfgNpc.Type));
			uint MaxHp = 100;
			if (null != CfgLevel)
			{
				// MaxHpParam is a percentage applied with integer math: MaxHp 1000 at 150 gives
				// 1500. Without a level entry the NPC gets 100.
				MaxHp= CfgLevel.MaxHp*CfgNpc.MaxHpParam/100;
			}
			m_Npc.SetAddProperty("MaxHP", MaxHp);
			// HP starts full.
			m_Npc.SetAddProperty("HP", MaxHp);
			m_Npc.SetAddProperty("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(CfgNpc.Speed));
			m_Npc.SetAddPropertyT<Country>("Country", (Country)CfgNpc.Camp);

            EntityBaseComponent Master = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_Npc.GetValueT<ulong>("Master", 0));
            if (Master)
            {
                // A master's Country overrides the config camp; Country_Num is used if the master
                // has no Country.
                m_Npc.SetAddProperty("Country", Master.GetValueT<Country>("Country", Country.Country_Num));
            }
            EntityClientDamageComponent pEntityDamageCom = m_Npc.GetComponent<EntityClientDamageComponent>();
			pEntityDamageCom.ResetFightData();
			pEntityDamageCom.ResetHpValue();
			// If the NPC also has move logic, its speed is recomputed with buffs and battle state,
			// replacing the raw config speed set above.
			ServerNpcLogic_Move setter = m_Npc.GetNpcLogic<ServerNpcLogic_Move>();
			if (null != setter)
			{
				setter.setupMoveSpeed();
			}
			
			//相同层级的npc可以共享仇恨
			m_Npc.SetAddProperty("ShareThreat", true);
			m_Npc.SetAddProperty("BeShareThreat", true);

			//广播给lua脚本
			UniLuaCSharpModule lua_module = GameNpcScript.GetNpcModule(m_Npc.GetValueT<uint>("LogicID", 0));
			// Init runs only if the NPC's Lua module defines it, and it receives the entity id.
			if (null != lua_module && lua_module.HasMethod("Init"))
			{
				lua_module.CallMethod<ulong>("Init", m_Npc.EntityID);
			}
		}
	}
}
