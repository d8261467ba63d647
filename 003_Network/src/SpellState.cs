/*
 * Plain data holders for a spell in progress and for cached hurt values; the Spell property looks
 * up the config through RCD by m_SpellId each time it is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 技能进行时身上都存在此结构
public class SpellState
{
	// 技能配置信息
	public Spell Spell { get { return RCD.Spell(m_SpellId); } }
	// 技能主目标
	public UInt64 m_MainTarget = 0;
    public Vector3 m_MainTargetPosition = Vector3.zero;
	// 技能子技能Step从Stamp
	public UInt32 m_SubSkillStampId;
	// 技能所有阶段Layer
	public UInt32[] stepLayers;
	// 技能施放字符串hash与skill配置对应
	public SkillKey m_SkillHashKey = new SkillKey();
	
	//存储当前动作的AnimName
	public string stepAnim = "";
	
	// 技能id
	public UInt32 m_SpellId;
	
	// 范围技能
	public List<UInt64> m_Targets = new List<UInt64>();
	
}

public class SpellHurtCache
{
	public ushort SkillId;
	public UInt32 HurtType;
	public UInt32 HurtValue;
	public UInt32 HurtValueOnce;
	public UInt32 HurtKeyCount;
	public ulong casterId;
};
