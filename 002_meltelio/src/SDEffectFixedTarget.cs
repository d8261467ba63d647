/*
 * Effect target at a fixed position and rotation taken from its fields. It ignores the requested
 * node and exposes no transform.
 */
using UnityEngine;

public class SDEffectFixedTarget : SDEffectTarget {
	public Vector3 Position;
	public Quaternion Rotation;

	public override Transform TargetTransform(EntityTargetVirtualNodeEnum node)
	{
		return null;
	}

	public override Vector3 TargetPosition(EntityTargetVirtualNodeEnum node)
	{
		return Position;
	}

	public override Quaternion TargetRotation(EntityTargetVirtualNodeEnum node)
	{
		return Rotation;
	}
}
