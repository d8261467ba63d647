/*
 * Schedules scene effects that replay at random intervals. SceneEffectBaseComponent holds the
 * timing and map-filter settings, and SceneEffectComponent spawns particle prefabs. Each frame,
 * Update calls ControlEffectPlay, which does nothing while IsPlaying is true. Once playback ends
 * it calls StopEffect to pick the next play time, and when that time passes it calls PlayEffect,
 * which sets the time to -1 until the cycle repeats. Subclasses override IsPlaying, PlayEffect and
 * StopEffect to define what playing means.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 基本场景特效组件基类
// 实现基本的播放控制，子类只负责实际播放内容
public class SceneEffectBaseComponent : MonoBehaviour
{
    /* 控制用的配置参数*/
    public uint Id;
    public string Desc = "";
    public string SceneName = "";
    public bool ExistInCurrentMap;      // 编辑器使用 ， 标示是否指在当前的map中使用
    public bool NotExistInCurrentMap;   // 编辑器使用 ， 标示是否被排除在当前的map之外

    /// <summary>
    /// In CanPlayInEditorMap this decides only when neither flag above is set; ExistInCurrentMap
    /// takes precedence over NotExistInCurrentMap.
    /// </summary>
    public bool ExistInAllMap = true;
    
    [HideInInspector]
    public List<uint> ExistInMapIdList = new List<uint>();
    /// <summary> 不存在的地图id , 在配置表中配置为字符 </summary>
    [HideInInspector]
    public List<uint> NotExistInMapIdList = new List<uint>();

    /// <summary>
    /// StopEffect draws the pause before the next play from this range; for example, 10 and 20 give
    /// a pause of 10 to 20 seconds.
    /// </summary>
    public float MinInterval = 10f;
    public float MaxInterval = 20f;
    public float DelayTime;         // 延迟开始时间

    // 这2个变量用来控制特效的播放
    // 因为有些特效因为状态变化 ， 频繁的要求播放
    // 因此加这2个变量用来控制是否已经执行过一次播放内容了
    // 当然在调用了停止函数之后 ， 会重新置为未播放
    protected bool m_PlayFuncCalled;
    /// <summary>
    /// Real time of the last PlayEffect call, set to 0 by StopEffect; SceneSoundComponent measures
    /// its no-clip timeout from it.
    /// </summary>
    protected float m_LastPlayCallTime;
    // 编辑器特效播放模式
    public virtual bool IsEditorMode { get { return false; } }
    // 是否播放中
    public virtual bool IsPlaying { get { return m_PlayFuncCalled; } }
    // 只能在指定地图中播放的特效播放规则(编辑器专用)
    protected bool CanPlayInEditorMap { get { if (ExistInCurrentMap) return true; else if (NotExistInCurrentMap) return false; else return ExistInAllMap; } }

    public virtual void Start()
    {
        // This is compared against time since startup, so the delay is counted from Start by
        // adding the current time.
        m_NextPlayTime = Time.realtimeSinceStartup + DelayTime;
    }

    #region Process Control
    // 封装了基类中调用播放和停止的功能 ， 原来的系统调用的时候都是立即调用
    // 现在修改成智能调用
    // 播放
    public virtual void PlayEffect()
    {
        // -1 marks that a play has started, so ControlEffectPlay calls StopEffect to reschedule
        // once IsPlaying turns false.
        m_NextPlayTime = -1f;
        m_PlayFuncCalled    = true;
        m_LastPlayCallTime  = Time.realtimeSinceStartup;
    }
    // 停止
    public virtual void StopEffect()
    {
        m_PlayFuncCalled   = false;
        m_LastPlayCallTime = 0f;

        // 到达下一个时间点播放
        m_NextPlayTime = Time.realtimeSinceStartup + Random.Range(MinInterval, MaxInterval);
    }
    #endregion

    protected float m_NextPlayTime;         // 下一次播放的时间点

    #region MonoBehaviour Functions
    public virtual void Update()
    {
        ControlEffectPlay();
    }

    protected virtual void ControlEffectPlay()
    {
        // Example: a play ends at t=100 with intervals 10 and 20. The next frame sees -1,
        // StopEffect sets the next time between 110 and 120, and PlayEffect runs on the first
        // frame after that.
        if (IsPlaying) return;

        if (m_NextPlayTime < 0f)
        {
            StopEffect();
        } else if (Time.realtimeSinceStartup > m_NextPlayTime)
        {
            PlayEffect();
        }
    }
    #endregion
}

public class SceneEffectComponent : SceneEffectBaseComponent
{
    public string[] EffectList;
    bool m_loading;
    public float m_Scale = 1f;

    #region Properties
    /// <summary>
    /// Playing means that a spawned child is still attached or a load is pending; the base flag is
    /// ignored.
    /// </summary>
    public override bool IsPlaying { get { return transform.childCount > 0 || m_loading; } }
    #endregion

    #region 序列化 ， 反序列化
    public virtual void FromConfig(SceneEffectConfig config)
    {
        transform.position = config.XYZ;
        transform.rotation = Quaternion.Euler(config.Euler);
        m_Scale = config.Scale;
        transform.localScale = Vector3.one * m_Scale;
        
        Id   = config.Id;
        Desc = config.Desc;
        SceneName = config.SceneName;
        ExistInAllMap = config.ExistInAllMap;
        // The map id lists are appended to, so calling FromConfig twice repeats the ids.
        ExistInMapIdList.AddRange(CoreStringTools.StringToUInts(config.ExistInMapIdList, '|'));
        NotExistInMapIdList.AddRange(CoreStringTools.StringToUInts(config.NotExistInMapIdList, '|'));
        MinInterval = config.MinInterval;
        MaxInterval = config.MaxInterval;
        DelayTime = config.DelayTime;
        // Empty entries between separators are dropped; for example, "a||b" gives two names.
        EffectList = config.EffectList.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    public virtual SceneEffectConfig ToConfig()
    {
        SceneEffectConfig config = new SceneEffectConfig();

        config.XYZ = transform.position;
        config.Euler = transform.rotation.eulerAngles;
        config.Scale = m_Scale;
        config.Id = Id;
        config.Desc = Desc;
        config.SceneName = SceneName;
        config.ExistInAllMap = ExistInAllMap;
        config.ExistInMapIdList = CoreStringTools.UIntsToString((ICollection<uint>)ExistInMapIdList, '|');
        config.NotExistInMapIdList = CoreStringTools.UIntsToString((ICollection<uint>)NotExistInMapIdList, '|');
        config.MinInterval = MinInterval;
        config.MaxInterval = MaxInterval;
        config.DelayTime = DelayTime;
        if (null == EffectList || EffectList.Length <= 0)
        {
            config.EffectList = "";
        }
        else
        {
            config.EffectList = string.Join("|", EffectList);
        }

        return config;
    }
    #endregion

    #region 加载和卸载实际粒子
    public override void PlayEffect()
    {
        base.PlayEffect();

        // With no effect names nothing spawns, so IsPlaying is false on the next frame and the
        // base cycle reschedules.
        if (null == EffectList || EffectList.Length <= 0)
        {
            return;
        }

        string effectFile = "";
        effectFile = EffectList[Random.Range(0, EffectList.Length)];
        if (string.IsNullOrEmpty(effectFile))
        {
            return;
        }

        // m_loading becomes true only when RequestResource accepts the request; otherwise the play
        // ends at the next check.
        m_loading = false;
        if (EffectResourceDatabase.Me.RequestResource(effectFile, OnEffectloaded, 500f, null, false))
        {
            m_loading = true;
        }

    }

    private void OnEffectloaded(ResourceState resState, object userData)
    {
        // Unity's overloaded == is true here once this component has been destroyed, so a late
        // callback is dropped.
        if (this == null)
        {
            return;
        }
        if (null == resState)
        {
            return;
        }
        m_loading = false;

        // The acquired object is parented here with its local transform reset, which keeps
        // IsPlaying true until it is removed.
        GameObject go = resState.acquire<GameObject>();
        if (go)
        {
            go.transform.parent = this.transform;
            CoreUtility.clearLocalTransform(go.transform);
        }
    }

    public override void StopEffect()
    {
        base.StopEffect();

        // Children are collected before detaching because DetachChildren empties the transform.
        // Detaching also drops childCount to zero at once, so IsPlaying no longer counts effects
        // that are still winding down.
        List<Transform> toRemove = new List<Transform>();
        foreach (Transform tran in transform)
        {
            toRemove.Add(tran);
        }

        transform.DetachChildren();
        // 先通知所有子元素自动销毁
        foreach (Transform tran in toRemove)
        {
            NcAutoDestruct nad = tran.GetComponent<NcAutoDestruct>();
            if (null != nad)
            {
                nad.m_fLifeTime = 0f;
            }
            else
            {
                Destroy(tran.gameObject);
            }
        }

    }
    #endregion
}
