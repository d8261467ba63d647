/*
 * Plain NPC attribute row from the NPC table. Its only logic is CollisionBoxParse. That method
 * splits CollisionBox on '='. It returns the first number and hands back the second and third as
 * width and length out parameters.
 */
using UnityEngine;
using System;


// NPC属性表
public class NpcProperty
{
	public int id;
	public ushort Level;
	public string Name = "";
	public int Type;
	public ushort SubType;
	public ushort Camp;
	public int Speed;
	public int View;
	public int VisitDistance;
	/// <summary>
	/// Starts at 1, while every other field starts at its type's default value.
	/// </summary>
	public ushort IsTabSelectable = 1;
	public bool DefaultHide;
	public int MuzzySec;
	public int Ai;
	public int Life;
    public uint NoWander;
	public bool CanNotTurn;
	public bool AlwaysActive;
	public int Mvspd;
	public int CopyRate;
	public int HpResume;
	public int MpResume;
	public uint MaxHpParam;
	public uint MaxMp;
	public uint AttackParam;
	public uint CritParam;
	public uint ResistParam;
	public uint VampireParam;
	public uint AntiParam;
	public uint AttSpeed;
	public string PassivitySkill = "";
	public ushort NormalSkill;
	public string AiSkill = "";
	public int AiWaitSkill;
	public uint BaseThreat;
	public uint ThreatPercent;
	public uint ThreatView;
	public int CallerThreat;
	public ushort ExperienceMode;
	public uint Experience;
	public uint CourageBadge;
	public uint MoneyItemId;
	public uint GameMoneyNum;
	public uint BindGameMoneyNum;
	public uint RealMoneyNum;
	public uint BindRealMoneyNum;
	public uint ItemId1;
	public uint ItemId2;
    public ushort CollectSkill;
    public int CollectTime;
    public int CollectInterrupt;
	public int ChaseRange;
	public string VirtualNodeName1 = "";
	public string VirtualNodeName2 = "";
	public int ReliveInterval;
	public int BodyRemainTime;
	public ushort DeathStatueID;
	public ushort DeathStatueLevel;
	public int needItem;
	public bool needConsume;
	public bool Collision;
	public string CollisionBox = "";
	public int EffectTime;
    public int UnEffectTime;
	public bool IsAreaEff;
	public bool CanBeDisplacement;
    public int Weight;
    public byte HasNamePanel;
    public byte HasShadow;
    public byte HasDeathEffect;
    public float NameHeight;
    public byte BirthExhibit;
    public byte ShowHurtText;

	/// <summary>
	/// Returns -1, with width and length both 0, when CollisionBox yields no numbers. If trailing
	/// numbers are missing, their out values stay 0.
	/// </summary>
	public int CollisionBoxParse(out int width, out int length)
	{
		// Out parameters must be set on every path, so both start at 0 before the length checks.
		width = length = 0;
		// Example: "2=30=40" returns 2 with width 30 and length 40. "2=30" returns 2 with width 30
		// and length 0.
		int[] result = CoreStringTools.StringToInts(this.CollisionBox, '=');
		if (result.Length > 2)
		{
			length = result[2];
		}
		if (result.Length > 1)
		{
			width = result[1];
		}
		if (result.Length > 0)
		{
			return result[0];
		}
		else
		{
			return -1;
		}

	}
}
