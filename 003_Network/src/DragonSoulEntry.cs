/*
 * Holds one configuration row for a kind of dragon soul as public fields, several of them
 * delimited strings that are decoded only when read. BuffList parses Buff on first use and keeps
 * the result. QualityColor and StarQuality look up the item named by ActiveItemId on every read.
 * MaxStarNum splits MaxBeanNum on '='.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DragonSoulEntry
{
	public int id;
	public ushort Group;

	public string Name = "";
	public ushort SkillChangeId;
	public int ActiveLevel;
	public int ActiveItemId;
	public int ActiveStoneNum;
	public int AddGradeStoneId;
	public string AddGradeStoneNum = "";
	public string IconImage = "";
	public int ColdTime;
	public string MaxBeanNum = "";
	public string AttackBeanNum = "";
	public string HpBeanNum = "";
	public string SpeedBeanNum = "";
	public int Speed;
	public int SpeedAddPerBean;
	public int Life;
	public string LifeAdd = "";
	public int Attack;
	public string AttackAdd = "";
	public string Description = "";
	public string SpecialityIcon = "";
	public string Imagehalf_Warrior = "";
	public string Image_Warrior = "";
	public uint EntityDisplayId_Warrior;
	public uint MainWeaponId_Warrior;
	public string Imagehalf_Rabbi = "";
	public string Image_Rabbi = "";
	public uint EntityDisplayId_Rabbi;
	public uint MainWeaponId_Rabbi;
	public string Imageset_C_Warrior = "";
	public string Image_C_Warrior = "";
	public string Imageset_C_Rabbi = "";
	public string Image_C_Rabbi = "";

	/// <summary>
	/// Stays null until BuffList is first read. After that the cached list is returned, so later
	/// changes to Buff are not picked up.
	/// </summary>
	private List<HashKey> _Buff = null;
	public string Buff = "";

	public List<HashKey> BuffList
	{
		get
		{
			if (null == _Buff)
			{
				_Buff = new List<HashKey>();
				// Entries are split on ';' and each pair on '=', so "3=7;5=2" yields keys (3,7)
				// and (5,2). Pairs that do not split into exactly two numbers are dropped, and
				// each number is cast to ushort.
				string[] nBuffList = Buff.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var target in nBuffList)
				{
					uint[] nArray = CoreStringTools.StringToUInts(target, '=');
					if (2 == nArray.Length)
					{
						_Buff.Add(new HashKey((ushort)nArray[0], (ushort)nArray[1]));
					}
				}
			}

			return _Buff;
		}
	}

	public string QualityColor
	{
		get
		{
			// The item table is queried on every read with nothing cached. A missing item falls
			// back to white.
			ItemDataEntry nItemEntry = RCD.ItemDataEntry((uint)ActiveItemId);
			if (null == nItemEntry)
			{
				return ColorStringUtil.White;
			}

			return ColorStringUtil.GetColorByPropQualityType((ItemQualityType)nItemEntry.Quality);
		}
	}

	public byte StarQuality
	{
		get
		{
			ItemDataEntry nItemEntry = RCD.ItemDataEntry((uint)ActiveItemId);
			if (null == nItemEntry)
			{
				return 0;
			}

			return (byte)nItemEntry.Quality;
		}
	}

	public string BabyModelName = "";

	#region 最大星数
	/// <summary>
	/// 最大星数
	/// </summary>
	public uint MaxStarNum
	{
		get
		{
			// 读取
			uint[] nArray = CoreStringTools.StringToUInts(MaxBeanNum, '=');
			// With two or more numbers the second is returned, so "2=8" gives 8. A single number
			// is returned as is, and no numbers gives 0.
			if (nArray.Length > 1)
			{
				return nArray[1];
			}
			else if (nArray.Length > 0)
			{
				return nArray[0];
			}
			return 0;
		}
	}
	#endregion 最大星数
}
