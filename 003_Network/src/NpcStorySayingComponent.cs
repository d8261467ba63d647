/*
 * Drives an NPC's idle story behaviour: a back-and-forth patrol over a point list, timed speech
 * bubbles picked at random from its talk-content row, and a player-triggered subtitle
 * conversation. A timer polls ProcessAutoSaying, which walks through the lines of the current
 * content and then picks the next content. Each new pick also resumes patrolling.
 * TalkWithMainPlayer sets m_PauseAuto, which blocks both auto saying and patrol moves. It listens
 * on global subtitle events filtered by EntityID until closed, and then _ResumeAutoSaying restores
 * both. Patrol moves chain through arrival callbacks from EntityTransComponent, with timed rests
 * at each end of the route.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class NpcStorySayingComponent : EntityComponent
{
    // Npc表里的talk_content_id，用于找NpcTalkContent
    public int m_TalkContentId = 0;

    // 定义可见时机，方便客户端可见性控制
    public const byte Unvisible = 0;
    public const byte LastLevelVisible = 1;
    public const byte CurrLevelVisible = 2;

    // ---------------------- 以下行为不依赖于定义文件，直接读写Npc属性 ----------------------

    // 巡逻功能
    public bool m_PartolBack = false;
    public List<Vector3> m_PartolList = new List<Vector3>();
    /// <summary>
    /// Index into m_PartolList of the point being walked to; stays -1 until patrolling starts.
    /// </summary>
    public int m_PartolTargetIndex = -1;

    // 喊话功能
    public bool m_PauseAuto = false;
    public const float NpcAutoSayingInterval = 4.0f;	// 长句时的翻页间隔
    public bool m_PartolResting = false;
    public List<string> m_SayingContent = new List<string>();
	public List<string> m_SayingHeadImage = new List<string>();//图片名称
    public List<string> m_SayingSoundName = new List<string>();//声音名称
    /// <summary>
    /// -1 means the picked content has not started showing yet; otherwise it is the index of the
    /// line on screen.
    /// </summary>
    public int m_SayingIndex = -1;
    /// <summary>
    /// m_LastSayingContentTime is when the first line may appear. m_LastAutoSayingTime is when the
    /// last non-empty bubble was set, which times the 4-second page turns.
    /// </summary>
    public float m_LastSayingContentTime = 0;
    public float m_LastAutoSayingTime = 0;


    // ---------------------- Npc Story Say 代码 ----------------------
    public void SetPartolPath(Vector3 birth_point, ICollection<Vector3> path, int dir)
    {
        m_PartolList.Clear();
        if (path.Count > 0)
        {
            m_PartolList.Add(birth_point);
            m_PartolList.AddRange(path);
        }

        SetValueT<Vector3>("RolePos", birth_point);
        SetValueT<float>("Direction", ConfigUtil.ConfigToEulerAngle(dir));
    }

    public void SetTalkContentId(int talk_content_id)
    {
        m_TalkContentId = talk_content_id;
        NpcTalkContent detail = get_my_content();
        // Manual talk is only offered when the content row has at least one manual dialogue.
        m_canTalkWithMainPlayer = detail.ManulSayList.Count > 0;
    }

	NpcTalkContent get_my_content()
	{
		NpcTalkContent detail = RCD.NpcTalkContent((uint)m_TalkContentId);
		if (detail == null)
		{
			return null;
		}
		return detail;
	}

    public override void OnPreInit()
    {
        m_TalkContentId = 0;
        m_PartolList = new List<Vector3>();
        m_PartolTargetIndex = -1;
        m_PartolBack = false;
        m_PauseAuto = false;
        m_PartolResting = false;
        m_SayingContent = new List<string>();
		m_SayingHeadImage = new List<string>();
        m_SayingSoundName = new List<string>();
        m_SayingIndex = -1;
        m_LastSayingContentTime = 0;
        m_LastAutoSayingTime = 0;
        m_canTalkWithMainPlayer = false;
    }
    /// <summary>
    /// Patrolling starts before the first content is picked, so the ResumePatrolling call inside
    /// SetNextAutoSayingContent re-sends the same target.
    /// </summary>
    public override void OnInit()
    {
        StartPatrolling();
        SetNextAutoSayingContent();
        m_LastSayingContentTime = 0.0f;
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.5f, new UtilTimer.OnTimerCallback(OnEntityTimer_500ms), false);
    }
    public override void OnShutDown()
    {
        m_TalkContentId = 0;
        m_PartolList = new List<Vector3>();
        m_PartolTargetIndex = -1;
        m_PartolBack = false;
        m_PauseAuto = false;
        m_PartolResting = false;
        m_SayingContent = new List<string>();
		m_SayingHeadImage = new List<string>();
        m_SayingSoundName = new List<string>();
        m_SayingIndex = -1;
        m_LastSayingContentTime = 0;
        m_LastAutoSayingTime = 0;
        m_canTalkWithMainPlayer = false;

        if (TSingletonX<UtilGlobalTimer>.Me != null)
        {
            // Each removal builds a new delegate. C# delegate equality matches on target and
            // method, so it finds the one registered earlier.
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(OnEntityTimer_500ms));
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(this.ResumePatrolling));
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(new UtilTimer.OnTimerCallback(_ResumeAutoSaying));
        }
        if (TSingletonX<UtilGlobalEvent>.Me != null)
        {
            UtilGlobalEvent._UnregisterEvent((ushort)GlobalEvent.OnOperaClickToNext, new UtilEventHandler(OnOperaClickToNext));
            UtilGlobalEvent._UnregisterEvent((ushort)GlobalEvent.OnOperaSubtitleClose, new UtilEventHandler(OnOperaSubtitleClose));
        }
    }

    /// <summary>
    /// An empty string clears the bubble without restarting the page timer. The bubble event is
    /// only raised while an avatar exists.
    /// </summary>
    void SetTalkBubble(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            this.m_LastAutoSayingTime = Time.time;
        }

		if (null != GetAvatar())
		{
			TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((ushort)GlobalEvent.OnNpcTalkBubble, new KeyValuePair<ulong, string>(this.EntityID, text));
		}
    }

    void OnEntityTimer_500ms()
    {
        ProcessAutoSaying();
    }

    /// <summary>
    /// Clears the bubble and state, then picks a random auto content and schedules its first line
    /// at a random delay within the row's talk interval. With no auto content, m_SayingContent
    /// stays empty and ProcessAutoSaying does nothing.
    /// </summary>
    void SetNextAutoSayingContent()
    {
        SetTalkBubble("");
        m_SayingIndex = -1;
        m_LastAutoSayingTime = 0.0f;
        m_LastSayingContentTime = 0.0f;
        m_SayingContent = new List<string>();

        NpcTalkContent detail = get_my_content();

        if (detail.AutoSayList != null && detail.AutoSayList.Count > 0)
        {
            // The integer Range excludes its maximum, so for 3 contents the index is 0, 1 or 2.
            // The check below always passes.
            int newContentIndex = UnityEngine.Random.Range(0, detail.AutoSayList.Count);
            if (newContentIndex >= 0)
            {
                m_SayingContent = detail.AutoSayList[newContentIndex];
                m_LastAutoSayingTime = 0;
                ushort lower_time;
                ushort higher_time;
                detail.get_talk_interval(out lower_time, out higher_time);
                // Example: with an interval of 5 to 10, the first line appears 5 to 10 seconds
                // after this pick.
                m_LastSayingContentTime = Time.time + UnityEngine.Random.Range((float)lower_time, (float)higher_time);
            }
        }
        // 说完话之后，恢复巡逻
        if (!m_PartolResting)
        {
            ResumePatrolling();
        }
    }

    void ProcessAutoSaying()
    {
        if (m_PauseAuto == true)
        {
            return;
        }
        if (m_SayingContent.Count <= 0)
        {
            return;
        }
        if (m_SayingIndex >= 0)
        {

            if ((Time.time - m_LastAutoSayingTime) > NpcAutoSayingInterval)
            {
                m_SayingIndex++;
                if (m_SayingIndex >= m_SayingContent.Count)
                {
                    SetNextAutoSayingContent();
                    return;
                }
                SetTalkBubble(m_SayingContent[m_SayingIndex]);
            }
        }
        else
        {
            if (Time.time > m_LastSayingContentTime)
            {
                m_SayingIndex = 0;
                SetTalkBubble(m_SayingContent[m_SayingIndex]);
            }
        }
    }

    /// <summary>
    /// Pauses auto behaviour, stops moving, clears the bubble and opens the subtitle with a random
    /// manual dialogue at its first line. It then plays the matching sound if there is one, and the
    /// talk animation if the model has it.
    /// </summary>
    public void TalkWithMainPlayer()
    {
        if (CanTalkWithMainPlayer() == false)
        {
            return;
        }
        // Dropping a pending resume keeps a delayed resume from an earlier conversation from
        // clearing m_PauseAuto during this one.
        UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(_ResumeAutoSaying));
        m_PauseAuto = true;
        InterruptMoving();
        SetTalkBubble("");
        NpcTalkContent detail = get_my_content();

        // Starting
        int content_idx = UnityEngine.Random.Range(0, detail.ManulSayList.Count);
        m_SayingContent = detail.ManulSayList[content_idx];
        // The picture list is indexed in parallel with the text, both by content and by line.
        m_SayingHeadImage = detail.ManulSayPicList[content_idx];
        // Sound lists may be shorter than the dialogue list, so sound is optional per content.
        if (content_idx < detail.ManulSaySoundList.Count)
        {
            m_SayingSoundName = detail.ManulSaySoundList[content_idx];
        }
        m_LastAutoSayingTime = 0;
        m_LastSayingContentTime = 0;
        m_SayingIndex = 0;
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((ushort)GlobalEvent.OnOperaClickToNext, new UtilEventHandler(OnOperaClickToNext));
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((ushort)GlobalEvent.OnOperaSubtitleClose, new UtilEventHandler(OnOperaSubtitleClose));
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((ushort)GlobalEvent.OnOperaSetSubtitleEntityId, EntityID);
        OperaSubtitleNextParameter next = new OperaSubtitleNextParameter();
        next.text = m_SayingContent[m_SayingIndex];
        string LeftPic = m_SayingHeadImage[m_SayingIndex];
        next.LeftPic = LeftPic;
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((ushort)GlobalEvent.OnOperaSubtitleNext, next);
        if (m_SayingIndex < m_SayingSoundName.Count)
        {
            SoundUtil.PlaySound(m_SayingSoundName[m_SayingIndex]);
        }
        AnimationState animation = GetAnimationState(EntityAnimationName.talk);
        if (animation)
        {
            animation.time = 0;
            animation.layer = 1;
            this.PlayAnimation(EntityAnimationName.talk, PlayMode.StopAll);
        }
    }

    void OnOperaClickToNext(object arg)
    {
        // These events are global, so only the entity whose id is carried acts on them.
        ulong id = (ulong)arg;
        if (id != EntityID)
        {
            return;
        }

        m_SayingIndex++;
        // Stepping past the last line ends the conversation locally, then broadcasts a close with
        // a null argument. OnOperaSubtitleClose ignores the null argument.
        if (m_SayingIndex >= m_SayingContent.Count)
        {
            OnOperaSubtitleClose(EntityID);
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((ushort)GlobalEvent.OnOperaSubtitleClose, null);
            return;
        }

        OperaSubtitleNextParameter next = new OperaSubtitleNextParameter();
        next.text = m_SayingContent[m_SayingIndex];
        string LeftPic = m_SayingHeadImage[m_SayingIndex];
        next.LeftPic = LeftPic;
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((ushort)GlobalEvent.OnOperaSubtitleNext, next);
    }

    /// <summary>
    /// Unregisters both subtitle handlers. With a talk animation, resuming auto behaviour waits 3
    /// seconds; without one, it resumes at once.
    /// </summary>
    void OnOperaSubtitleClose(object arg)
    {
        if (arg == null)
        {
            return;
        }
        ulong id = (ulong)arg;
        if (id != EntityID)
        {
            return;
        }
        UtilGlobalEvent._UnregisterEvent((ushort)GlobalEvent.OnOperaClickToNext, new UtilEventHandler(OnOperaClickToNext));
        UtilGlobalEvent._UnregisterEvent((ushort)GlobalEvent.OnOperaSubtitleClose, new UtilEventHandler(OnOperaSubtitleClose));

        AnimationState ani = GetAnimationState(EntityAnimationName.talk);
        if (ani)
        {
            UtilGlobalTimer._AddOnceTimer(3.0f, new UtilTimer.OnTimerCallback(_ResumeAutoSaying), true);
        }
        else
        {
            _ResumeAutoSaying();
        }
    }

    /// <summary>
    /// The pause flag must be cleared first, because both calls below return early while it is set.
    /// </summary>
    void _ResumeAutoSaying()
    {
        m_PauseAuto = false;
        ResumePatrolling();
        SetNextAutoSayingContent();
    }

    public bool m_canTalkWithMainPlayer = false;
    public bool CanTalkWithMainPlayer()
    {
        return m_canTalkWithMainPlayer;
    }

    /// <summary>
    /// Starts at index 1, the first path point, because index 0 is the birth point the NPC stands
    /// on.
    /// </summary>
    public void StartPatrolling()
    {
        if (m_PauseAuto == true)
        {
            return;
        }

        if (m_PartolList.Count <= 0)
        {
            return;
        }
        m_PartolBack = false;
        m_PartolTargetIndex = 1;
        MoveToPartolPoint(m_PartolList[m_PartolTargetIndex]);
    }

    /// <summary>
    /// Clears the resting flag even when paused or with no route, then re-sends the current target.
    /// </summary>
    public void ResumePatrolling()
    {
        m_PartolResting = false;
        if (m_PauseAuto == true)
        {
            return;
        }

        if (m_PartolList.Count <= 0)
        {
            return;
        }

        MoveToPartolPoint(m_PartolList[m_PartolTargetIndex]);
    }

    /// <summary>
    /// Ping-pong walk. Example with 4 points: going forward it visits 1, 2, 3. At 3 the next index
    /// would be 4, so it turns back to target 2 and rests 8 to 10 seconds. It then walks 2, 1, 0;
    /// at 0 it turns forward to target 1, rests again and marks m_PartolResting.
    /// </summary>
    void OnArrivedPartolPoint()
    {
        if (m_PauseAuto == true)
        {
            return;
        }
        Vector3 patrol_point = m_PartolList[m_PartolTargetIndex];
        // Arrival farther than 0.2 units from the target counts as not arrived, and the same point
        // is requested again.
        if (Vector3.Distance(this.transform.position, patrol_point) > 0.2f)
        {
            MoveToPartolPoint(patrol_point);
            return;
        }
        int nextIndex = m_PartolTargetIndex + (m_PartolBack ? -1 : 1);
        if (m_PartolBack && nextIndex < 0)
        {
            m_PartolBack = false;
            m_PartolTargetIndex = 1;
            patrol_point = m_PartolList[m_PartolTargetIndex];

            // 重置路线循环的时候要休息
            m_PartolResting = true;
            InterruptMoving();
            UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResumePatrolling));
            UtilGlobalTimer._AddOnceTimer(UnityEngine.Random.Range(8.0f, 10.0f), new UtilTimer.OnTimerCallback(this.ResumePatrolling), false);
        }
        else if (!m_PartolBack && nextIndex >= m_PartolList.Count)
        {
            m_PartolBack = true;
            m_PartolTargetIndex = m_PartolList.Count - 2;
            patrol_point = m_PartolList[m_PartolTargetIndex];

            // 重置路线循环的时候要休息
            InterruptMoving();
            UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.ResumePatrolling));
            UtilGlobalTimer._AddOnceTimer(UnityEngine.Random.Range(8.0f, 10.0f), new UtilTimer.OnTimerCallback(this.ResumePatrolling), false);
        }
        else
        {
            m_PartolTargetIndex = nextIndex;
            patrol_point = m_PartolList[m_PartolTargetIndex];
            MoveToPartolPoint(patrol_point);
        }
    }

    /// <summary>
    /// Each move registers OnArrivedPartolPoint as the arrival callback, which keeps the patrol
    /// chain going.
    /// </summary>
    void MoveToPartolPoint(Vector3 patrol_point)
    {
        if (null == this.gameObject)
        {
            return;
        }
        EntityTransComponent com_trans = base.GetComponent<EntityTransComponent>();
        if (null == com_trans)
        {
            return;
        }
        com_trans.FollowPoint(patrol_point, true, new OnArrivedDestination(OnArrivedPartolPoint));
    }

    void InterruptMoving()
    {
        EntityTransComponent com_trans = base.GetComponent<EntityTransComponent>();
        if (null == com_trans)
        {
            return;
        }
        com_trans.InterruptTrans();

    }


}
