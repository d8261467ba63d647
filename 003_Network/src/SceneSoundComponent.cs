/*
 * Plays a randomly chosen scene sound through an AudioSource created on first use, reusing the
 * play-and-reschedule cycle of SceneEffectBaseComponent. FromConfig copies a SceneSoundConfig and
 * requests every listed clip from SoundClipStore up front. PlayEffect looks up the chosen clip and
 * starts it if it is ready. While no clip is available, ControlEffectPlay stops the effect 20
 * seconds after the play call so that the cycle can reschedule.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 场景音效类
/// </summary>
public class SceneSoundComponent : SceneEffectBaseComponent
{
    #region Configuration Parameter
    public string[] SoundList;
    public bool Loop;                   // 是否循环
    #endregion

    #region 序列化
    public virtual void FromConfig(SceneSoundConfig config)
    {
        transform.position = config.XYZ;

        Id = config.Id;
        Desc = config.Desc;
        SceneName = config.SceneName;
        ExistInAllMap = config.ExistInAllMap;
        ExistInMapIdList.AddRange(CoreStringTools.StringToUInts(config.ExistInMapIdList, '|'));
        NotExistInMapIdList.AddRange(CoreStringTools.StringToUInts(config.NotExistInMapIdList, '|'));
        MinInterval = config.MinInterval;
        MaxInterval = config.MaxInterval;
        DelayTime = config.DelayTime;

        // Empty names are dropped when splitting on '|'.
        SoundList = config.SoundList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

        Loop = config.Loop;
        Volume = config.Volume;
        MinDistance = config.MinDistance;
        MaxDistance = config.MaxDistance;

        // Each clip is requested here so that the lookup in PlayEffect can find it already loaded.
        foreach (string sndName in SoundList)
        {
            TSingleton<SoundClipStore>.Me.RequestClip(sndName, null, null, false);
        }
    }

    public virtual SceneSoundConfig ToConfig()
    {
        SceneSoundConfig config = new SceneSoundConfig();

        config.XYZ = transform.position;

        config.Id = Id;
        config.Desc = Desc;
        config.SceneName = SceneName;
        config.ExistInAllMap = ExistInAllMap;
        config.ExistInMapIdList = CoreStringTools.UIntsToString((ICollection<uint>)ExistInMapIdList, '|');
        config.NotExistInMapIdList = CoreStringTools.UIntsToString((ICollection<uint>)NotExistInMapIdList, '|');
        config.MinInterval = MinInterval;
        config.MaxInterval = MaxInterval;
        config.DelayTime = DelayTime;
        if (null == SoundList || SoundList.Length <= 0)
        {
            config.SoundList = "";
        }
        else
        {
            config.SoundList = string.Join("|", SoundList);
        }

        config.Loop = Loop;
        config.Volume = Volume;
        config.MinDistance = MinDistance;
        config.MaxDistance = MaxDistance;

        return config;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Once a clip is assigned, the AudioSource decides. Before that the base flag holds, so a play
    /// without a clip counts as playing until the timeout in ControlEffectPlay.
    /// </summary>
    public override bool IsPlaying { get { if (null != m_Source && null != m_Source.clip) return m_Source.isPlaying; else return m_PlayFuncCalled; } }
    #endregion

    #region Playback Controlling
    protected AudioSource m_Source;

    public float Volume = 1f;

    // 可以听到声音的距离范围
    public float MinDistance = 10f;
    public float MaxDistance = 50f;

    public override void PlayEffect()
    {
        base.PlayEffect();
        // The source lives on a child object created on the first play; loop is copied from Loop
        // only then, so later changes to Loop do not reach it.
        if (null == m_Source)
        {
            GameObject container = new GameObject();
            container.transform.parent = transform;
            CoreUtility.clearLocalTransform(container.transform);
            m_Source = container.AddComponent<AudioSource>();
            m_Source.rolloffMode = AudioRolloffMode.Linear;
            m_Source.priority = 200;
            m_Source.loop = Loop;
        }

        // Every early return below leaves m_PlayFuncCalled true without a clip, and the timeout in
        // ControlEffectPlay clears that state.
        if (null == SoundList || SoundList.Length <= 0)
        {
            return;
        }

        string soundFile = "";
        soundFile = SoundList[UnityEngine.Random.Range(0, SoundList.Length)];
        if (string.IsNullOrEmpty(soundFile))
        {
            return;
        }

        // If the clip is not loaded yet, GetAudioClip finds no state or a null Clip, and this play
        // attempt ends without sound.
        TSingleton<SoundClipStore>.Me.RequestClip(soundFile, null, null, false);
        SoundClipStore.SoundClipState state = TSingleton<SoundClipStore>.Me.GetAudioClip(soundFile);
        if (null == state)
        {
            return;
        }

        m_Source.clip = state.Clip;
        if (null == m_Source.clip)
        {
            return;
        }

        m_Source.minDistance = MinDistance;
        m_Source.maxDistance = MaxDistance;
        m_Source.volume = Volume;

        m_Source.Play();
    }

    public override void StopEffect()
    {
        base.StopEffect();
    }

    public const float NullAudioPlayTimeout = 20f;
    protected override void ControlEffectPlay()
    {
        // 检查音效停止状况
        if (true == m_PlayFuncCalled)
        {
            if (null == m_Source || null == m_Source.clip)      // 如果不存在 ， 20秒后释放
            {
                // Example: a play at t=50 with no clip is stopped on the first frame after t=70,
                // and StopEffect then schedules the next attempt.
                if (Time.realtimeSinceStartup - m_LastPlayCallTime > NullAudioPlayTimeout)
                {
                    StopEffect();
                }
            }
        }

        base.ControlEffectPlay();
    }
    #endregion
}
