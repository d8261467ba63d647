using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Drives one auto-locked skill cast. Init records the target, skill, range and lock mode, and
/// ProcessAndCheckFinish returns Pending while work remains, so a caller polls it until it reports
/// Succeed or LostTarget. Each call first checks for a lost target, then succeeds once within
/// two-thirds of the skill range, stopping movement. Otherwise the lock mode decides whether to
/// wait, path toward the target, rush or blink. Path destinations are pulled back half the skill
/// range short of the target, and all delays use unscaled realtimeSinceStartup.
/// </summary>
public class SkillCastAutoLockProcesser
{
    public const float MinDelayTime = 0.1f;
    /// <summary>
    /// Minimum seconds between path recalculations in run mode.
    /// </summary>
    public const float MinRunChangePathTime = 0.5f;
    /// <summary>
    /// Seconds after Init before a blink happens.
    /// </summary>
    public const float BlinkDelayTime = 0.2f;
    /// <summary>
    /// Seconds after Init that face-to-target mode waits before reporting done.
    /// </summary>
    public const float FaceTargetTime = 0.1f;

    protected UInt64 m_TargetId;
    protected UInt16 m_SkillId;

    /// <summary>
    /// Stored by Init and only read back through Step.
    /// </summary>
    protected int m_Step;

    protected float m_SkillDistFar;
    protected SkillCastAutoLockMode m_LockMode;

    protected float m_StartTime;
    /// <summary>
    /// Starts at 0, so the first run-mode check proceeds once realtimeSinceStartup passes
    /// MinRunChangePathTime.
    /// </summary>
    protected float m_LastMoveCheckTime;

    public UInt16 SkillId
    {
        get { return m_SkillId; }
    }

    public int Step
    {
        get { return m_Step; }
    }

    public bool Init(UInt64 target, UInt16 skill_id, int step, float skill_dist, SkillCastAutoLockMode mode)
    {
        // A zero target or skill id, a negative range or mode None is rejected and leaves the
        // fields unchanged; a range of 0 is accepted.
        if (0 == target || 0 == skill_id)
            return false;
        if (skill_dist < 0)
            return false;
        if (SkillCastAutoLockMode.None == mode)
            return false;

        m_TargetId = target;
        m_SkillId = skill_id;
        m_Step = step;

        m_SkillDistFar = skill_dist;
        m_LockMode = mode;

        // Reference point for the face and blink delays.
        m_StartTime = Time.realtimeSinceStartup;

        return true;
    }

    public SkillCastAutoLockResult ProcessAndCheckFinish(EntityComponent me)
    {
        EntityBaseComponent target = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_TargetId);
        if (null == target)
        {
            return SkillCastAutoLockResult.LostTarget;
        }
        float dist = Vector3.Distance(target.transform.position, me.transform.position);
        // Two-thirds of the range counts as in range; for example, a range of 6 succeeds under 4
        // units.
        if (dist < m_SkillDistFar / 1.5f)
        {
            me.TriggerEvent((UInt16)EntityEvent.InterruptMoving, null);
            return SkillCastAutoLockResult.Succeed;
        }

        EntityTransComponent movePart = me.GetComponent<EntityTransComponent>();

        bool isFinishThisStep = false;
        switch (m_LockMode)
        {
            case SkillCastAutoLockMode.FaceToTarget:
                isFinishThisStep = ProcessFaceTarget(target, movePart);
                break;
            case SkillCastAutoLockMode.RunToTarget:
                isFinishThisStep = ProcessRunTo(target, movePart);
                break;
            case SkillCastAutoLockMode.RushToTarget:
                isFinishThisStep = ProcessRushTo(target, movePart);
                break;
            case SkillCastAutoLockMode.BlinkToTarget:
                // BlinkToTarget is handled by the blink step.
                isFinishThisStep = ProcessBlinkTo(target, movePart);
                break;
            // Any other mode reports success without moving.
            default:
                return SkillCastAutoLockResult.Succeed;
        }

        if (!isFinishThisStep)
            return SkillCastAutoLockResult.Pending;
        return SkillCastAutoLockResult.Succeed;
    }

    public Vector3 FindTargetPointAndPath(List<Vector3> path, Vector3 src, Vector3 dst)
    {
        path.Clear();

        Vector3 orignDst = dst;

        Vector3 dir = dst - src;
        dir.Normalize();
        // Pulls the destination back toward src by half the skill range; for example, src (0,0,0),
        // dst (10,0,0) and range 4 give (8,0,0). If no path reaches that point, the exact target
        // position is tried.
        dst -= dir * m_SkillDistFar * 0.5f;

        if (!EntityUtil.NavMeshFindPath(src, dst, path))
        {
            if (!EntityUtil.NavMeshFindPath(src, orignDst, path))
            {
                //路径存在异常
                return Vector3.zero;
            }
        }

        // Vector3.zero signals no destination; otherwise the last path point is returned.
        if (path.Count <= 0)
        {
            path.Clear();
            return Vector3.zero;
        }

        return path[path.Count - 1];
    }

    /// <summary>
    /// Same steps as FindTargetPointAndPath but with NavMeshFindPath1; run mode uses this one and
    /// blink mode uses the other.
    /// </summary>
    public Vector3 FindTargetPointAndPath1(List<Vector3> path, Vector3 src, Vector3 dst)
    {
        path.Clear();

        Vector3 orignDst = dst;

        Vector3 dir = dst - src;
        dir.Normalize();
        dst -= dir * m_SkillDistFar * 0.5f;

        if (!EntityUtil.NavMeshFindPath1(src, dst, path))
        {
            if (!EntityUtil.NavMeshFindPath1(src, orignDst, path))
            {
                //路径存在异常
                return Vector3.zero;
            }
        }

        if (path.Count <= 0)
        {
            path.Clear();
            return Vector3.zero;
        }

        return path[path.Count - 1];
    }

    protected bool ProcessFaceTarget(EntityBaseComponent target, EntityTransComponent me)
    {
        // Only waits FaceTargetTime from Init; no turning is done here.
        if (Time.realtimeSinceStartup - m_StartTime < FaceTargetTime)
            return false;

        return true;
    }

    protected bool ProcessRunTo(EntityBaseComponent target, EntityTransComponent me)
    {        
        // Throttled to one path update every MinRunChangePathTime seconds, and calls in between
        // report pending.
        if (Time.realtimeSinceStartup - m_LastMoveCheckTime < MinRunChangePathTime)
            return false;

        m_LastMoveCheckTime = Time.realtimeSinceStartup;

        // If the current move point is within half the range of the target's present position, the
        // existing path is kept.
        if (me.IsMoving)
        {            
            float moveToDist = Vector3.Distance(target.transform.position, me.MoveTarget);
            if (moveToDist < m_SkillDistFar * 0.5f)
                return false;
        }

        List<Vector3> path = new List<Vector3>();
        FindTargetPointAndPath1(path, me.transform.position, target.transform.position);

        // A found path keeps the step pending; no path ends the step, and ProcessAndCheckFinish
        // then reports Succeed even though the target is out of range.
        if (path.Count > 0)
        {
            me.FollowPath(path);
            me.ArrivedPlayStopAnim = true;
            return false;
        }

        return true;
    }

    protected bool ProcessRushTo(EntityBaseComponent target, EntityTransComponent me)
    {
        // Unlike run mode, rush is not throttled and repaths on every call unless the current move
        // point is still near the target.
        if (me.IsMoving)
        {           
            float moveToDist = Vector3.Distance(target.transform.position, me.MoveTarget);
            if (moveToDist < m_SkillDistFar * 0.5f)
                return false;
        }

        List<Vector3> path = new List<Vector3>();
        Vector3 p_dst = me.transform.position;                                     
        Vector3 p_orignDst = target.transform.position;
        Vector3 p_dir = p_orignDst - p_dst;
        p_dir.Normalize();
        // Same half-range pullback as FindTargetPointAndPath, but without falling back to the
        // exact target position.
        p_orignDst -= p_dir * m_SkillDistFar * 0.5f;

        if (!EntityUtil.NavMeshFindPath(p_dst, p_orignDst, path))
        {
            // No path or an empty path ends the step.
            return true;
        }

        if (path.Count <= 0)
        {
            return true;
        }

        var dest = path[path.Count - 1];

        // Both branches keep the step pending, so rush ends only on a path failure or when the
        // range check succeeds.
        if (Vector3.zero != dest)
        {
            me.RushTo(path);
            me.ArrivedPlayStopAnim = true;
            return false;
        }
        return false;
    }

    protected bool ProcessBlinkTo(EntityBaseComponent target, EntityTransComponent me)
    {
        /*
         * 使用自动战斗的瞬移到目标处施放技能，
        */

        //没有达到瞬移延迟时间
        if (Time.realtimeSinceStartup - m_StartTime < BlinkDelayTime)
            return false;

        me.InterruptTrans();//立即停止，之后就是1frame的差距从而可以达到瞬移效果。

        if (me.HasBoolState(StateBoolType.StateBoolType_CannotMove))//处于无法移动效果中，不做瞬移
            return true;

        List<Vector3> path = new List<Vector3>();
        // With no valid point the entity stays where it is, and the step still ends.
        Vector3 p = FindTargetPointAndPath(path, me.transform.position, target.transform.position);
        if (Vector3.zero != p)
        {
            EntityUtil.ForceSetPosition(me, p);
        }

        return true;
    }
}
