/*
 * Moves an arrow effect toward its target, tracking the target only during the hold period and
 * then flying on toward the last tracked point. Start removes the component when no target is set;
 * otherwise it caches and faces the target position. Update either pins the effect to the origin
 * while holding or advances it by MoveOffset. Once CheckArrvied reports arrival it spawns the
 * arrival prefab and destructs.
 */
using UnityEngine;

public class SDEffectArrowTracker : SDEffectGoalOrientTracker
{
    protected Vector3 m_Target = Vector3.zero;

    public override void Start()
    {
        base.Start();
        if ( null == Target )
        {
            GameObject.DestroyImmediate(this);
            return;
        }
        m_Target = Target.TargetPosition(TargetNode);
        LookAt(m_Target);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (NextDestroy)
        {
            ActiveArrivedPrefab(m_Target, false);
            AutoDestruct();
            return;
        }

        float elapsed_time = Time.time - StartTime;

        bool hold_mode = false;
        if ( elapsed_time < HoldTime )
        {
            hold_mode = true; 
            // m_Target is refreshed only while holding, so after HoldTime the arrow lands where
            // the target was when holding ended.
            m_Target = Target.TargetPosition(TargetNode);

            LookAt( m_Target );
        }

        float real_dis = 0.0f;

        Vector3 calc_pos = Vector3.zero;
        if ( hold_mode )
        {
            if ( Origin )
            {
                calc_pos = Origin.TargetPosition(OrginNode);
            }
            else
            {
                calc_pos = cacheTransform.position;
            }
        }
        else
        {
            if ( null == SpeedCurve )
            {
                GameObject.DestroyImmediate( this );
                return;
            }

            Vector3 delta_pos = MoveOffset;
            calc_pos = cacheTransform.position + delta_pos;
            real_dis = delta_pos.magnitude;
        }
        Vector3 dest_pos = m_Target - cacheTransform.forward * ArrivedDistance;
        if ( CheckArrvied( calc_pos, dest_pos, real_dis ) )
        {
            ActiveArrivedPrefab(m_Target, false);
            AutoDestruct();
            return;
        }

        cacheTransform.position = calc_pos;
        LastPosition = calc_pos;
    }
}
