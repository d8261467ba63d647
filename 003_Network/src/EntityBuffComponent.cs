/*
 * Tracks which skill statuses (buffs) are active on an entity and turns status changes into buff
 * animations and visual effects. Both incoming entity events feed ChangeStatusEffect, which
 * updates m_EntityStatus at once. Until OnAvatarAttached has fired, it parks the change in a
 * per-flag cache instead of playing anything. OnAvatarAttached then replays that cache in Add,
 * Remove, Refresh order. Effects tied to an Add are scheduled with a delay in
 * m_NeedPlayEffectBuffList and fired from Update when due, and any later change to the same status
 * drops its pending effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//in game effects
//buff animation only set animation clip params
//mix no animation effect
public class EntityBuffComponent : EntityComponent
{
	
	/// <summary>
	/// Set of active status keys; key and value hold the same status value, so only the keys
	/// matter.
	/// </summary>
	public Dictionary<uint, uint> m_EntityStatus = new Dictionary<uint, uint>();


	/// <summary>
	/// Status changes received before the avatar is attached, grouped by operation; OnPreInit
	/// creates one list per flag so ChangeStatusEffect can index them directly.
	/// </summary>
	private Dictionary<BuffOpFlag, List<EntityStatusChangeInfo>> m_MapScreenBuff_cache = new Dictionary<BuffOpFlag, List<EntityStatusChangeInfo>>();
	EntityEffectComponent m_compEffect = null;
	/// <summary>
	/// False until OnAvatarAttached; while false, live status changes are cached rather than
	/// played.
	/// </summary>
	protected bool 	m_avatarLoaded = false;

	/// <summary>
	/// Delayed effects waiting for their realtimeSinceStartup play time.
	/// </summary>
	protected List<BuffEffectPlayInfo> m_NeedPlayEffectBuffList = new List<BuffEffectPlayInfo>();

	public override void OnPreInit()
	{
		// Rebuilding the cache on each pre-init leaves exactly one empty list for each of the
		// three flags.
		m_MapScreenBuff_cache.Clear();
		m_MapScreenBuff_cache.Add(BuffOpFlag.Add,new List<EntityStatusChangeInfo>());
		m_MapScreenBuff_cache.Add(BuffOpFlag.Remove,new List<EntityStatusChangeInfo>());
		m_MapScreenBuff_cache.Add(BuffOpFlag.Refresh,new List<EntityStatusChangeInfo>());
		m_EntityStatus.Clear();
		m_avatarLoaded = false;
		m_NeedPlayEffectBuffList.Clear();
		RegisterEvent((int)EntityEvent.OnAvatarAttached,OnAvatarAttached);
		//当avatar加载后所有角色一个一个设置
		RegisterEvent((int)EntityEvent.SetMapScreenBuffList,OnSetMapScreenBuffList);
		//当avatar加载后角色本身相关状态改变会立马设置
		RegisterEvent((int)EntityEvent.OnEntityStatusChange,OnEntityStatusChange);
	}
	
	public override void OnInit()
	{
		m_compEffect = GetComponent<EntityEffectComponent>();
	}
	public override void OnShutDown()
	{
		foreach(List<EntityStatusChangeInfo> _changeInfos in m_MapScreenBuff_cache.Values)
		{
			_changeInfos.Clear();
		}
		m_EntityStatus.Clear();
		m_avatarLoaded = false;
		m_NeedPlayEffectBuffList.Clear();
	}
	private void Update()
	{
		ProcessNeedPlayEffectBuffList();
	}

	private void ProcessNeedPlayEffectBuffList()
	{
		if (m_NeedPlayEffectBuffList.Count <= 0)
			return;
		// Uses unscaled real time, so delays keep running when Time.timeScale changes.
		var now = Time.realtimeSinceStartup;
		bool ret = false;
		foreach (var info in m_NeedPlayEffectBuffList)
		{
			if (now >= info.playTime)
			{
				PlayBuffEffect(info.effect , info.statusId);
				ret = true;
			}
					
		}
		if (ret)
		{
			// Removal happens after the loop because a List cannot be modified while foreach
			// enumerates it; the same now is reused, so exactly the entries just played are
			// removed. Example: entries due at 1.0 and 2.5 with now 1.2 play and drop the first
			// and keep the second.
			m_NeedPlayEffectBuffList.RemoveAll( (BuffEffectPlayInfo info)=>{return now>=info.playTime;});
		}
	}

	private void RemoveNeedPlayEffectBuff(uint statusKey)
	{
		m_NeedPlayEffectBuffList.RemoveAll( (BuffEffectPlayInfo info)=>{return info.statusId==statusKey;});
	}

	private void OnAvatarAttached(object arg)
	{
		m_avatarLoaded = true;
		ProcCachedBuffList();
	}
	private void ProcCachedBuffList()
	{
		List<EntityStatusChangeInfo> infoList = null;
		// Replays with cached=true so the avatar check is skipped; each list is cleared once
		// replayed.
		m_MapScreenBuff_cache.TryGetValue(BuffOpFlag.Add,out infoList);
		if (infoList != null)
		{
			foreach(var statusChange in infoList)
			{
				ChangeStatusEffect(statusChange,true);
			}
			infoList.Clear();
		}

		infoList = null;
		m_MapScreenBuff_cache.TryGetValue(BuffOpFlag.Remove,out infoList);
		if (infoList != null)
		{
			foreach(var statusChange in infoList)
			{
				ChangeStatusEffect(statusChange,true);
			}
			infoList.Clear();
		}

		infoList = null;
		m_MapScreenBuff_cache.TryGetValue(BuffOpFlag.Refresh,out infoList);
		if (infoList != null)
		{
			foreach(var statusChange in infoList)
			{
				ChangeStatusEffect(statusChange,true);
			}
			infoList.Clear();
		}
	}

	private void OnSetMapScreenBuffList(object list)
	{
		ICollection<StatusKey> keys = list as ICollection<StatusKey>;
		if (keys == null)
			return;
		// Every key is sent as an Add through the uncached path.
		EntityStatusChangeInfo info = new EntityStatusChangeInfo();
		foreach(var key in keys)
		{
			info.status = key.hash_key;
			info.flag = BuffOpFlag.Add;
			ChangeStatusEffect(info);
		}

	}

	private void OnEntityStatusChange(object arg)
	{
		if (arg == null)
			return;
		// Direct cast: a non-null argument of another type throws InvalidCastException.
		EntityStatusChangeInfo statusChange = (EntityStatusChangeInfo)arg;
		ChangeStatusEffect(statusChange);
	}

	private void ChangeStatusEffect(EntityStatusChangeInfo cmd)
	{
		ChangeStatusEffect(cmd,false);
	}
	private void ChangeStatusEffect(EntityStatusChangeInfo cmd,bool cached)
	{
		// Bookkeeping runs before the avatar check, so m_EntityStatus stays current even while
		// playback is cached. An unknown status is registered only by Add; Remove or Refresh for
		// it is ignored.
		bool containStatus = m_EntityStatus.ContainsKey(cmd.status);
		if (!containStatus)
		{
			if (cmd.flag == BuffOpFlag.Add)
			{
				m_EntityStatus.Add(cmd.status,cmd.status);
			}
			else 
				return;
		}
		// Removal fires OnEntityBuffRemoved immediately, whatever the avatar state.
		if (cmd.flag == BuffOpFlag.Remove)
		{
			if (containStatus)
			{
				m_EntityStatus.Remove(cmd.status);
				//remove buff
				TriggerEvent((int)EntityEvent.OnEntityBuffRemoved,cmd.status);
			}
		}
		ushort skillId=0,skillLevel=0;
		// Splits the status key into the skill id and level used to find the status table row; a
		// missing row ends processing after the bookkeeping above.
		UnionTools.reduce(cmd.status,out skillLevel,out skillId);
		SkillStatusEntry status = RCD.SkillStatusEntry(skillId,skillLevel);
		if (status == null)
		{
			return;
		}

		//cache to process in avatar load callback
		if (cached == false)
		{
			// Live changes arriving before the avatar loads are stored under their flag and
			// replayed by ProcCachedBuffList.
			if (!m_avatarLoaded)
			{
				m_MapScreenBuff_cache[cmd.flag].Add(cmd);
				return;
			}
		}

		if (status.ShapeshiftEffect != 0)
		{
			ProcessShapeShiftEffect (status,cmd.flag);
		}

		ProcessBuffEffect (cmd.status,status,cmd.flag);
	}

	private void ProcessShapeShiftEffect(SkillStatusEntry status,BuffOpFlag flag)
	{
	}

	private void ProcessBuffEffect(uint statusKey,SkillStatusEntry status,BuffOpFlag flag)
	{
			// Dead entities get no buff visuals, though the status set above has already been
			// updated.
			bool bDead = HasEntityState(EntityStateIndex.ES_DEAD);
			if (bDead)
				return;
		if (status.DisplayID == 0)
			return;
		SkillStatusEffect statusEffect = RCD.SkillStatusEffect (status.DisplayID);
		if (statusEffect == null)
			return;

		// Pending delayed effects of this status are dropped first, so a repeated Add restarts the
		// schedule instead of doubling it, and Remove or Refresh cancels them.
		RemoveNeedPlayEffectBuff(statusKey);

		if (BuffOpFlag.Add == flag) {
			if ("" != statusEffect.Anim)
			{
				ProcessBuffAnim(statusEffect.Anim,statusEffect.AnimLayer,flag);
			}
			if (statusEffect.NoAnimEffectList.Count > 0)
			{
				var now = Time.realtimeSinceStartup;
				foreach(var pair in statusEffect.NoAnimEffectList)
				{
					BuffEffectPlayInfo info = new BuffEffectPlayInfo();
					info.statusId = statusKey;
					info.effect = pair.second;
					// pair.first is the delay in seconds and pair.second the effect name; e.g. now
					// 10.0 with delay 0.5 gives play time 10.5.
					info.playTime = now +pair.first;
					m_NeedPlayEffectBuffList.Add(info);
				}
			}
		} else if (BuffOpFlag.Remove == flag) {
			if ("" != statusEffect.Anim)
			{
				ProcessBuffAnim(statusEffect.Anim,statusEffect.AnimLayer,flag);
			}
			if (null!=m_compEffect && statusEffect.NoAnimDestroyEffectList.Count > 0)
			{
				// Destroy effects play at once, with this entity as caster.
				EffectOptionParameter _param = new EffectOptionParameter();
				_param.CasterId = EntityID;
				m_compEffect.TriggerEffect(statusEffect.NoAnimDestroyEffectList,_param);
			}
		}
	}

	private void PlayBuffEffect(string effect,uint buff_id)
	{
		EffectOptionParameter _param = new EffectOptionParameter();
		// Tags the effect with the status key so it is tied to this buff.
		_param.buff_key = buff_id;
		_param.CasterId = EntityID;
		List<string> _effectList = new List<string>();
		_effectList.Add(effect);
		if (null != m_compEffect)
			m_compEffect.TriggerEffect(_effectList,_param);
	}

	private void ProcessBuffAnim(string AnimName,string layer,BuffOpFlag flag)
	{
		Animation anim = GetAnimation ();
		if (null == anim || null == anim [AnimName])
			return;
		if (BuffOpFlag.Add == flag) {
			// Clips on a layer above 1 go through BlendAnimation; lower layers through
			// CrossFadeAnimation.
			if (anim [AnimName].layer > 1) {
				BlendAnimation(AnimName,1);
			}
			else
				CrossFadeAnimation(AnimName);
			// The layer string is a '|'-separated list of numbers, each cast to an
			// AnimationEventLayer and activated; Remove deactivates the same layers before
			// stopping the clip.
			uint[] layers = CoreStringTools.StringToUInts(layer, '|');
			foreach (uint l in layers) {
				ActiveAnimEventLayer((AnimationEventLayer)l);
			}
		} else if (BuffOpFlag.Remove == flag) {
			uint[] layers = CoreStringTools.StringToUInts(layer, '|');
			foreach (uint l in layers) {
				DeactiveAnimEventLayer((AnimationEventLayer)l);
			}
			anim.Stop(AnimName);
		}
	}

}
