using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;

/// <summary>
/// One actor of a cutscene timeline: its actions run by the timeline's time. An action starts when
/// the time reaches its StartTime, ticks each frame while tick() is true, then shuts down. The
/// timeline ends once every actor has been destroyed (an actor leaves ActorList in OnDestroy).
/// The base actor keeps its own transform values and no named properties.
/// </summary>
[UniLuaTypeId]
public class SD_Actor : ICloneable
{
    public int ActorId;
    public List<SD_Action> ActionList = new List<SD_Action>();

    SD_Timeline m_Timeline;
    List<SD_Action> m_Running = new List<SD_Action>();
    List<SD_Action> m_Done = new List<SD_Action>();
    Vector3 m_Position = Vector3.zero;
    Vector3 m_Euler = Vector3.zero;
    float m_Scale = 1.0f;

    public SD_Timeline Timeline
    {
        get { return m_Timeline; }
        set { m_Timeline = value; }
    }

    public virtual void Start()
    {
        m_Running.Clear();
        m_Done.Clear();
        foreach (SD_Action action in ActionList)
            action.Actor = this;
    }

    public void UpdateActions()
    {
        if (null == m_Timeline)
            return;
        float now = m_Timeline.time;
        foreach (SD_Action action in ActionList)
        {
            if (!action.Enable || m_Done.Contains(action) || m_Running.Contains(action))
                continue;
            if (now >= action.StartTime)
            {
                action.Actor = this;
                m_Running.Add(action);
                action.start();
            }
        }
        foreach (SD_Action action in m_Running.ToArray())
        {
            if (!action.tick())
            {
                m_Running.Remove(action);
                m_Done.Add(action);
                action.shutdown();
            }
        }
    }

    public virtual void OnDestroy()
    {
        foreach (SD_Action action in m_Running.ToArray())
        {
            m_Running.Remove(action);
            m_Done.Add(action);
            action.shutdown();
        }
        if (null != m_Timeline)
            m_Timeline.ActorList.Remove(this);
    }

    /// <summary>
    /// The copy has its own copies of the actions and no timeline.
    /// </summary>
    public virtual object Clone()
    {
        SD_Actor copy = (SD_Actor)MemberwiseClone();
        copy.m_Timeline = null;
        copy.m_Running = new List<SD_Action>();
        copy.m_Done = new List<SD_Action>();
        copy.ActionList = new List<SD_Action>();
        foreach (SD_Action action in ActionList)
            copy.ActionList.Add((SD_Action)action.Clone());
        return copy;
    }

    public virtual void setFloat(string property, float value) { }
    public virtual float getFloat(string property) { return 0.0f; }
    public virtual void setInteger(string property, int value) { }
    public virtual int getInteger(string property) { return 0; }
    public virtual void setString(string property, string value) { }
    public virtual string getString(string property) { return string.Empty; }

    public virtual void setWorldPosition(Vector3 worldPosition) { m_Position = worldPosition; }
    public virtual Vector3 getWorldPostion() { return m_Position; }
    public virtual void setWorldRotationEuler(Vector3 eulerAngle) { m_Euler = eulerAngle; }
    public virtual Vector3 getWorldRotationEuler() { return m_Euler; }
    public virtual void lookAt(Vector3 worldPosition)
    {
        Vector3 dir = worldPosition - getWorldPostion();
        if (dir.sqrMagnitude > 0.0f)
            setWorldRotationEuler(Quaternion.LookRotation(dir).eulerAngles);
    }
    public virtual void setLocalPosition(Vector3 localPosition) { setWorldPosition(localPosition); }
    public virtual void setLocalRotationEuler(Vector3 eulerAngle) { setWorldRotationEuler(eulerAngle); }
    public virtual void setLocalScale(float scale) { m_Scale = scale; }

    public virtual void OnDrawGizmos() { }
}
