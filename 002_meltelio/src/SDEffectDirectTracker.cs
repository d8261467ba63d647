/*
 * Base for effects that travel along a direction at a speed taken from a curve, for a fixed
 * duration. Start records the start time and the origin node's forward, or this object's own
 * forward when the origin or its node is missing. Subclasses call MoveOffset each frame for the
 * step and CheckDestroy to end the effect after DuraTime.
 */
using UnityEngine;

public class SDEffectDirectTracker : SDEntityEffectTracker
{
	public SDEffectTarget Origin;
	//Origin virtual node
	public EntityTargetVirtualNodeEnum m_VirtualNode = EntityTargetVirtualNodeEnum.en_Virtual_None;

	public float DuraTime = 1.0f;
	public float HoldTime = 0.0f;
	public bool IsWorldDirection = false;
	public bool IsRefToOriginDirection = false;
    public bool IsChangeRotation = false;
    public bool AutoDestruct = true;
    public AnimationCurve SpeedCurve;
    public float SmoothDestroyTime = 0.2f;
    public float SpeedScale = 1.0f;
    public float TimeScale = 1.0f;

    protected Vector3 OriginDirection;
	protected Vector3 LastDirection;
	protected float StartTime;

	// Use this for initialization
	public virtual void Start()
	{
		StartTime = Time.time;

		if(null != Origin)
		{
			Transform originTransform = Origin.TargetTransform(m_VirtualNode);
			OriginDirection = (null != originTransform) ? originTransform.forward : transform.forward;
		}
		else
		{
			OriginDirection = transform.forward;
		}
	}

	public virtual Vector3 MoveOffset(Vector3 dir)
	{
        if (0.0f == TimeScale)
        {
            TimeScale = 1.0f;
        }

        // Curve time starts once holding ends and is divided by TimeScale. Example: StartTime 2,
        // HoldTime 0.5 and TimeScale 2 at Time.time 3.5 evaluates the curve at 0.5.
        return dir * SpeedCurve.Evaluate((Time.time - (StartTime + HoldTime)) / TimeScale) * SpeedScale * Time.deltaTime;
	}

	public virtual bool CheckDestroy()
	{
		if(Time.time > StartTime + DuraTime)
		{
			if (!AutoDestruct)
			{
				Destroy(gameObject);
			}
			else
			{
				SDFXUtil.AttachNcAutoDestruct(gameObject, 0.0f, SmoothDestroyTime, (SmoothDestroyTime > 0.01f), false);
			}
			return true;
		}
		return false;
	}
}
