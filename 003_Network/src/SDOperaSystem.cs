/*
 * Keeps the list of running SD_Timeline components and a cache of timeline prototypes, keyed by
 * name, that are built from Lua scripts. Opera calls map an opera id to an OperaEntry through RCD
 * and use that entry's Name in two ways: as the script name under timeline/ and as the GameObject
 * name, so lookups go by GameObject name. startTimeline builds the prototype, clones it into a new
 * GameObject and registers it. The timeline's own Start and OnDestroy also add and remove it, and
 * CanInput and IsOperaFreezing read the registered timelines' state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;

public class SDOperaSystem : TSingleton<SDOperaSystem>
{
    private List<SD_Timeline> m_TimelineList = new List<SD_Timeline>();
    private Dictionary<string, SDTimelineProto> m_TimelineProto = new Dictionary<string, SDTimelineProto>();

    public int playingTimelineCount { get { return m_TimelineList.Count; } }
    /// <summary>
    /// Counts only timelines with a nonzero OperaId; a timeline started with opera id 0 shows up in
    /// playingTimelineCount but not here.
    /// </summary>
    public int playingOperaCount
    {
        get
        {
            int count = 0;
            foreach (SD_Timeline timeline in m_TimelineList)
            {
                if (timeline.OperaId != 0)
                    count++;
            }
            return count;
        }
    }

    public void addTimeline(SD_Timeline timeline)
    {
        if (null == timeline)
            return;
        // SD_Timeline.Start registers the timeline again after startTimeline has already added it,
        // so this check keeps each timeline listed once.
        if (m_TimelineList.Contains(timeline))
            return;
        m_TimelineList.Add(timeline);
    }
    public void removeTimeline(SD_Timeline timeline)
    {
        m_TimelineList.Remove(timeline);
    }

    public void startOpera(int opera_id)
    {
        OperaEntry oe = RCD.OperaEntry(opera_id);
        if (oe == null)
            return;

        // Only one timeline per entry name may run, so a second start of the same opera, or of
        // another opera with the same Name, is ignored.
        if (null != m_TimelineList.Find( (tl) => tl.name.Equals(oe.Name) ))
            return;

        float startTime = Time.realtimeSinceStartup;
        startTimeline(oe.Name, opera_id);
        float finishedTime = Time.realtimeSinceStartup;

        Debug.Log("Play Timeline ( " + oe.Name + " ) cost " + (finishedTime - startTime).ToString("F5"));
    }

    public void stopOpera(int opera_id)
    {
        OperaEntry oe = RCD.OperaEntry(opera_id);
        if (null == oe)
            return;

        destroyTimeline(oe.Name);
    }

    public bool isOperaPlaying(int opera_id)
    {
        OperaEntry oe = RCD.OperaEntry(opera_id);
        if (null == oe)
            return false;

        return (null != findTimeline(oe.Name));
    }

    // load the lua script and translate to timeline proto.
    public SDTimelineProto findTimelineProto(string timeline_name)
    {
        // Failed loads are cached as null too, so a missing script, a Lua error or a result that
        // is not a table is not loaded again for the same name.
        SDTimelineProto timeline_proto = null;

        // buffering
        if (m_TimelineProto.TryGetValue(timeline_name, out timeline_proto))
        {
            return timeline_proto;
        }

        // load
        string content = UniLuaUtil.GetScript(string.Format("timeline/{0}.lua", timeline_name));
        if (String.IsNullOrEmpty(content))
        {
            m_TimelineProto[timeline_name] = timeline_proto; // null
            return timeline_proto;
        }

        // L_DoString runs the chunk and leaves its return value on top of the stack, which
        // ToObject(-1) reads, so the script has to end by returning a table.
        var luaState = LuaAPI.NewState();
        if (luaState.L_DoString(content) != ThreadStatus.LUA_OK)
        {
            m_TimelineProto[timeline_name] = timeline_proto; // null
            return timeline_proto;
        }

        var luatb = luaState.ToObject(-1) as LuaTable;
        if (null == luatb)
        {
            m_TimelineProto[timeline_name] = timeline_proto; // null
            return timeline_proto;
        }

        // serialize
        timeline_proto = new SDTimelineProto();
        object target_obj = timeline_proto;
        // The cached prototype is shared, and startTimeline clones its actors into each new
        // timeline rather than using it directly.
        UniLuaUtil.ObjectFromLuaTable(ref target_obj, luatb);

        // buff & cache
        m_TimelineProto[timeline_name] = timeline_proto;
        return timeline_proto;
    }

    public void startTimeline(string timeline_name, int opera_id)
    {
        SDTimelineProto timeline_proto = findTimelineProto(timeline_name);
        if (null == timeline_proto)
            return;

        GameObject timeline_obj = new GameObject(timeline_name);
        // If adding the component or cloning throws, the new GameObject is destroyed at once and
        // the error is logged, so no partly built timeline stays in the scene.
        try
        {
            SD_Timeline timeline = timeline_obj.AddComponent<SD_Timeline>();
            timeline.CloneFrom(timeline_proto);
            timeline.OperaId = opera_id;

            addTimeline(timeline);
        }
        catch (Exception ex)
        {
            GameObject.DestroyImmediate(timeline_obj);
            Debug.LogError(ex.Message);
        }
    }

    public void destroyTimeline(SD_Timeline timeline)
    {
        if (null == timeline)
            return;

        m_TimelineList.Remove(timeline);
        // DestroyImmediate runs SD_Timeline.OnDestroy at once, and that calls removeTimeline
        // again; the Remove above makes that second call a no-op.
        GameObject.DestroyImmediate(timeline.gameObject);
    }

    public void destroyTimeline(string timeline_name)
    {
        destroyTimeline(findTimeline(timeline_name));
    }

    public SD_Timeline findTimeline(string timeline_name)
    {
        foreach (SD_Timeline timeline in m_TimelineList)
        {
            if (timeline.name == timeline_name)
                return timeline;
        }
        return null;
    }

    public bool IsOperaFreezing(uint opera_id)
    {
        if (0 == opera_id)
            return false;
        SD_Timeline timeline = m_TimelineList.Find((SD_Timeline tl) => { return (ulong)tl.OperaId == opera_id; });
        return null == timeline ? false : timeline.IsFreezing;
    }

    public bool CanInput
    {
        get
        {
            // Only opera timelines are checked. ReceiveInput 0 always blocks input, 1 blocks until
            // that timeline is frozen, and any other value does not block. With no opera timeline
            // running, input is allowed.
            foreach ( SD_Timeline timeline in m_TimelineList )
            {
                if ( 0 != timeline.OperaId )
                {
                    OperaEntry oe = RCD.OperaEntry( timeline.OperaId );
                    // NOT receive input
                    if (0 == oe.ReceiveInput)
                        return false;
                    // receive input AND timeline is freezing
                    if (1 == oe.ReceiveInput && !timeline.IsFreezing)
                        return false;
                }
            }

            return true;
        }
    }
}
