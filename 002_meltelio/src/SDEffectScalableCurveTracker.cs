/*
 * Flies an effect from its start point to a moving target, optionally bending the path sideways by
 * a curve. Start removes the component when there is no target, faces the target and records the
 * start position, and while holding the start position follows the origin. Without TrackCurve the
 * effect steps straight toward a point ArrivedDistance short of the target. With TrackCurve it
 * advances along the start-to-target line by the speed curve and adds a perpendicular offset
 * scaled by TrackCurve at the fraction travelled.
 */
using UnityEngine;

public class SDEffectScalableCurveTracker : SDEffectGoalOrientTracker
{
    public AnimationCurve TrackCurve;
    public float TrackOffsetAngle = 0.0f;
    public float TrackOffsetScale = 1.0f;

    Vector3 m_StartPosition = Vector3.zero;

    public override void Start()
    {
        base.Start();
        if (null == Target)
        {
            GameObject.DestroyImmediate(this);
            return;
        }
        LookAt(Target.TargetPosition(TargetNode));

        m_StartPosition = transform.position;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        float elapsed_time = Time.time - StartTime;

        bool hold_mode = false;
        if (elapsed_time < HoldTime && null != Origin)
        {
            hold_mode = true;
        }

        if (null == Target)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        Vector3 target_pos = Target.TargetPosition(TargetNode);
        if (NextDestroy)
        {
            ActiveArrivedPrefab(target_pos, false);
            AutoDestruct();
            return;
        }

        Vector3 calc_pos = Vector3.zero;
        Vector3 dest_pos = target_pos;
        float real_dis = 0.0f;
            
        if (hold_mode)
        {
            if (Origin)
            {
                calc_pos = Origin.TargetPosition(OrginNode);
            }
            else
            {
                calc_pos = cacheTransform.position;
            }
            m_StartPosition = calc_pos;            
        }
        else
        {
            if (null == SpeedCurve)
            {
                GameObject.DestroyImmediate(this);
                return;
            }
            Vector3 from_to_dir = target_pos - m_StartPosition;

            //totle dis
            float totle_dis = from_to_dir.magnitude;

            from_to_dir.Normalize();

            dest_pos = target_pos - from_to_dir * ArrivedDistance;

            Vector3 current_pos = cacheTransform.position;
            // Progress is the current position projected onto the start-to-target line, so the
            // sideways offset does not count as distance travelled.
            Vector3 move_from_tp = Vector3.Project((current_pos - m_StartPosition), from_to_dir);

            //move distance
            float move_dis = move_from_tp.magnitude;
            if (null == TrackCurve)
            {
                cacheTransform.LookAt(dest_pos);

                Vector3 delta_pos = MoveOffset;
                calc_pos = cacheTransform.position + delta_pos;
                real_dis = delta_pos.magnitude;
            }
            else
            {
                if (0.0f == TimeScale)
                {
                    TimeScale = 1.0f;
                }

                Vector3 delta_pos = from_to_dir * SpeedCurve.Evaluate((Time.time - StartTime - HoldTime) / TimeScale) * SpeedScale * Time.deltaTime;
                move_dis += delta_pos.magnitude;

                // The curve input is the fraction travelled: 3 units moved out of 12 in total
                // evaluates TrackCurve at 0.25.
                float track_scale = TrackCurve.Evaluate(move_dis / totle_dis);

                //track effect
                //calc vertical axis
                Vector3 up_vec = Vector3.up;
                // hor_vec is horizontal and perpendicular to the path, and ver_vec is
                // perpendicular to both, so the unrotated offset points upward relative to the
                // path and TrackOffsetAngle rotates it around the path direction. For a vertical
                // path, hor_vec is zero and no offset results.
                Vector3 hor_vec = Vector3.Cross(up_vec, from_to_dir);
                Vector3 ver_vec = Vector3.Cross(from_to_dir, hor_vec);

                //offset track
                Vector3 offset_track_vec = Quaternion.AngleAxis(TrackOffsetAngle, from_to_dir) * ver_vec;

                // The position is rebuilt from the start point each frame rather than added to the
                // current position, so the bend follows the curve exactly.
                calc_pos = m_StartPosition + (from_to_dir * move_dis) + offset_track_vec * track_scale * TrackOffsetScale;
                cacheTransform.LookAt(calc_pos);

                delta_pos = calc_pos - cacheTransform.position;
                real_dis = delta_pos.magnitude;
            }   
        }



        if (CheckArrvied(calc_pos, dest_pos, real_dis))
        {
            ActiveArrivedPrefab(target_pos, false);
            AutoDestruct();
            return;
        }

        cacheTransform.position = calc_pos;
        LastPosition = calc_pos;
    }
}
