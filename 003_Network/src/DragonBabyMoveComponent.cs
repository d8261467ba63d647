using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a baby after its master. Checks pick a random point near the master, and the baby
/// teleports when more than MinJumpDistance away. With ControlByOpera set, it walks
/// m_SpecialFollowPath instead.
/// </summary>
public class DragonBabyMoveComponent : EntityComponent
{
    //all const values is the real game use data, if u has a better idea,you can change whatever u want
    const float CheckMoveInterval = 0.2f;//least 5 check per sec
    const float MaxFollowDistance = 4.0f;//must move towards,
    const float MinFollowDistance = 1.0f;//if under it, target less chance to change
    const float MinJumpDistance = 8.0f;//if over it, baby teleport

    /// <summary>
    /// Vector3.zero means no target or already arrived. A real target exactly at the world origin
    /// is therefore treated as no target.
    /// </summary>
    Vector3 m_CurrTarget = Vector3.zero;
    ulong m_BabyMaster = 0;
    float m_MoveSpeed = 6.0f;

    float m_LastCheckMoveTime = 0;

    public bool ControlByOpera;
    List<Vector3> m_SpecialFollowPath = new List<Vector3>();

    public override void OnInit()
    {
        this.m_BabyMaster = 0;
        this.m_LastCheckMoveTime = 0;

        this.m_CurrTarget = Vector3.zero;
        this.m_MoveSpeed = 6.0f;

        // The master id is read only here, so DragonBabyMaster must already be set before this
        // component initialises, or m_BabyMaster stays 0.
        this.m_BabyMaster = this.GetValueT<ulong>("DragonBabyMaster", 0ul);
        this.CheckMove();//check once immediatly
    }
    public override void OnShutDown()
    {
        this.m_BabyMaster = 0;
        this.m_LastCheckMoveTime = 0;
        this.m_CurrTarget = Vector3.zero;
        this.m_MoveSpeed = 6.0f;
    }

    void LateUpdate()//check move does not need per frame, so LateUpdate is very proper
    {
        if (false == this.ControlByOpera)
        {
            this.CheckMove();
            this.MoveToCurrTarget();
        }
        else//oprea
        {
            // Path points are taken one at a time, and the next one only after the current target
            // is reached and reset to zero.
            if (m_SpecialFollowPath.Count <= 0) return;
            if(Vector3.zero == this.m_CurrTarget)
            {
                this.SetCurrTarget(this.m_SpecialFollowPath[0]);
                this.m_SpecialFollowPath.RemoveAt(0);
            }
            this.MoveToCurrTarget();
        }
    }

    public void FaceToTarget(Vector3 target)
    {
        // The target is flattened to the baby's own height so LookAt only turns around the
        // vertical axis. A zero direction is skipped because it gives no heading.
        target.y = base.transform.position.y;
        Vector3 dir = (target - base.transform.position);
        if (Vector3.zero == dir) return;

        base.transform.LookAt(target);
    }

    //if you want to set the realile path, you can check navmesh to shrink the currtarget
    void MoveToCurrTarget()
    {
        if (Vector3.zero == this.m_CurrTarget) return;//has arrived already

        Vector3 pos = base.transform.position;
        Vector3 dir = this.m_CurrTarget - pos;
        float distance = dir.magnitude;
        dir.Normalize();
        // The step is speed times deltaTime, e.g. 6 units/s over 0.02 s is 0.12. If less distance
        // than that remains, the baby snaps onto the target instead of overshooting.
        dir *= Time.deltaTime * this.m_MoveSpeed;
        if (distance < dir.magnitude)
        {
            base.transform.position = this.m_CurrTarget;
            this.SetCurrTarget(Vector3.zero);//has arrived already this move
            return;
        }
        base.transform.position = pos + dir;
    }

    //baby follow master and lay down target where
    Vector3 GetFollowPosition(Vector3 master_pos)
    {
        // Picks a random point on a ring 0.9 to 1.1 units from the master at any heading. The end
        // of the navmesh path is used so the point is reachable. Without a path, the master
        // position itself is returned.
        float r = UnityEngine.Random.Range(0.9f, 1.1f);
        float a = UnityEngine.Random.Range(0f, 360f);
        Vector3 f = SD_EntityAngle.from_euler(a).view * r;
        Vector3 point = master_pos + f;

        //try to verify navmeshpoint is ok
        //whatever, whenever generate random target, use navmesh first!!! might not neccessay now
        List<Vector3> path = new List<Vector3>();
        EntityUtil.NavMeshFindPath1(master_pos, point, path);
        if (path.Count > 0) return path[path.Count - 1];
        return master_pos;
    }
    void ResetBabyPosition(Vector3 master_pos)
    {
        //just teleport around the master
        base.transform.position = GetFollowPosition(master_pos);
        this.FaceToTarget(master_pos);
        this.SetCurrTarget(Vector3.zero);
    }
    public void FollowMasterPosition(Vector3 master_pos, bool addSpeed)
    {
        // The target is kept while it is already within 1 unit of the master, so the baby does not
        // jitter to a new random point on every check.
        if (this.m_CurrTarget != Vector3.zero && Vector3.Distance(this.m_CurrTarget, master_pos) < MinFollowDistance)
            return;

        // In a Rest field the speed is always 5, whatever addSpeed says.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {//强制散心
            m_MoveSpeed = 5f;
        }
        else
        {
            this.m_MoveSpeed = addSpeed ? 7.0f : 5.0f;
        }
        this.SetCurrTarget(this.GetFollowPosition(master_pos));
    }

    public void SetCurrTarget(Vector3 pos)
    {
        this.m_CurrTarget = pos;

        string anim_name = "";
        do
        {
            //baby stand
            if (Vector3.zero == this.m_CurrTarget)
            {
                anim_name = EntityUtil.GetEntityIdleClipName(this);
                break;
            }

            //baby run
            anim_name = EntityUtil.GetEntityRunClipName(this);//move need run
            this.FaceToTarget(this.m_CurrTarget);//move need turn

        } while (false);

        if (string.IsNullOrEmpty(anim_name)) return;

        this.CrossFadeAnimation(anim_name);
    }

    void CheckMove()
    {
        float time = Time.realtimeSinceStartup;
        if (time - m_LastCheckMoveTime < CheckMoveInterval) return;
        m_LastCheckMoveTime = time;

        Vector3 master_pos = EntityUtil.GetEntityPosition(this.m_BabyMaster);
        // A zero master position is treated as the master being unavailable. The current target is
        // kept.
        if (Vector3.zero == master_pos) return;//??master leave the scene????

        Vector3 pos = base.transform.position;
        float distance = Vector3.Distance(pos, master_pos);

        // Distance bands: under 1, stay; over 8, teleport; 4 to 8, always retarget at speed 7; 1
        // to 4, retarget with a 1% chance per check.
        if (distance < MinFollowDistance) return;

        if (distance > MinJumpDistance)
        {
            //baby teleport
            this.ResetBabyPosition(master_pos);
            return;
        }

        bool check_dir = false;
        bool add_speed = false;

        if (distance >= MaxFollowDistance)
        {
            check_dir = true;
            add_speed = true;
        }
        else//probabel
        {
            check_dir = UnityEngine.Random.Range(0f, 1f) < 0.01f;
        }

        if (check_dir) this.FollowMasterPosition(master_pos, add_speed);
    }
    //特殊控制: 无视follow master
    public void FollowPath(List<Vector3> path)
    {
        // The list is copied, so later changes by the caller do not affect the path. It replaces
        // any points still left and is only walked while ControlByOpera is true.
        this.m_SpecialFollowPath = new List<Vector3>(path);
    }

}
