/*
 * Steers a missile effect toward the target's current position every frame. Start removes the
 * component if no target is set and turns the effect to face the target. Update aims at the point
 * ArrivedDistance short of the target and holds at the origin during HoldTime. After that it
 * advances by MoveOffset, then fires the arrival prefab and destructs when CheckArrvied succeeds.
 */
using UnityEngine;

public class SDEffectMissleTracker : SDEffectGoalOrientTracker 
{
	public override void Start ()
	{
		base.Start ();
		if(null == Target)
		{
			GameObject.DestroyImmediate(this);
			return;
		}
				
		LookAt(Target.TargetPosition(TargetNode));
	}
			
	// Update is called once per frame
	public virtual void Update ()
	{
		float elapsed_time = Time.time - StartTime;
		
		bool hold_mode = false;
		if (elapsed_time < HoldTime && null != Origin)
		{
			hold_mode = true;		
		}
		
		if(null == Target)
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

		// The offset uses the forward direction from before this LookAt, so the aim point trails
		// the current orientation by one frame.
		Vector3 adjust_target_pso = target_pos - cacheTransform.forward * ArrivedDistance;
        cacheTransform.LookAt(adjust_target_pso);

        float real_dis = 0.0f;
		Vector3 calc_pos = Vector3.zero;	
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
		}
		else
		{
			if (null == SpeedCurve)
			{
				GameObject.DestroyImmediate(this);
				return;
			}
			Vector3 delta_pos = MoveOffset;
			calc_pos = cacheTransform.position + delta_pos;
			real_dis = delta_pos.magnitude;
		}

		if (CheckArrvied(calc_pos, adjust_target_pso, real_dis))
		{
			ActiveArrivedPrefab(target_pos, false);
			AutoDestruct();
			return;
		}
		
		cacheTransform.position = calc_pos;
		LastPosition = calc_pos;
	}
}
