using UnityEngine;

/// <summary>
/// Base of the effects that fly from Origin to Target (arrow, missile, curve). Subclasses move the
/// effect each frame; this class starts it at the origin, steps it along its facing by SpeedCurve,
/// tests arrival, spawns the arrival prefabs, tells the caster and ends the effect.
/// </summary>
public class SDEffectGoalOrientTracker : SDEntityEffectTracker
{
    public SDEffectTarget Origin;
    public EntityTargetVirtualNodeEnum OrginNode;
    public SDEffectTarget Target;
    public EntityTargetVirtualNodeEnum TargetNode;

    public AnimationCurve SpeedCurve;
    public float SpeedScale = 1.0f;
    public float TimeScale = 1.0f;
    public float HoldTime = 0.0f;
    public float ArrivedDistance = 0.0f;
    public GameObject[] OnArrivedPrefabs;

    protected float StartTime;
    protected bool NextDestroy = false;
    protected Vector3 LastPosition;
    protected Transform cacheTransform;

    public virtual void Start()
    {
        StartTime = Time.time;
        cacheTransform = transform;
        if (Origin)
        {
            cacheTransform.position = Origin.TargetPosition(OrginNode);
        }
        LastPosition = cacheTransform.position;
    }

    protected void LookAt(Vector3 pos)
    {
        cacheTransform.LookAt(pos);
    }

    /// <summary>
    /// This frame's step along the facing: SpeedCurve is sampled on the time since the hold ended,
    /// stretched by TimeScale.
    /// </summary>
    protected Vector3 MoveOffset
    {
        get
        {
            if (0.0f == TimeScale)
            {
                TimeScale = 1.0f;
            }
            return cacheTransform.forward * SpeedCurve.Evaluate((Time.time - StartTime - HoldTime) / TimeScale) * SpeedScale * Time.deltaTime;
        }
    }

    /// <summary>
    /// Arrived when this step (real_dis long) reaches the destination, or the new position is on it.
    /// </summary>
    protected bool CheckArrvied(Vector3 calc_pos, Vector3 dest_pos, float real_dis)
    {
        if (Vector3.Distance(cacheTransform.position, dest_pos) <= real_dis)
        {
            return true;
        }
        return Vector3.Distance(calc_pos, dest_pos) < 0.01f;
    }

    /// <summary>
    /// Spawns the arrival prefabs at pos and tells the caster the flight ended, at the end point or
    /// stopped on the way (impede).
    /// </summary>
    protected void ActiveArrivedPrefab(Vector3 pos, bool impede)
    {
        if (null != OnArrivedPrefabs)
        {
            foreach (GameObject prefab in OnArrivedPrefabs)
            {
                if (prefab)
                {
                    Instantiate(prefab, pos, cacheTransform.rotation);
                }
            }
        }

        SDEntityTargetEffect_ caster = SDEntityTargetEffect_.Find(CasterId);
        if (caster)
        {
            caster.SendEventToEntity(impede ? (int)EntityEvent.FlyEffectArrived_Impede : (int)EntityEvent.FlyEffectArrived_EndPoint, this);
        }
    }

    /// <summary>
    /// Lets the effect fade out and stops the tracking.
    /// </summary>
    protected void AutoDestruct()
    {
        SDFXUtil.AttachNcAutoDestruct(gameObject, 0.0f, 0.2f, true, false);
        Destroy(this);
    }

    /// <summary>
    /// When the target entity goes, the flight ends at the last aim point on the next update.
    /// </summary>
    protected override void OnEntityRemoved(ulong entity_id)
    {
        if (0 != TargetId && entity_id == TargetId)
        {
            NextDestroy = true;
            return;
        }
        base.OnEntityRemoved(entity_id);
    }
}
