/*
 * Holds the runtime state of one status on an entity. StatusRun carries its key, start time,
 * duration, stack count, step and attacker. SkillStatus wraps a table entry and lets each instance
 * override the table's prop values. Its Run method hands the owning container to each element
 * controller, scaling element values by the stack count for statuses that overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusRun
{
	public HashKey status_key = new HashKey();
	public float StartTime;
	public int time;
	public UInt16 num;
	public StatusRunType step;
	public UInt64 attacker;
	public Vector3 attack_pos = Vector3.zero;
	public System.UInt32 value = 0;
};

public class SkillStatus
{
    private UInt16                            m_SkillId;            //id
    private SkillStatusEntry                  m_entry;              //状态表数据
    public int                                m_update_timer;       //数值更新时
    private UInt32                            m_bool_status;        //状态，用以描述中毒痴呆等等
    public StatusRun                          m_StatusRun = new StatusRun();    //状态执行效果
    public List<StatusElement>                m_Elements = new List<StatusElement>();       //属性集
    
    /// <summary>
    /// Per-instance overrides. getPropValue checks this map before the table entry.
    /// </summary>
    private Dictionary<StatusProp, UInt32>    m_PropValueMap = new Dictionary<StatusProp, UInt32>();

    /// <summary>
    /// Filled only by the four-argument constructor. With the two-argument one the list stays
    /// empty, so Run returns 0.
    /// </summary>
    private List<SkillStatusElementController> m_StatusElementControllerList = new List<SkillStatusElementController>(); 

    public SkillStatus(SkillStatusEntry table, EntitySkillData skill)
    {
        m_entry = table;
        m_StatusRun.status_key.id = table.id;
        m_StatusRun.status_key.level = table.Level;
        m_StatusRun.StartTime = Time.realtimeSinceStartup;
        m_StatusRun.time = table.Time;
        m_StatusRun.num = 1;
        m_StatusRun.step = StatusRunType.StatusRun_Load;
        if (null != skill)
        {
            m_SkillId = skill.m_Skill.id;
            m_StatusRun.attacker = skill.CasterId;
        }

        m_Elements.AddRange(table.StatusElements);
    }

    /// <summary>
    /// A num of 0 is treated as one stack, and a time_continue above zero replaces the table
    /// duration.
    /// </summary>
    public SkillStatus(SkillStatusEntry table, EntitySkillData skill, UInt32 time_continue, UInt16 num)
    {
		if ( num == 0 )
			num = 1;
        m_entry = table;
        m_StatusRun.status_key.id = table.id;
        m_StatusRun.status_key.level = table.Level;
        m_StatusRun.StartTime = Time.realtimeSinceStartup;
        m_StatusRun.time = 0 < time_continue ? (int)time_continue : table.Time;
        m_StatusRun.num = num;
        m_StatusRun.step = StatusRunType.StatusRun_Load;
        if (null != skill)
        {
            m_SkillId = skill.m_Skill.id;
            m_StatusRun.attacker = skill.CasterId;
        }

        m_Elements.AddRange(table.StatusElements);

        foreach (StatusElement element in m_Elements)
        {
            // Elements without a controller stay in m_Elements but take no part in Run.
            SkillStatusElementController controller = SkillStatusElementController.CreateElementController(element, this);
            if (null != controller)
            {
                m_StatusElementControllerList.Add(controller);
            }
        }
    }

    public SkillStatusEntry Entry
    {
        get { return m_entry; }
    }

    public HashKey StatusKey
    {
        get { return m_StatusRun.status_key; }
    }

    public UInt64 attacker
    {
        set { m_StatusRun.attacker = value; }
        get { return m_StatusRun.attacker; }
    }

    public StatusBuffType BuffType
    {
        get { return (StatusBuffType)m_entry.BuffType; }
    }

    public StatusBuffSubType BuffSubType
    {
        get { return (StatusBuffSubType)(int)m_entry.BuffSubType; }
    }
    
    public UInt16 SkillId
    {
        get { return m_SkillId; }
    }
    
    /// <summary>
    /// A status stays valid until its step becomes Unload.
    /// </summary>
    public bool isValid()
    {
        return StatusRunType.StatusRun_Unload != m_StatusRun.step;
    }

    //获取属性值
    public UInt32 getPropValue(StatusProp type)
    {
        // An override set through the methods below wins over the table, even when it is zero.
        if (m_PropValueMap.ContainsKey(type))
        {
            return m_PropValueMap[type];
        }

        switch (type)
        {
            case StatusProp.StatusProp_MaxNum:
                {
                    return (UInt32)m_entry.OverlayMaxNum;
                }
            case StatusProp.StatusProp_UpdateTime:
                {
                    return (UInt32)m_entry.UpdateTime;
                }
            case StatusProp.StatusProp_Dot_Value:
                {
                    return (UInt32)m_entry.DotValue;
                }
            case StatusProp.StatusProp_Dot_Percent:
                {
                    return (UInt32)m_entry.DotPercent;
                }
            case StatusProp.StatusProp_Hot_Value:
                {
                    return (UInt32)m_entry.HotValue;
                }
            case StatusProp.StatusProp_Hot_Percent:
                {
                    return (UInt32)m_entry.HotPercent;
                }
            case StatusProp.StatusProp_Clear_Type:
                {
                    return m_entry.ClearType;
                }
            case StatusProp.StatusProp_MaxContinusTime:
                {
                    return (UInt32)m_entry.Time;
                }
            case StatusProp.StatusProp_CounterDispelPercent:
                {
                    return m_entry.CounterDispelPercent;
                }
            // Props with no table source read as 0 until they are overridden.
            default:
                return 0;
        };
    }

    /// <summary>
    /// set, sub and add each return the value from before the change.
    /// </summary>
    public UInt32 setPropValue(StatusProp type, UInt32 value)
    {
        UInt32 old_value = this.getPropValue(type);

        m_PropValueMap[type] = value;

        return old_value;
    }

    public UInt32 subPropValue(StatusProp type, UInt32 value)
    {
        UInt32 old_value = this.getPropValue(type);

        // Clamped at zero: an old value of 5 minus 8 stores 0.
        m_PropValueMap[type] = (old_value > value ? (old_value - value) : 0);

        return old_value;
    }

    public UInt32 addPropValue(StatusProp type, UInt32 value)
    {
        UInt32 old_value = this.getPropValue(type);

        // No upper clamp is applied to the sum.
        m_PropValueMap[type] = old_value + value;

        return old_value;
    }

    //状态类
    public UInt32 getBoolStatus()
    {
        return m_bool_status;
    }

    public void setBoolStatus(UInt32 bool_status)
    {
        m_bool_status = bool_status;
    }

    public int ElementCount
    {
        get { return m_Elements.Count; }
    }

    public byte Run(EntityClientBuffStatusContainer accept)
    {
        byte result = 0;
        // Overlay is tested with bit value 8 of OverlayType.
        bool isOverLay = (0 != (8 & Entry.OverlayType));
        foreach (SkillStatusElementController controller in m_StatusElementControllerList)
        {
            if (isOverLay)
            {
                // For statuses that overlay, the live value is recomputed from the static value on
                // each run: 20 with 3 stacks gives 60.
                controller.m_Element.value = controller.m_StaticElement.value * m_StatusRun.num;
            }

            // The controllers' results are OR-ed into one byte.
            result |= (byte)controller.StatusRun(accept);
        }

        return result;
    }

}
