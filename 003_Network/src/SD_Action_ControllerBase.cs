/*
 * Timeline actions that steer flow rather than visuals: destroying the actor or the timeline at
 * shutdown, showing subtitle lines, running Lua coroutines or strings, and freezing the timeline.
 * Several of them call Timeline.Freeze in start and UnFreeze in tick or shutdown, so those calls
 * have to stay paired. The subtitle action keeps a static count of active subtitle actions and
 * raises a close event when that count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SD_Action_ControllerBase : SD_Action
{
    public override Color _editor_icon_color
    {
        get { return Color.red; }
    }
}

public class SD_Action_DestroyActor : SD_Action_ControllerBase
{
    /// <summary>
    /// Removal happens at shutdown, after the base shutdown, so the actor lives through the whole
    /// action.
    /// </summary>
    public override void shutdown ()
    {
    	base.shutdown ();

        Timeline.RemoveActor(Actor);
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n Action结束时销毁当前角色";
    }
}

public class SD_Action_DestroyTimeline : SD_Action_ControllerBase
{
    public override void shutdown()
    {
        base.shutdown();

        Timeline.DestroyTimeline();
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n Action结束时销毁当前剧情";
    }
}

public class SD_Action_SubTitle : SD_Action_ControllerBase
{
    /// <summary>
    /// Shared by all subtitle actions: start increments it and shutdown decrements it.
    /// </summary>
    public static uint TickingSubTitleCount = 0;

    public bool m_FreezeTimeline = true;
    public float m_Interval = 10f;
    //显示的字幕内容，存储字幕表TID
    public List<int> m_ContentList = new List<int>();
    private int m_ContentIndex = -1;
    private float m_LastClickTime = 0f;

    public static void AddTickingCount()
    {
        ++TickingSubTitleCount;
    }

    public static void SubTickingCount()
    {
        --TickingSubTitleCount;

        if (TickingSubTitleCount <= 0)
        {
            TickingSubTitleCount = 0;
            UtilGlobalEvent._TriggerEvent(GlobalEvent.OnOperaSubtitleClose);
        }
    }

    public override void start()
    {
        base.start();

        // The count is raised even when the list is empty, because shutdown always lowers it.
        AddTickingCount();
        m_ContentIndex = -1;

        if (m_ContentList.Count <= 0)
        {
            Duration = 0;
            return;
        }

        // One interval per line plus one spare, so 3 lines at 10 s give 40 s; tick normally ends
        // the action sooner by returning false after the last line.
        Duration = m_Interval * (m_ContentList.Count + 1);

        if (m_FreezeTimeline)
        {
            Timeline.Freeze();
        }

        m_ContentIndex = 0;
        m_LastClickTime = Time.time;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnOperaClickToNext, OnOperaSubtitleClickToNext);
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnOperaSetSubtitleEntityId, (ulong)0);
        ShowCurrentContent();
    }

    public override bool tick()
    {
        base.tick();

        // -1 means start found no content, so the action ends.
        if (m_ContentIndex < 0)
        {
            return false;
        }

        float t = Time.time;
        // A click sets m_LastClickTime one interval back, which makes this difference reach the
        // interval, so the next line shows on this tick.
        if (t - m_LastClickTime < m_Interval)
        {
            return true;
        }

        m_LastClickTime = t;
        m_ContentIndex++;
        // Past the last line, the action unfreezes the timeline only if it froze it in start, then
        // ends.
        if(m_ContentIndex >= m_ContentList.Count)
        {
            Duration = 0;
            if (m_FreezeTimeline)
            {
                Timeline.UnFreeze();
            }

            return false;
        }

        ShowCurrentContent();
        return true;
    }

    public override Color _editor_icon_color
    {
        get { return Color.gray; }
    }

    //显示当前字幕
    private void ShowCurrentContent()
    {
        // If the table has no row for the id, the event still fires, with an empty parameter.
        OperaSubtitleContent item = RCD.OperaSubtitleContent(m_ContentList[m_ContentIndex]);
        OperaSubtitleNextParameter parameter = new OperaSubtitleNextParameter();

        if (item != null)
        {
            parameter.text = item.Text;
            parameter.LeftPic = item.LeftPic;
            parameter.RightPic = item.RightPic;
        }

        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnOperaSubtitleNext, parameter);
    }

    public override void shutdown()
    {
        base.shutdown();

        if (null != TSingletonX<UtilGlobalEvent>.Me)
        {
            // Unregisters the click handler added in start; with an empty list it was never
            // registered.
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.OnOperaClickToNext, OnOperaSubtitleClickToNext);
        }

        SubTickingCount();
    }

    public override string GetToolTips()
    {
        string str = base.GetToolTips() + "\n 每" + m_Interval.ToString() + "秒一次显示字幕，字幕内容为:\n";
        foreach (int v in m_ContentList)
        {
            OperaSubtitleContent item = RCD.OperaSubtitleContent(v);
            if (item != null && !string.IsNullOrEmpty(item.Text))
            {
                str += item.Text + "\n";
            }
        }
        return str;
    }

    private void OnOperaSubtitleClickToNext(object arg)
    {
        //人家点击了下一个按钮，那么减轻下一个的等待时间。
        m_LastClickTime = Time.time - m_Interval;
    }

    public override void OnGUI() { }
}

public class SD_Action_LuaCoroutine : SD_Action_ControllerBase
{
    public string LuaUrl = "";
    public bool m_WaitLuaFinish = true;
    public bool m_FreezeTimeline = true;

    public List<SDIntegerProperty> IntVariable = new List<SDIntegerProperty>();
    public List<SDFloatProperty> FloatVariable = new List<SDFloatProperty>();
    public List<SDStringProperty> StringVariable = new List<SDStringProperty>();
    public bool m_RemoveOperaCamera = false;

    private UniLuaCSharpCoroutine m_LuaCoroutine;

    /// <summary>
    /// Copies each configured int, float and string property into a Lua global of the same name. It
    /// is passed to the coroutine's Start as its setup callback.
    /// </summary>
    private void on_set_lua_global(UniLua.ILuaState luaState)
    {
        foreach (SDIntegerProperty prop in IntVariable)
        {
            UniLuaUtil.LuaSetGlobal<int>(luaState, prop.PropertyName, prop.PropertyValue);
        }
        foreach(SDFloatProperty prop in FloatVariable)
        {
            UniLuaUtil.LuaSetGlobal<float>(luaState, prop.PropertyName, prop.PropertyValue);
        }
        foreach(SDStringProperty prop in StringVariable)
        {
            UniLuaUtil.LuaSetGlobal<string>(luaState, prop.PropertyName, prop.PropertyValue);
        }
    }

    public override void start()
    {
        base.start();

        if (string.IsNullOrEmpty(LuaUrl))
        {
            Duration = 0;
            return;
        }

        m_LuaCoroutine = new UniLuaCSharpCoroutine();

        // If the coroutine fails to start, the action ends at once without freezing.
        if (!m_LuaCoroutine.Start(LuaUrl, on_set_lua_global))
        {
            m_LuaCoroutine = null;
            Duration = 0;
            return;
        }

        if (m_WaitLuaFinish)
        {
            // -1 makes the duration endless, so the action lasts until tick returns false, which
            // mirrors Execute's result.
            Duration = -1;
        }

        if (m_FreezeTimeline)
        {
            Timeline.Freeze();
        }

        if (m_RemoveOperaCamera && null != SDCameraSystem.Me)
        {
            SDCameraSystem.Me.RemoveCameraMode(SDCameraMode.CM_ResPreloader);
        }
    }

    public override bool tick()
    {
        if (null == m_LuaCoroutine)
        {
            return false;
        }

        return m_LuaCoroutine.Execute();
    }

    public override void shutdown()
    {
        if (m_FreezeTimeline)
        {
            Timeline.UnFreeze();
        }

        if(null != m_LuaCoroutine)
        {
            // Stops and drops the coroutine, so any later tick returns false.
            m_LuaCoroutine.Stop();
            m_LuaCoroutine = null;
        }
    }

    public override Color _editor_icon_color
    {
        get { return Color.blue; }
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 执行lua协程： " + LuaUrl;
    }
}


public class SD_Action_LuaString : SD_Action_ControllerBase
{
    public string LuaString = "";

    public override void start()
    {
        base.start();

        Duration = 0;
        if(string.IsNullOrEmpty(LuaString))
        {
            return;
        }

        UniLuaCSharpCoroutine c = new UniLuaCSharpCoroutine();
        // Runs the string through a throwaway coroutine; Duration was already set to 0, so the
        // action ends right away.
        c.Start1(LuaString);
    }

    public override Color _editor_icon_color
    {
        get { return Color.blue; }
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 执行lua字符串： \n" + LuaString;
    }
}

public class SD_Action_FreezeTimeline : SD_Action_ControllerBase
{
    public bool m_PopOperaCamera = false;

    protected float m_RealStartTime = 0f;

    public override void start()
    {
        base.start();

        Timeline.Freeze();
        // Real time since startup is used, so the wait goes on while the timeline is frozen.
        m_RealStartTime = Time.realtimeSinceStartup;

        // Optionally pops the preloader camera mode while frozen; shutdown pushes it back.
        if (m_PopOperaCamera)
        {
            SDCameraSystem.Me.PopCameraMode(SDCameraMode.CM_ResPreloader);
        }
    }

    public override bool tick ()
    {
    	//持续时间小于0就意味永久，这个时候不论Tick结果都不会减少，返回的结果必然是一直true，有效
    	if(Duration<0.0f)
    	{
    		return true;
    	}
    	
    	// For example, with Duration 2, the action ends once more than 2 s of real time have
    	// passed since start.
    	float t = Time.realtimeSinceStartup - m_RealStartTime;
    	if(t > Duration)
    	{
    		return false;
    	}
    	
    	return true;
    }

    //特效结束(或动作时间到了)
    public override void shutdown()
    {
    	base.shutdown();

        // Only a positive duration unfreezes and restores the camera mode; a zero or negative
        // (endless) duration leaves the timeline frozen.
        if(Duration>0.0001f)
        {
			Timeline.UnFreeze();

            if (m_PopOperaCamera)
            {
                SDCameraSystem.Me.PushCameraMode(SDCameraMode.CM_ResPreloader);
            }
        }
    }
}
