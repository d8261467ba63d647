/*
 * Tracks the dragon souls an entity (main player or robot) has equipped for the current instance,
 * and runs a timed transformation into one of them. When tree index 0 is entered, equipDragonSoul
 * rebuilds the soul list from up to three held ids and starts every cooldown;
 * refreshBattleProperty then recomputes the public bonus stats. A server translate event passes
 * the checks in dragonSoulTranslate, swaps skills, adds buffs, plays a start skill, sends a
 * message and arms a global timer. Timer expiry, death or instance destruction all end in
 * ServerEndDragonSoulTranslate, which marks the soul used, restarts cooldowns, removes the buffs
 * and restores the saved HP. A nonzero m_CurSoulId is the shared "transforming" flag.
 */
using System;
using System.Collections.Generic;
using Network;
using Network.MsgDataHolder;
using ServerExtension;
using ServerSingleInstance;
using UnityEngine;

public class GamePlayerDragonSoulComponent : EntityComponent
{
	public GameDragonSoul findSoul(ushort soulId)
	{
		// Linear search by this id; List.Find yields null when no soul matches.
		return m_Souls.Find((GameDragonSoul soul) => soul.getThisId() == soulId);
	}

	public GameDragonSoul getCurDragonSoul()
	{
		return findSoul(m_CurSoulId);
	}

	public bool isTranslating()
	{
		// Zero means no active soul, so any nonzero current id means a transformation is in
		// progress.
		return 0 != m_CurSoulId;
	}

	public ushort getCurrentId()
	{
		return m_CurSoulId;
	}

	public void reset()
	{
		m_Souls.Clear();
		m_CurSoulId = 0;
		m_BeginTransTime = 0;
		m_OldHp = 0;
		m_BigSkillValid = false;
		// A fresh array leaves all three slots zero, so slots that equipDragonSoul does not fill
		// stay 0.
		m_HoldSouls = new ushort[3];
	}

	public void equipDragonSoul()
	{
		// Clears prior souls first so that re-entering an instance does not add them twice.
		reset();

		ushort[] equipDragonSoulIds = null;
		if (IsMainPlayer)
		{
			equipDragonSoulIds = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
			// Copies at most three ids; with five equipped ids only the first three are held, and
			// with one id the other two slots stay zero.
			Array.Copy(equipDragonSoulIds, 0, m_HoldSouls, 0, Math.Min(equipDragonSoulIds.Length, m_HoldSouls.Length));
			foreach (ushort id in m_HoldSouls)
			{
				DragonSoulData dsData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(id);
				// Ids without data are skipped, so m_Souls can hold fewer than three souls.
				if (null != dsData)
				{
					// Main-player souls get default battle data; their stats are summed separately
					// in refreshBattleProperty.
					m_Souls.Add(new GameDragonSoul(dsData, default));
				}
			}
		}
		else
		{
			// Other entities read ids and battle data from the robot component; if that component
			// is absent, m_Souls stays empty.
			RobotDragonSoulManageComponent rco = GetComponent<RobotDragonSoulManageComponent>();
			if (null != rco)
			{
				equipDragonSoulIds = rco.EquipDragonSoulThisId;
				Array.Copy(equipDragonSoulIds, 0, m_HoldSouls, 0, Math.Min(equipDragonSoulIds.Length, m_HoldSouls.Length));

				foreach (ushort id in m_HoldSouls)
				{
					DragonSoulData dsData = rco.getDsDataByThisId(id);
					if (null != dsData)
					{
						GameDragonSoul soul = new GameDragonSoul(dsData, rco.getDsBattleDataByThisId(id));
						m_Souls.Add(soul);
					}
				}
			}
		}

		{
			// Every soul starts cooling down at the same moment, so a transform right after entry
			// is refused while cooldown remains.
			float curTime = Time.realtimeSinceStartup;
			foreach (GameDragonSoul soul in m_Souls)
				soul.setBeginColdTime(curTime);

			sendBeginColdMsg();
		}
	}

	// 没有战灵或者看不到时间时，为0
	private float getDragonSoulColdTime(GameDragonSoul soul)
	{
		if (null == soul)
		{
			return 0;
		}

		// A soul with negative current HP reports no cooldown here; dragonSoulTranslate rejects it
		// separately.
		if (soul.getCurHp() < 0)
		{
			return 0;
		}

		// Remaining seconds = begin time + cooldown - now; with begin 100 and ColdTime 30, now 120
		// gives 10 (still cooling) and now 140 gives -10 (ready).
		float coldTime = soul.ColdTime + soul.getBeginColdTime();
		float curTime = Time.realtimeSinceStartup;

		return coldTime - curTime;
	}

	public ushort getCanTransSoul()
	{
		// Returns the first soul in list order not yet used this instance; 0 means none remain.
		for (int i = 0, iEnd = m_Souls.Count; i < iEnd; ++i)
		{
			if (m_Souls[i].Used)
			{
				continue;
			}

			return m_Souls[i].getThisId();
		}

		return 0;
	}

	public bool dragonSoulTranslate(ushort thisId)
	{
		GameDragonSoul newSoul = findSoul(thisId);
		if (null == newSoul)
		{
			return false;
		}

		if (getDragonSoulColdTime(newSoul) > 0)// 还有冷却时间，没有冷却完
		{
			return false;
		}

		// Souls with negative current HP cannot be used.
		if (newSoul.getCurHp() < 0)
		{
			return false;
		}

		// Each soul transforms at most once, because endDragonSoulTranslate sets Used.
		if (newSoul.Used)
		{
			return false;
		}

		// Only state is set here; the caller must apply skills, stats, buffs and the end timer.
		m_CurSoulId = thisId;
		m_BigSkillValid = true;
		m_BeginTransTime = Time.realtimeSinceStartup;

		return true;
	}

	public void endDragonSoulTranslate()
	{
		// Fires before m_CurSoulId is cleared so the event carries the ending soul's id.
		InstanceEventUtil.Event_EndDragonSoulTranslate(EntityID, m_CurSoulId);

		m_BeginTransTime = 0;
		m_OldHp = 0;
		m_BigSkillValid = false;

		// The lookup must happen before m_CurSoulId is zeroed, because getCurDragonSoul depends on
		// it.
		GameDragonSoul soul = getCurDragonSoul();
		if (null != soul)
		{
			soul.Used = true;
		}
		m_CurSoulId = 0;
		// Runs after the id is cleared, so auto-fight sees no current soul and learns whether an
		// unused soul remains.
		ResetCanTransState();

		// Ending restarts the cooldown of every soul, not only the one just used.
		float curTime = Time.realtimeSinceStartup;
		foreach (GameDragonSoul gameSoul in m_Souls)
		{
			gameSoul.setBeginColdTime(curTime);
		}

		sendBeginColdMsg();
	}

	public void sendBeginColdMsg()
	{
		// Only the main player receives cooldown info.
		if (!IsMainPlayer)
		{
			return;
		}

		StartCDDragonSoulInfoClientCmd data = new StartCDDragonSoulInfoClientCmd();
		float time = Time.realtimeSinceStartup;

		// Slot order maps to fields 1, 2 and 3; a slot without a soul leaves its field at default.
		GameDragonSoul soul = findSoul(m_HoldSouls[0]);
		if (null != soul)
		{
			// Rounds up to a whole number, so 2.1 seconds is sent as 3.
			data.dragon_soul_1_cd_time = (uint)Math.Ceiling(soul.getLeftColdTime(time));
		}
		soul = findSoul(m_HoldSouls[1]);
		if (null != soul)
		{
			data.dragon_soul_2_cd_time = (uint)Math.Ceiling(soul.getLeftColdTime(time));
		}
		soul = findSoul(m_HoldSouls[2]);
		if (null != soul)
		{
			data.dragon_soul_3_cd_time = (uint)Math.Ceiling(soul.getLeftColdTime(time));
		}

		DragonSoulMsg.Me.DoStartCDDragonSoulInfoClientCmd(data);
	}

	public void refreshBattleProperty()
	{
		// Robots take precomputed battle data per active soul; players sum over all souls.
		RobotPlayerBaseComponent rpc = GetComponent<RobotPlayerBaseComponent>();
		if (null != rpc)// 机器人
		{
			refreshRobotBattleProperty();
			return;
		}

		uint attack = 0;
		uint hp = 0;
		uint attackPer = 0;
		uint critPer = 0;
		uint antiPer = 0;
		uint resistPer = 0;
		uint vampirePer = 0;

		foreach (GameDragonSoul soul in m_Souls)
		{
			attack += soul.Attack;
			hp += soul.HpMax;

			DragonSoulData dsData = soul.m_Data;
			// Each soul has four stone slots.
			for (int i = 0; i < 4; ++i)
			{
				uint uniItemId = dsData.StoneSlot[i];
				// 如果有镶嵌宝石
				if (0 != uniItemId)
				{
					ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(uniItemId);
					// 如果有道具信息
					if (null != itemData)
					{
						// 得到宝石的信息
						DragonSoulStone stoen = RCD.DragonSoulStone((int)itemData.ItemBaseID , itemData.ClientData.Level);
						if (null != stoen)
						{
							// attackPer accumulates the stone's level value.
							attackPer += (uint)stoen.level;
							critPer += (uint)stoen.crit;
							antiPer += (uint)stoen.anti;
							resistPer += (uint)stoen.resist;
							vampirePer += (uint)stoen.vampire;
						}
					}
				}
			}
		}

		// When not transformed, only a tenth of each sum applies, using integer division: attack
		// 125 becomes 12 and critPer 9 becomes 0.
		if (!isTranslating())
		{
			attack /= 10;
			hp /= 10;
			attackPer /= 10;
			critPer /= 10;
			antiPer /= 10;
			resistPer /= 10;
			vampirePer /= 10;
		}

		m_Attack = attack;
		m_HpMax = hp;
		m_AttackPer = attackPer;
		m_CritPer = critPer;
		m_AntiPer = antiPer;
		m_ResistPer = resistPer;
		m_VampirePer = vampirePer;
	}

	private void refreshRobotBattleProperty()
	{
		// Robots get bonuses only while transformed, taken straight from the active soul;
		// otherwise every stat is zero.
		if (isTranslating())
		{
			GameDragonSoul soul = getCurDragonSoul();
			m_Attack = soul.BattleValue.m_attack;
			m_HpMax = soul.BattleValue.m_hp;
			m_AttackPer = soul.BattleValue.m_attack_per;
			m_HpPer = soul.BattleValue.m_hp_per;
			m_CritPer = soul.BattleValue.m_crit;
			m_AntiPer = soul.BattleValue.m_anti;
			m_ResistPer = soul.BattleValue.m_resist;
			m_VampirePer = soul.BattleValue.m_vampire;
		}
		else
		{
			m_Attack = 0;
			m_HpMax = 0;
			m_AttackPer = 0;
			m_HpPer = 0;
			m_CritPer = 0;
			m_AntiPer = 0;
			m_ResistPer = 0;
			m_VampirePer = 0;
		}
	}

	public bool IsBigSkillValid()
	{
		return m_BigSkillValid;
	}

	public void disableBigSkill()
	{
		m_BigSkillValid = false;
	}

	public override void OnInit()
	{
		// Robots reinitialize on their own enter event; the global instance-active event also
		// triggers the same handler.
		RegisterEvent((int)EntityEvent.OnServerDragonSoulTranslate, OnServerDragonSoulTranslate);
		RegisterEvent((int)EntityEvent.OnServerEndDragonSoulTranslate, ServerEndDragonSoulTranslate);
		RegisterEvent((int)EntityEvent.ServerPkEntry_Die, OnServerPkEntry_Die);
		RegisterEvent((int)EntityEvent.OnRobotEnterInstance, OnGameInstanceEnter);

		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnGameInstanceEnter);
		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceDestroy, OnGameInstanceDestroy);
	}

	public override void OnShutDown()
	{
		// Drops any pending end timer so it cannot fire after shutdown.
		UtilGlobalTimer._RemoveTimer(OnTimerDragonSoulTranslate);

		UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnGameInstanceEnter);
		UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceDestroy, OnGameInstanceDestroy);
	}

	private void OnGameInstanceEnter(object arg)
	{
		// Only tree index 0 rebuilds souls; other indices keep used flags and cooldowns.
		if (GameInstance.Me.InstanceTreeIndex == 0)
		{
			equipDragonSoul();
			refreshBattleProperty();

			EntityClientDamageComponent damageComp = GetComponent<EntityClientDamageComponent>();
			// Stats are refreshed before the damage component is reset and its HP refilled.
			damageComp.ResetFightData();
			damageComp.ResetHpValue();

			ResetCanTransState();
		}
	}

	private void ResetCanTransState()
	{
		// While transformed, auto-fight may use the big skill only if the soul has a passive one,
		// and may not transform again; otherwise it may transform whenever an unused soul exists.
		PlayerAutoFightBaseComponent paf = GetComponent<PlayerAutoFightBaseComponent>();
		if (null != paf)
		{
			GameDragonSoul soul = getCurDragonSoul();
			if (null != soul)
			{
				paf.OnPlayerCanUseBigSkill(soul.m_Data.HavePassiveBigSkill);
				paf.OnPlayerCanTrans(false);
			}
			else
			{
				paf.OnPlayerCanUseBigSkill(false);

				bool autoFlag = false;
				if (0 != getCanTransSoul())
				{
					autoFlag = true;
				}
				paf.OnPlayerCanTrans(autoFlag);
			}
		}
	}

	private void OnGameInstanceDestroy(object arg)
	{
		// Ends an active transformation so its buffs are removed and HP restored before the
		// instance goes away.
		if (isTranslating())
		{
			ServerEndDragonSoulTranslate(null);
		}
	}

	private void OnServerPkEntry_Die(object arg)
	{
		if (isTranslating())
		{
			ServerEndDragonSoulTranslate(null);
		}
	}

	private void OnTimerDragonSoulTranslate()
	{
		// Timer expiry ends the transformation along the same path as death.
		ServerEndDragonSoulTranslate(null);
	}

	// 龙魂改变技能
	private void addDragonSoulSkill(ushort chgId)
	{
		// 得到对位的技能信息
		IPlayerSkillComponent skillComp = GetComponent<IPlayerSkillComponent>();
		EntityClientSkillController skillCtrl = GetComponent<EntityClientSkillController>();
		// Without both components, no skills change.
		if (null == skillComp || null == skillCtrl)
		{
			return;
		}

		foreach (ushort skillid in skillComp.SkillShortcutKey)
		{
			// A change row keyed by the soul's change id and a shortcut skill adds the replacement
			// skill at the old skill's level.
			DragonSoulSkillChange skillChg = RCD.DragonSoulSkillChange(chgId, skillid);
			if (null != skillChg)
			{
				EntitySkillData skill = skillCtrl.getSkill(skillid);
				if (null != skill)
				{
					skillCtrl.addSkill(skillChg.NewSkillId, skill.m_Skill.level);
				}
			}
		}
	}

	private void OnServerDragonSoulTranslate(object arg)
	{
		if (GameInstance.Me == null)
		{
			return;
		}

		// Requests outside the battle step are ignored.
		if (FBStatusStep.BATTLE_FB_STEP != GameInstance.Me.Step)
		{
			return;
		}

		// 得到龙魂对应的唯一ID
		ushort thisId = (ushort)arg;

		// A second request during a transformation is ignored.
		if (isTranslating())
		{
			return;
		}

		// 使用龙魂
		if (!dragonSoulTranslate(thisId))
		{
			return;
		}

		// Runs after m_CurSoulId is set, so auto-fight sees the new soul.
		ResetCanTransState();

		// Saves current HP before the damage component enters transform mode; it is restored when
		// the transformation ends.
		m_OldHp = GetValueT<uint>("HP", 0u);

		GameDragonSoul soulData = getCurDragonSoul();
		addDragonSoulSkill(soulData.m_Entry.SkillChangeId);// 技能改变
		refreshBattleProperty();

		EntityClientDamageComponent damageComp = GetComponent<EntityClientDamageComponent>();
		damageComp.ResetFightData();
		damageComp.setupDragonSoulTranslate(true);

		InstanceEventUtil.Event_BeginDragonSoulTranslate(EntityID, m_CurSoulId, damageComp.MaxHp, damageComp.Attack);

		// 开始一段变身动画
		if (0 != soulData.m_Data.translate_skill.id)
		{
			// 得到技能表里面的扩展技能
			DragonSkill skillInfo = RCD.DragonSkill(soulData.m_Data.translate_skill.id, soulData.m_Data.translate_skill.level);
			// The skill row is indexed by the soul entry's group; zero there means no start skill
			// for that group.
			if (null != skillInfo && 0 != skillInfo[soulData.m_Entry.Group])
			{
				SkillEntry skill = RCD.SkillEntry(skillInfo[soulData.m_Entry.Group], skillInfo.Level);
				if (null != skill)
				{
					SpellCastTarget target = new SpellCastTarget();
					SkillSpellEvent sse = new SkillSpellEvent(skill, GetComponent<EntityClientSkillController>(), target);
					sse.prepare();
				}
			}
		}

		RetTranslateDragonSoulInfoClientCmd cmd;
		cmd.player_id = EntityUtil.GetEntityId(EntityID);
		cmd.this_id = soulData.getThisId();
		cmd.base_id = soulData.getBaseid();

		cmd.time = 0;
		DragonSoulMsg.Me.DoRetTranslateDragonSoulInfoClientCmd(cmd);

		EntityClientBuffStatusContainer buffComp = GetComponent<EntityClientBuffStatusContainer>();
		foreach (HashKey key in soulData.m_Entry.BuffList)
		{
			buffComp.addStatus(key.id, key.level);
		}

		if (null != GameInstance.Me && IsMainPlayer)
		{
			GameInstance.Me.AddDragonSoulUseTime(soulData.getBaseid());
		}

		m_DragonSoulTranslateTimer = new ServerTimer(1.0f, 0.0f);
		// translate_time is the delay before OnTimerDragonSoulTranslate ends the transformation.
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(soulData.m_Data.translate_time, OnTimerDragonSoulTranslate, false);
	}

	public void ServerEndDragonSoulTranslate(object arg)
	{
		GameDragonSoul soulData = getCurDragonSoul();
		// With no active soul this returns at once, so repeated end triggers do nothing.
		if (null == soulData)
		{
			return;
		}

		// Read before endDragonSoulTranslate, which zeroes m_OldHp.
		uint oldHp = m_OldHp;// 替身之前的当前生命值

		// Clears the current id before refreshBattleProperty below, so stats recompute in
		// untransformed mode.
		endDragonSoulTranslate();

		EntityClientBuffStatusContainer buffComp = GetComponent<EntityClientBuffStatusContainer>();
		foreach (HashKey key in soulData.m_Entry.BuffList)
		{
			buffComp.removeStatus(key.id);
		}

		// 开始一段变身动画
		if (0 != soulData.m_Data.end_translate_skill.id)
		{
			DragonSkill skillInfo = RCD.DragonSkill(soulData.m_Data.end_translate_skill.id, soulData.m_Data.end_translate_skill.level);
			if (null != skillInfo && 0 != skillInfo[soulData.m_Entry.Group])
			{
				SkillEntry skill = RCD.SkillEntry(skillInfo[soulData.m_Entry.Group], skillInfo.Level);
				if (null != skill)
				{
					SpellCastTarget target = new SpellCastTarget();
					SkillSpellEvent sse = new SkillSpellEvent(skill, GetComponent<EntityClientSkillController>(), target);
					sse.prepare();
				}
			}
		}

		EndTranslateDragonSoulInfoClientCmd cmd;
		cmd.player_id = EntityUtil.GetEntityId(EntityID);
		cmd.this_id = soulData.getThisId();

		// 原始ID
		cmd.base_id = soulData.m_Data.base_id;
		DragonSoulMsg.Me.DoEndTranslateDragonSoulInfoClientCmd(cmd);

		refreshBattleProperty();

		EntityClientDamageComponent damageComp = GetComponent<EntityClientDamageComponent>();
		damageComp.ResetFightData();
		// Caps restored HP at the new max: saved 900 with max 600 restores 600.
		if (oldHp > damageComp.MaxHp)
		{
			oldHp = damageComp.MaxHp;
		}

		damageComp.HpValue = oldHp;
		m_DragonSoulTranslateTimer = null;
		// Removes the timer in case the end came from death or instance destruction before expiry.
		UtilGlobalTimer._RemoveTimer(OnTimerDragonSoulTranslate);
	}

	private List<GameDragonSoul> m_Souls = new List<GameDragonSoul>();
	/// <summary>
	/// Held soul ids in equip slot order; zero marks an empty slot.
	/// </summary>
	private ushort[] m_HoldSouls = new ushort[3];
	private ushort m_CurSoulId;
	private float m_BeginTransTime;
	private bool m_BigSkillValid;
	private uint m_OldHp;
	private ServerTimer m_DragonSoulTranslateTimer;

	/// <summary>
	/// Bonus stats written only by the two refresh methods.
	/// </summary>
	public uint m_Attack;
	public uint m_HpMax;
	public uint m_AttackPer;
	public uint m_HpPer;
	public uint m_CritPer;
	public uint m_AntiPer;
	public uint m_ResistPer;
	public uint m_VampirePer;
}
