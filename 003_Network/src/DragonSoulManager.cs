/*
 * Keeps the client's dragon soul state: every owned soul keyed by its this_id, the this_ids in the
 * three equip slots, the transforming soul, slot cooldowns, skill points and the stone procedure
 * step. ParseRetDragonSoulInfoClientCmd takes server updates. It first runs the step for the
 * message's flag (removing souls, clearing data or rewriting slots), then writes each info with a
 * nonzero this_id through SetDragonSoulInfo. It then raises DragonSoulInfoChanged, and for full or
 * slot updates calls UpdateDragonBaby so baby entities match the slots. A this_id of 0 marks an
 * empty slot or an info to skip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///
/// 代表一个逻辑上的龙魂数据结构
///
class DragonSoulManager : TSingleton<DragonSoulManager>
{
	//最大开启龙魂个数
	public const int CONST_MAX_ACTIVED_DRAGON_SOUL_COUNT = 50;
	public const int MAX_EQUIPED_DRAGON_SOUL_COUNT = 3;
	// 最大活动装备id个数
	public const int MaxEquipSoulNum = 3;
	// 最大升阶数
	public const uint MaxStoneLevel = 10;
	// 最大品质个数
	public const int MAX_QUALITY_NUM = 5;

	/**
     * 龙魂数据管理
     */
	//所有的龙魂
	private Dictionary<ushort, DragonSoulData> m_DragonSoulData = new Dictionary<ushort, DragonSoulData>();
	/// <summary>
	/// Returns the live dictionary, so callers that change it change the manager's state.
	/// </summary>
	public Dictionary<ushort, DragonSoulData> DragonSoulData { get { return m_DragonSoulData; } }
	/// <summary>
	/// Builds a new dictionary on each read, leaving out every soul whose this_id sits in a slot.
	/// </summary>
	public Dictionary<ushort, DragonSoulData> DragonSoulDataExceptEquiped
	{
		get
		{
			Dictionary<ushort, DragonSoulData> list = new Dictionary<ushort, DragonSoulData>();
			foreach (var target in m_DragonSoulData)
			{
				if (!IsDragonSoulEquiped(target.Key))
				{
					list.Add(target.Key, target.Value);
				}
			}
			return list;
		}
	}
	//当前补位的龙魂
	private ushort[] m_EquipDragonSoulThisId = new ushort[3];
	public ushort[] EquipDragonSoulThisId { get { return m_EquipDragonSoulThisId; } }
	private ushort[] m_EquipDragonSoulBaseId = new ushort[3];
	public ushort[] EquipDragonSoulBaseId
	{
		get
		{
			// The cached array is refilled on each read by mapping every slot's this_id to its
			// base_id, with 0 for empty or unknown slots. The same array instance is returned each
			// time.
			ushort[] ret = m_EquipDragonSoulThisId;
			for(int i = 0; i < 3; ++i)
			{
				m_EquipDragonSoulBaseId[i] = TSingleton<DragonSoulManager>.Me.getBaseIdByThisId(ret[i]);
			}
			return m_EquipDragonSoulBaseId;
		}
	}
	//正在变身的龙魂this_id
	private ushort m_MainPlayerTransThisId = 0;
	public ushort TransThisId { get { return m_MainPlayerTransThisId; } set { m_MainPlayerTransThisId = value; } }
	//get方法，返回当前变身的data
	public DragonSoulData CurTransDragonData
	{
		get
		{
			DragonSoulData ds = null;
			m_DragonSoulData.TryGetValue(m_MainPlayerTransThisId, out ds);
			return ds;
		}
	}
	//3个位置技能的CD开始时间
	private float m_LastSetDragonSoulCDTime = 0f;
	private float[] m_DragonSoulCDTime = new float[3];
	public float[] DragonSoulCDTime { get { return m_DragonSoulCDTime; } }
	//剩余技能点数，另一种资源
	private uint m_SkillPoint;
	public uint SkillPoint { get { return m_SkillPoint; } }
	//使用洗练石的步骤
	private uint m_dragon_soul_stone_procedu_type = (uint)DragonSoulProceduStoneType.DragonSoulProceduStoneType_None;
	public DragonSoulProceduStoneType StoneProceduType
	{
		get { return (DragonSoulProceduStoneType)m_dragon_soul_stone_procedu_type; }
	}

	/// <summary>
	/// Replaces the slot array with a new one, so arrays fetched earlier through
	/// EquipDragonSoulThisId keep their old values. Cooldowns are not cleared.
	/// </summary>
	public void Reset()
	{
		m_DragonSoulData.Clear();
		m_MainPlayerTransThisId = 0;
		m_EquipDragonSoulThisId = new ushort[3];
		m_SkillPoint = 0;
		m_dragon_soul_stone_procedu_type = (uint)DragonSoulProceduStoneType.DragonSoulProceduStoneType_None;
	}

	public void removeDsIdFormDict(int nDs_Id)
	{
		if (m_DragonSoulData.ContainsKey((ushort)nDs_Id))
		{
			m_DragonSoulData.Remove((ushort)nDs_Id);
		}
	}

	public void SetDragonSoulCDTime(uint cd_1, uint cd_2, uint cd_3)
	{
		// The uint cooldowns are later compared with elapsed realtimeSinceStartup seconds.
		m_LastSetDragonSoulCDTime = Time.realtimeSinceStartup;
		m_DragonSoulCDTime[0] = cd_1;
		m_DragonSoulCDTime[1] = cd_2;
		m_DragonSoulCDTime[2] = cd_3;
	}
	public float getDragonSoulLeftTime(int idx)
	{
		// Example: a cooldown of 10 set at time 100 gives 6 when read at 104 and 0 when read at
		// 111. idx must be 0 to 2.
		float elapsed = Time.realtimeSinceStartup - m_LastSetDragonSoulCDTime;
		float fTotalCD = m_DragonSoulCDTime[idx];
		if (elapsed > fTotalCD)
		{
			return 0;
		}
		return fTotalCD - elapsed;
	}

	public bool IsDragonSoulEquiped(ushort id)
	{
		for (int i = 0; i < 3; ++i)
		{
			if (m_EquipDragonSoulThisId[i] == id)
			{
				return true;
			}
		}
		return false;
	}
	public byte DragonSoulEquipedIndex(ushort id)
	{
		for (int i = 0; i < 3; ++i)
		{
			if (m_EquipDragonSoulThisId[i] == id)
			{
				return (byte)i;
			}
		}
		// Returns 255 when the id is in no slot.
		return 255;
	}

	/// <summary>
	/// 是否有重复的龙石的Id
	/// </summary>
	/// <param name="nDsId">合成的源龙魂的唯一Id</param>
	/// <param name="soul">被合成的宿主</param>
	/// <returns>龙魂上的需要被合成的龙石槽的索引，没有则返回-1</returns>
	public int CheckHaveEquipSameStone(uint nDsId, DragonSoulData soul)
	{
		// Looks up the source stone config by its base id and current level. Slots 0 to 3 are then
		// checked in order, skipping locked or unresolvable ones, and the first whose config has
		// the same PropertyTextKey wins.
		var srcSoul = ItemManager.Me.GetItem(nDsId);
		if (srcSoul == null)
			return -1;
		var srcStone = RCD.DragonSoulStone((int)srcSoul.ItemBaseID, (int)srcSoul.ServerData.Level);
		if (srcStone == null)
			return -1;
		for (int i = 0; i < 4; ++i)
		{
			uint stoneId = soul.StoneSlot[i];
			if (soul.IsStoneSlotLocked((uint)i))
				continue;
			ClientItemData item = ItemManager.Me.GetItem(stoneId);
			if (item == null)
				continue;
			var map = RCD.DragonSoulStone((int)item.ItemBaseID, (int)item.ServerData.Level);
			if (map == null)
				continue;
			if (String.Equals(map.PropertyTextKey, srcStone.PropertyTextKey))
			{
				return i;
			}
		}
		return -1;
	}
	public static uint DragonSoulLevelUpExperience(ushort level)
	{
		// This works as a ceiling: level 2 gives 2^2.7 ≈ 6.498, which rounds to 6, the remainder
		// is positive so it becomes 7, and adding 4*2 gives 15. When rounding goes up, the
		// difference is negative and nothing is added. Level 1 gives 1 + 4 = 5.
		float exp = Mathf.Pow(level, 2.7f);
		float expI = Mathf.RoundToInt(exp);
		uint exp2 = (uint)expI;
		// 不能整除需要进一级
		if (exp - expI > 0)
		{
			exp2 += 1;
		}
		return (uint)(exp2 + 4 * level);
	}

	public ushort getBaseIdByThisId(ushort nDsId)
	{
		var ds = getDsDataByThisId(nDsId);
		// Returns 0 for an unknown this_id.
		if (ds == null)
			return 0;
		return ds.base_id;
	}

	/// <summary>
	/// 取指定ID的龙魂
	/// </summary>
	/// <param name="nDsId">服务器传给客户端对应每个龙魂的ID</param>
	/// <returns>客户端管理的龙魂数据结构挂在变量上</returns>
	public DragonSoulData getDsDataByThisId(ushort nDsId)
	{
		DragonSoulData ds = null;
		if (m_DragonSoulData.TryGetValue(nDsId, out ds))
		{
			return ds;
		}
		return null;
	}
	private void SetDragonSoulInfo(DragonSoulInfo info, bool needAdd)
	{
		DragonSoulData ds = null;
		m_DragonSoulData.TryGetValue(info.this_id, out ds);
		// With needAdd false, ids not already held are ignored rather than created.
		if (null == ds)
		{
			if (!needAdd)
			{
				return;
			}
			ds = new DragonSoulData();
			ds.this_id = info.this_id;
			m_DragonSoulData[ds.this_id] = ds;
		}

		var dsEntry = RCD.DragonSoulEntry(info.base_id);

		ds.base_id = (ushort)info.base_id;
		// Converts milliseconds to seconds, so 1500 becomes 1.5.
		ds.translate_time = (float)info.translate_time * 0.001f;
		ds.level = info.level;
		ds.quality = info.quality;
		ds.cur_quality_exp = info.cur_quality_exp;
		ds.cur_exp = info.cur_exp;
		ds.need_exp = DragonSoulManager.DragonSoulLevelUpExperience(info.level);
		ds.cur_stone = info.cur_stone;
		// Quality is a 1-based index into '-' separated config lists: quality 2 with "5-10-20"
		// picks 10. At MAX_QUALITY_NUM or above, need_stone keeps its previous value.
		int[] need_list1 = CoreStringTools.StringToInts(dsEntry.AddGradeStoneNum, '-');
		if (info.quality < MAX_QUALITY_NUM)
		{
			ds.need_stone = (uint)need_list1[(int)info.quality - 1];
		}
		{
			int[] add_list1 = CoreStringTools.StringToInts(dsEntry.LifeAdd, '-');
			// life_add is only updated when the list has an entry for this quality.
			if (info.quality <= add_list1.Length)
			{
				ds.life_add = add_list1[(int)info.quality - 1];
			} 
		}
		{
			int[] add_list2 = CoreStringTools.StringToInts(dsEntry.AttackAdd, '-');
			ds.attack_add = add_list2[(int)info.quality - 1];
		}
		ds.attack = info.attack;
		ds.life = info.hp;
		ds.attack_bean_num = info.attack_bean_num;
		ds.hp_bean_num = info.hp_bean_num;
		ds.speed_bean_num = info.speed_bean_num;
		ds.speed = info.speed;
		ds.power = info.power;
		ds.is_active = true;
		ds.translate_skill = info.translate_skill;
		ds.end_translate_skill = info.end_translate_skill;
		ds.big_skill = info.big_skill;
		ds.StoneSlot = info.m_equip_dragon_stone_this_id;
	}

	public static uint SoulOpenLevel(byte idx)
	{
		// DragonPositionOpenLevel lists one level per slot, separated by '='. With "1=30=60", idx
		// 1 gives 30. A missing definition or an index past the list gives uint.MaxValue, a level
		// that is never reached.
		var definition = RCD.Some();
		if (definition != null)
		{
			uint[] vArr = CoreStringTools.StringToUInts(definition.DragonPositionOpenLevel, '=');
			if (idx < vArr.Length)
			{
				return vArr[idx];
			}
		}
		return uint.MaxValue;
	}

	public bool CheckGroupValid(byte idx, ushort soulId)
	{
		var soul1 = getDsDataByThisId(soulId);
		if (soul1 == null)
			return false;
		// Slot idx itself is skipped, so putting a soul in place of one of the same Group is
		// allowed. Any other slot holding that Group fails the check, and so does an unknown
		// soulId.
		for (int i = 0, count = m_EquipDragonSoulThisId.Length; i < count; ++i)
		{
			if (idx != i)
			{
				var soul2 = getDsDataByThisId(m_EquipDragonSoulThisId[i]);
				if (soul2 != null && soul2.Entry.Group == soul1.Entry.Group)
				{
					return false;
				}
			}
		}
		return true;
	}
    /*
	 * @desc:		更新龙魂宝宝
	 */
    public void UpdateDragonBaby()
	{
		EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if (null == player) return;
		ulong nOwnerEtId = player.EntityID;
		Role nOwnerRole = (Role)player.GetValueT<Role>("Role", Role.Role_Num);

		// The baby list is fetched once. The first pass destroys babies whose this_id is in no
		// nonzero slot, and the second creates babies for slots that have none.
		List<DragonBabyBaseComponent> listBabyCmp = DragonBabyBaseComponent.FindByMaster(EntityManager.Me.GetPlayerId());

		//清除不再装备的宝宝
		{
			ushort[] pArray = m_EquipDragonSoulThisId;
			foreach (var BabyCmp in listBabyCmp)
			{
				var bValid = false;
				for (int i = 0; i < DragonSoulManager.MaxEquipSoulNum; ++i)
				{
					if (pArray[i] != 0 && BabyCmp.m_BabyThisId == pArray[i])
					{
						bValid = true;
						break;
					}
				}
				if (!bValid)
				{
					EntityManager.Me.DestroyEntityCache(BabyCmp.EntityID);
				}
			}
		}

		//装备当前的龙魂
		{
			ushort[] pArray = m_EquipDragonSoulThisId;
			for (int i = 0; i < DragonSoulManager.MaxEquipSoulNum; ++i)
			{
				if (pArray[i] != 0)
				{
					bool bExist = false;
					foreach (var BabyCmp in listBabyCmp)
					{
						if (BabyCmp.m_BabyThisId == pArray[i])
						{
							// 存在就不用创建了
							bExist = true;
							break;
						}
					}

					if (!bExist)
					{
						DragonSoulData ds_data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(pArray[i]);
						if (ds_data != null)
						{
							// 创建实体
							ulong entityId = DragonBabyBaseComponent.GetNewBabyId();
							// 独立添加，不依赖逻辑：说明--》使用对象池
							GameObject baby = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_DragonBaby, typeof(DragonBabyBaseComponent));
							if (null == baby)
							{
								baby = new GameObject();
								EntityCreator.CreateDragonBaby(baby, entityId);
							}
							else
							{
								EntityBaseComponent entityCpt = baby.GetComponent<EntityBaseComponent>();
								entityCpt.set_entityid(entityId);
							}

							baby.name = "DragonBaby_" + EntityUtil.GetEntityId(entityId) + "_" + ds_data.base_id;
							baby.transform.parent = Util.DragonBabyRoot.transform;
							// Baby data is set between PreInitEntity and InitEntity, so InitEntity
							// runs with the soul's ids, quality and owner already set.
							EntityUtil.PreInitEntity(baby);
							// 设置龙魂宝宝数据
							DragonBabyBaseComponent baby_cpt = baby.GetComponent<DragonBabyBaseComponent>();
							baby_cpt.SetBabyInfo(ds_data.base_id, ds_data.this_id, (byte)ds_data.quality, nOwnerEtId, nOwnerRole);
							// 初始化实体
							EntityUtil.InitEntity(baby);
						}
					}
				}
			}
		}
	}
	#region protocol
	private void Parse_All(RetDragonSoulInfoClientCmd cmd)
	{
		m_EquipDragonSoulThisId[0] = cmd.cur_dragon_sourl_1;
		m_EquipDragonSoulThisId[1] = cmd.cur_dragon_sourl_2;
		m_EquipDragonSoulThisId[2] = cmd.cur_dragon_sourl_3;
		// The souls listed in the same message are added back afterwards by the loop in
		// ParseRetDragonSoulInfoClientCmd.
		m_DragonSoulData.Clear();
	}
	private void Parse_UpdateSlot(RetDragonSoulInfoClientCmd cmd)
	{
		m_EquipDragonSoulThisId[0] = cmd.cur_dragon_sourl_1;
		m_EquipDragonSoulThisId[1] = cmd.cur_dragon_sourl_2;
		m_EquipDragonSoulThisId[2] = cmd.cur_dragon_sourl_3;
	}
	private void Parse_Inherit(RetDragonSoulInfoClientCmd cmd)
	{
		//记录一下老龙ID
		m_DragonSoulData.Remove(cmd.info[0].this_id);
		//设置新龙的ID
		cmd.info[0].this_id = 0;
	}
	private void Parse_StoneDismiss(RetDragonSoulInfoClientCmd cmd)
	{
		//记录一下老龙ID
		for (int i = 0; i < cmd.num; ++i)
		{
			// Every listed soul is removed and zeroed, so none is written back.
			m_DragonSoulData.Remove(cmd.info[i].this_id);
			//设置新龙的ID
			cmd.info[i].this_id = 0;
		}
	}

	public void ParseRetDragonSoulInfoClientCmd(RetDragonSoulInfoClientCmd cmd)
	{
		//是否需要添加
		bool bNeedAdd = true;

		//记录变化的龙魂
		List<ushort> vUpdate = new List<ushort>();
		// Ids are gathered before Parse_Inherit or Parse_StoneDismiss zero them, so the event
		// carries the original ids.
		for (int i = 0; i < cmd.num; ++i)
		{
			vUpdate.Add(cmd.info[i].this_id);
		}

		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_SacrificeDragonSoul == cmd.flag)
		{
			for (int i = 0, count = vUpdate.Count; i < count; ++i)
			{
				m_DragonSoulData.Remove(vUpdate[i]);
			}
			// The listed souls were just removed, and with needAdd false the later loop recreates
			// none of them.
			bNeedAdd = false;
		}

		//更新位置：只会修改装备的龙
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_UpdateSlot == cmd.flag)
		{
			Parse_UpdateSlot(cmd);
		}

		//全部更新
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_All == cmd.flag)
		{
			Parse_All(cmd);
		}

		//完美继承
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulInherit == cmd.flag)
		{
			Parse_Inherit(cmd);
		}

		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulStoneDismiss == cmd.flag)
		{
			Parse_StoneDismiss(cmd);
		}

		for (int i = 0; i < cmd.num; ++i)
		{
			// Infos zeroed by the inherit or dismiss steps are skipped here.
			if (cmd.info[i].this_id != 0)
			{
				SetDragonSoulInfo(cmd.info[i], bNeedAdd);
			}
		}

		//保存洗练步骤
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulStoneProcedutype == cmd.flag)
		{
			m_dragon_soul_stone_procedu_type = cmd.dragon_soul_stone_procedu_type;
		}

		//设置技能点数
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_All == cmd.flag || (int)DragonSoulInfoType.GetDragonSoulInfoType_UpdateSkill == cmd.flag)
		{
			// Skill points only change on full or skill updates.
			m_SkillPoint = cmd.skill_point;
		}

		// Listeners run after data and slots are updated but before baby entities are synced.
		UtilGlobalEvent._TriggerEvent(GlobalEvent.DragonSoulInfoChanged, new EventArgument<DragonSoulInfoType, List<ushort>>((DragonSoulInfoType)cmd.flag, vUpdate));

		//只有两种情况，全部更新，和龙魂槽变化
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_All == cmd.flag || (int)DragonSoulInfoType.GetDragonSoulInfoType_UpdateSlot == cmd.flag)
		{
			// 更新龙魂宝宝
			UpdateDragonBaby();
		}

		//还信息通知一下Entity
		if ((int)DragonSoulInfoType.GetDragonSoulInfoType_Active == cmd.flag)
		{
			//获得玩家组件
			if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
			{
				EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
				// 等级
				var level = entityBase.GetValueT<uint>("Level", 0);
			}
		}
	
	}

	#endregion
}
