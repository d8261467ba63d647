/*
 * Moves an effect along a random direction that changes after randomly chosen pauses, until the
 * inherited duration ends. During HoldTime it only keeps OriginDirection in step with the origin
 * node. After that, change_dir picks a new normalized direction within MinDirect to MaxDirect
 * whenever the current pause has elapsed. Each frame the effect moves by MoveOffset, either in
 * world space (optionally biased toward OriginDirection and turned to face its step) or in local
 * space.
 */
using UnityEngine;

public class SDEffectRandomDirectTracker : SDEffectDirectTracker
{
    public int MaxCount = 1;

    public Vector3 MinDirect;
    public Vector3 MaxDirect;
    public float[] SleepTime;

    protected float m_LastDirChangedTime = 0;
    protected float m_LastSleepTime = 0.0f;

    public override void Start()
    {
        base.Start();
        if (null == SpeedCurve)
        {
            GameObject.DestroyImmediate(this);
        }
    }

    /// <summary>
    /// With no SleepTime entries the pause is Random.value, between 0 and 1 second. Otherwise one
    /// entry is picked uniformly, since the int Random.Range excludes its upper bound.
    /// </summary>
    protected void calc_last_sleep_time()
    {
        if (null == SleepTime || SleepTime.Length <= 0)
        {
            m_LastSleepTime = Random.value;
            return;
        }
        int sleep_index = Random.Range(0, SleepTime.Length);

        if ((sleep_index < 0) || (sleep_index >= SleepTime.Length))
        {
            m_LastSleepTime = SleepTime[0];
            return;
        }

        m_LastSleepTime = SleepTime[sleep_index];
    }

    protected void change_dir()
    {
        LastDirection.x = Random.Range(MinDirect.x, MaxDirect.x);
        LastDirection.y = Random.Range(MinDirect.y, MaxDirect.y);
        LastDirection.z = Random.Range(MinDirect.z, MaxDirect.z);
        LastDirection.Normalize();

        m_LastDirChangedTime = Time.time;
        calc_last_sleep_time();
    }

    public void Update()
    {
        if (CheckDestroy())
        {
            return;
        }

        if (Time.time < StartTime + HoldTime)
        {
            if (null != Origin)
            {
				OriginDirection = Origin.TargetTransform(m_VirtualNode).forward;
            }

            return;
        }

        // Both fields start at zero, so the first frame after holding normally picks a direction.
        if (Time.time > m_LastDirChangedTime + m_LastSleepTime)
        {
            change_dir();
        }

        if (IsWorldDirection)
        {
            Vector3 direct = LastDirection;

            if (IsRefToOriginDirection)
            {
                direct = (OriginDirection + LastDirection).normalized;
            }

            Vector3 origin_pos = transform.position + MoveOffset(direct);

            if (IsChangeRotation)
            {
                SDFXUtil.LookAtAdjustUpVector(transform, origin_pos, Vector3.up);
            }

            transform.position = origin_pos;
        }
        else
        {
            transform.localPosition = transform.localPosition + MoveOffset(LastDirection);
        }
    }
}
