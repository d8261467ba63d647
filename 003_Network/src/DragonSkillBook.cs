using System;
using UnityEngine;

/// <summary>
/// One row per skill level. Next holds another row's id, which chains the levels.
/// </summary>
public class DragonSkillBook
{
    public uint id;
    /// <summary>
    /// 技能等级
    /// </summary>
    public uint level;
    /// <summary>
    /// 升级需要的经验
    /// </summary>
    public uint NeedExp;
    /// <summary>
    /// 升级需要的金钱
    /// </summary>
    public uint NeedMoney;
    /// <summary>
    /// 升级消耗的经验
    /// </summary>
    public uint Exp;
    /// <summary>
    /// 下一级Id
    /// </summary>
    public uint Next;
    /// <summary>
    /// 开放的技能id
    /// </summary>
    public uint DragonSkill;
    public int Type;
}
