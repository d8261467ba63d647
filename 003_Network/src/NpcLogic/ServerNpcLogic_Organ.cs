/*
 * Runs a trap NPC. It loads the collision box and on/off durations from config, then switches
 * between active and inactive with one-shot timers, publishing the state as the "OgranState"
 * property (1 active, 0 inactive). The trap starts active, and each switch schedules the next one
 * using the duration of the phase just entered. Area-effect traps with a birth area also poll once
 * a second and trigger ServerNpc_KillMe when GameInstance reports that area's NPC count as empty.
 * destroy removes both timer callbacks.
 */
using UnityEngine;

namespace NpcLogic
{
	// 这是一个玩家陷阱类（npc的一个逻辑）
	public class ServerNpcLogic_Organ : ServerNpcLogic
	{
		//------NPC数据加载

		//陷阱的碰撞盒类型
		protected OrganType m_coll_type;
		//碰撞盒的宽度
		protected int m_width;
		//碰撞盒的长度
		protected int m_length;
		//触发时间(配表,前端,临时测试表现做1S)
		protected int m_effect_time;
		//非触发时间(配表,前端,临时测试表现做3S)
		protected int m_uneffect_time;
		//是否为区域效果陷阱(配表,后端)
		protected bool m_is_area_effect;
		//output
		//是否处于触发效果
		//该值为true,则触发效果
		//该值为false,则不触发效果
		protected bool m_is_effect;
		public bool isEffect
		{
			get
			{
				return m_is_effect;
			}
		}

		//npc怪物Spawn组，怪物死亡判定也相关
		protected int m_BirthAreaId = -1;
		//------------------------------------------------------------
		// 构造函数
		//------------------------------------------------------------
		public ServerNpcLogic_Organ(EntityNpcServerLogicComponent npc)
			: base(npc)
		{
			NpcProperty CfgNpc = RCD.NpcProperty((int)npc.GetValueT<uint>("LogicID", 0));
			// CollisionBoxParse returns the box type and fills the width and length through out
			// parameters.
			m_coll_type = (OrganType)CfgNpc.CollisionBoxParse(out m_width, out m_length);
			m_effect_time = CfgNpc.EffectTime;
			m_uneffect_time = CfgNpc.UnEffectTime;
			//根据配表填写这里
			m_is_area_effect = CfgNpc.IsAreaEff;


			if (m_is_area_effect)
			{
				NpcDef birthdata = m_Npc.GetValueT<NpcDef>("NpcBirthData", null);
				if (null != birthdata)
				{
					// m_BirthAreaId stays -1 without birth data; -1 passes the check below and the
					// timer is added, but loop_1sec requires a positive id, so such a trap never
					// removes itself.
					m_BirthAreaId = birthdata.areaid;
				}
				//区域怪组效果检测
				if (0 != m_BirthAreaId)
				{
					TSingletonX<UtilGlobalTimer>.Me.AddTimer(1.0f, loop_1sec, false);
				}
			}

			//初始化陷阱状态
			ChangeEffectState(true);
			//m_effect_time为0认为是持续状态=>永久性陷阱(镖局)
			if (m_effect_time != 0)
			{
				// Durations are in milliseconds: 1000 becomes a 1.0-second timer.
				TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer((float)m_effect_time/ (float)1000, TimerEffectStateChange, false);
			}
		}

		//清理
		//------------------------------------------------------------
		// 析构函数
		//------------------------------------------------------------
		public override void destroy()
		{
			base.destroy();
			UtilGlobalTimer._RemoveTimer(loop_1sec);
			UtilGlobalTimer._RemoveTimer(TimerEffectStateChange);
		}

		//切换陷阱状态
		protected void ChangeEffectState(bool effect)
		{
			// Stored in m_is_effect for isEffect and mirrored into the property named
			// "OgranState".
			m_is_effect = effect;
			m_Npc.SetValueT<uint>("OgranState",(uint)(m_is_effect ? 1 : 0));
		}

		//轮询区域效果不存在
		void loop_1sec()
		{
			if (m_is_area_effect && m_BirthAreaId > 0 && null != ServerSingleInstance.GameInstance.Me && ServerSingleInstance.GameInstance.Me.isAreaNpcNumberEmpty(m_BirthAreaId))
			{
				m_Npc.TriggerEvent((int)EntityEvent.ServerNpc_KillMe, null);
			}
		}

		void TimerEffectStateChange()
		{
			// With effect 1000 and uneffect 3000, the trap is active for 1 s, inactive for 3 s,
			// active for 1 s, and so on. A zero duration for the phase being entered schedules no
			// further timer, so a zero m_uneffect_time leaves the trap inactive for good after its
			// first active phase.
			if (m_is_effect)
			{
				//陷阱开启
				if (m_uneffect_time != 0)
				{
					TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer((float)m_uneffect_time / (float)1000, TimerEffectStateChange, false);
				}
				ChangeEffectState(false);
			}
			else
			{
				//陷阱关闭
				if (m_effect_time != 0)
				{
					TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer((float)m_effect_time / (float)1000, TimerEffectStateChange, false);
				}
				ChangeEffectState(true);
			}
		}
	}

}
