/*
 * Plain data row of stats for each level and NPC type, with no logic.
 */
using UnityEngine;

// NPC等级属性表
public class NpcLevelProperty
{
	public ushort Level;
	public ushort NpcType;
	public uint MaxHp;
    public int Attack;
    public int Crit;
    public int Resist;
    public int Vampire;
    public int Anti;
    public int Exp;
}
