/*
 * Runs a dropped item in an instance, from attach to pickup. Attach stores the item id and count
 * and picks a LogicID from the item's LostType. OnInit starts a 5-second one-shot timer and a
 * 0.2-second timer that checks the player's distance. Either path calls PickupLostItem, which
 * raises OnInstanceLostItem, hides the object, schedules destruction and starts the fly effect
 * toward the player. A static bit pool hands out temporary ids, and OnShutDown returns the
 * entity's id to it.
 */
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InstanceLostItemBaseComponent : EntityComponent
{
	public const float DistanceForPickup = 2f;
	public const float LostEffectStayTime = 5f;
	public const float FlyEffectFlySpeed = 8f;
	/// <summary>
	/// Bit i marks temp id i as taken. Index 0 is never handed out, so 0 can mean "none free".
	/// </summary>
	private static BitArray TEMP_ID_USED_POOL = new BitArray(96, false);
	/// <summary>
	/// Indexed by the item's LostType: 0 gives LogicID 99, 1 gives 98.
	/// </summary>
	public static uint[] InstanceLostLogicIdByLostType = new uint[]
	{
		99u,
		98u
	};
	private ItemLostInfo m_LostItems = default(ItemLostInfo);
	public static uint GetNewTempId()
	{
		// Linear scan for the lowest free id from 1 to 95. If all 95 are taken it returns 0.
		for (int i = 1; i < InstanceLostItemBaseComponent.TEMP_ID_USED_POOL.Count; i++)
		{
			if (!InstanceLostItemBaseComponent.TEMP_ID_USED_POOL[i])
			{
				InstanceLostItemBaseComponent.TEMP_ID_USED_POOL[i] = true;
				return (uint)i;
			}
		}
		return 0u;
	}
	public static void ReleaseTempId(uint id)
	{
		// Ids outside the pool are ignored, so releasing 100 does nothing.
		if ((ulong)id < (ulong)((long)InstanceLostItemBaseComponent.TEMP_ID_USED_POOL.Count))
		{
			InstanceLostItemBaseComponent.TEMP_ID_USED_POOL[(int)id] = false;
		}
	}
	public void Attach(ItemLost cmd)
	{
		this.m_LostItems.item_baseid = cmd.item_baseid;
		this.m_LostItems.item_num = cmd.item_num;
		int num = 0;
		ItemDataEntry itemDataEntry = RCD.ItemDataEntry(cmd.item_baseid);
		if (itemDataEntry != null)
		{
			// A LostType of 1 gives 98. An out-of-range value such as 5, or an item with no data
			// entry, falls back to index 0 and LogicID 99.
			num = itemDataEntry.LostType;
			if (num >= InstanceLostItemBaseComponent.InstanceLostLogicIdByLostType.Length)
			{
				num = 0;
			}
		}
		base.SetAddProperty("LogicID", InstanceLostItemBaseComponent.InstanceLostLogicIdByLostType[num]);
	}
	public override void OnShutDown()
	{
		if (null != TSingletonX<UtilGlobalTimer>.Me)
		{
			// Removes both callbacks so neither fires on a component that has shut down.
			TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(this.OnLoadEffectStayTimeEnd));
			TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(this.OnEntityTimer_200ms));
		}
		InstanceLostItemBaseComponent.ReleaseTempId(EntityUtil.GetEntityId(this.EntityID));
	}
	public override void OnPreInit()
	{
		base.OnPreInit();
		this.m_LostItems = default(ItemLostInfo);
	}
	public override void OnInit()
	{
		base.SetEntityState(1, true);
		// 5 seconds matches LostEffectStayTime; after that the item is picked up whatever the
		// player's distance.
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(5f, new UtilTimer.OnTimerCallback(this.OnLoadEffectStayTimeEnd), false);
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_1", null, null, false);
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_2", null, null, false);
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_3", null, null, false);
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, new UtilTimer.OnTimerCallback(this.OnEntityTimer_200ms), false);
		base.ActiveAnimEventLayer(AnimationEventLayer.SkillLayer_0);
	}
	private void OnEntityTimer_200ms()
	{
		// A zero base id means nothing is attached or the item was already picked up.
		if (this.m_LostItems.item_baseid == 0u)
		{
			return;
		}
		EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if (null == playerComponent)
		{
			return;
		}
		// 2 matches DistanceForPickup, measured between world positions.
		if (Vector3.Distance(base.transform.position, playerComponent.transform.position) < 2f)
		{
			this.PickupLostItem();
		}
	}
	private void OnLoadEffectStayTimeEnd()
	{
		this.PickupLostItem();
	}
	private void DelayDelete()
	{
		// The overloaded Unity equality makes this true once the component is destroyed.
		if (null == this)
		{
			return;
		}
		EntityManager.Me.DestroyEntityNoCache(this.EntityID);
	}
	private void PickupLostItem()
	{
		// Both the distance path and the timeout path reach this method. The zero check makes the
		// delayed destroy and the event happen only once per item.
		if (this.m_LostItems.item_baseid == 0u)
		{
			return;
		}
		// The id is copied into a local so the delayed destroy does not read it through the
		// deactivated component.
		ulong entityId = this.EntityID;
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(3f, delegate
		{
			EntityManager.Me.DestroyEntityNoCache(entityId);
		}, false);
		base.gameObject.SetActive(false);
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceLostItem, this.m_LostItems);
		// Cleared after the event fires, so the event still sees the item, and later timer ticks
		// return early.
		this.m_LostItems.item_baseid = 0u;
		InstanceLostItemBaseComponent.AttachFlyEffect(this);
	}
	/// <summary>
	/// Loads the three fly effects now, then attaches them to the given entity after delayTime
	/// seconds.
	/// </summary>
	public static void PlayGoldFlyEffect(EntityComponent component, float delayTime)
	{
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_1", null, null, false);
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_2", null, null, false);
		EffectResourceDatabase.Me.RequestResource("wuping_feixing_3", null, null, false);
		UtilGlobalTimer._AddOnceTimer(delayTime, delegate
		{
			InstanceLostItemBaseComponent.AttachFlyEffect(component);
		}, false);
	}
	public static void AttachFlyEffect(EntityComponent component)
	{
		// Does nothing when the entity has no EntityEffectComponent. Otherwise the effects run
		// from this entity as caster to the player as target.
		EntityEffectComponent component2 = component.GetComponent<EntityEffectComponent>();
		if (component2)
		{
			List<string> list = new List<string>();
			list.Add("wuping_feixing_1");
			list.Add("wuping_feixing_2");
			list.Add("wuping_feixing_3");
			EffectOptionParameter effectOptionParameter = new EffectOptionParameter();
			effectOptionParameter.TargetId = EntityManager.Me.GetPlayerId();
			effectOptionParameter.CasterId = component.EntityID;
			component2.TriggerEffect(list, effectOptionParameter);
		}
	}
	public static void PlayGoldCoinEffect(Vector3 pos)
	{
		TSingleton<GameMain.Effect.EffectManager>.Me.PlayEffect("wa_guang_jingbi", pos);
		SoundUtil.PlaySound(21);
	}
}
