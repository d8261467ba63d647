/*
 * Base class for timeline actions: subclasses override start, tick and shutdown. By default, tick
 * keeps the action running while its local time (the timeline's time minus StartTime) is below
 * Duration.
 */
using UnityEngine;
using System;
using UniLua;

[UniLuaTypeId]
public class SD_Action : ICloneable
{
    static int InstanceIdInc = 1;

    [HideInInspector]
    public string TypeName = "";
    
    [HideInInspector]
    public string Description = "";
    
    [HideInInspector]
    public bool  Enable = true;

    [HideInInspector]
    public float StartTime;
    
    [HideInInspector]
    public float Duration;

	private SD_Timeline m_timeline;
    private SD_Actor    m_actor;
    private int         m_instanceId;

    public SD_Action()
    {
        // The static counter is incremented before use, so the first action gets id 2 and each
        // later one the next number; Clone copies the id along with all other fields.
        InstanceIdInc++;
        m_instanceId = InstanceIdInc;
    }

    public int InstanceId { get { return m_instanceId; } }

    public SD_Actor Actor
    {
        // Setting Actor also caches that actor's Timeline, so time and tick work only after Actor
        // has been set to a non-null actor.
        get { return m_actor; } set { m_actor = value; m_timeline = m_actor.Timeline; }
    }

	public SD_Timeline Timeline
    {
        get { return m_timeline; }
    }

    public float time
    {
        get { return m_timeline.time - StartTime; }
    }

	public virtual object Clone()
	{
		return MemberwiseClone();
	}

    public virtual string GetToolTips()
    {
        if (string.IsNullOrEmpty(Description))
            return GetType().Name;
        else
            return GetType().Name + "\n" + Description;
    }

    virtual public Color _editor_icon_color { get { return Color.gray; } }

    virtual public void start() { }

    virtual public bool tick() { return time < Duration; }

    virtual public void shutdown() { }

    // this for editor.
    virtual public void OnDrawGizmos()
    {
        Gizmos.matrix = Matrix4x4.identity;
    }

    // this for editor.
    virtual public void OnGUI()
    {
    }
}
