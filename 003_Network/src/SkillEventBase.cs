/*
 * Base type for a running skill event, holding the caster, the cast target, the skill data, hit
 * target ids and per-target hurt records. SkillEventController advances each event by adding its
 * tick to execTime and calling execute; the base execute returns false, which makes the controller
 * drop the event. event_id and skill_id are write-once: their setters take effect only while the
 * current value is 0.
 */
using System;
using System.Collections.Generic;

public class SkillEventBase
{
    public EntityClientSkillController m_Caster;
    public SpellCastTarget m_Target;
    public EntitySkillData m_SkillData;
    public List<UInt64> m_Targets = new List<UInt64>();
    public Dictionary<UInt64, SkillHurt> m_hurt_map = new Dictionary<UInt64, SkillHurt>();
    protected int m_execTime;
    protected UInt16 m_skill_id;
    protected Int32 m_event_id;
    /// <summary>
    /// Set through setAbort; the controller removes an aborted event on its next tick.
    /// </summary>
    protected bool m_abort;

    public virtual bool execute(int interval)
    {
        return false;
    }

    public virtual void abort()
    {
    }

    public bool isAbort {
        get { return m_abort; }
    }

    public void setAbort(bool abort)
    {
        m_abort = abort;
    }

    public Int32 event_id {
        get { return m_event_id; }
        set {
            if (0 == m_event_id) {
                m_event_id = value;
            }
        }
    }

    public virtual bool cancel() 
    {
        return true;
    }

    public UInt16 skill_id {
        get { return m_skill_id; }
        set
        {
            if(0 == m_skill_id) {
                m_skill_id = value;
            }
        }
    }

    public int execTime { get { return m_execTime; } }

    public void addInterval(int interval)
    {
        m_execTime += interval;
    }

    public EntitySkillData SkillData
    {
        get { return m_SkillData; }
    }

    public List<UInt64> Targets
    {
        get { return m_Targets; }
    }

    public SpellCastTarget CastTarget
    {
        get { return m_Target; }
    }
}
