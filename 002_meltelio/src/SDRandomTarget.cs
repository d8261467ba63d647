/*
 * Effect target that adds a random offset, rotated by the target rotation, to the base target
 * position. Awake pre-generates MaxCount offsets within MinOffset to MaxOffset. TargetPosition
 * reuses the single offset when MaxCount is 1 and picks among the stored offsets at most once per
 * SleepTime when MaxCount exceeds 1. When MaxCount is 0 it draws a fresh offset at most once per
 * SleepTime.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public class SDRandomTarget : SDEffectTarget
{
    public int MaxCount = 1;
	public Vector3 MinOffset;
	public Vector3 MaxOffset;
    public float SleepTime = 0.0f;

    [HideInInspector]
    public List<Vector3> RandomOffset = new List<Vector3>();

    public Vector3 LastRandomValue;
    protected float LastRandomTime = 0.0f;

    public void Awake()
    {
        LastRandomValue = Vector3.zero;

        // With a negative MaxCount no offsets exist and the offset stays zero.
        if (MaxCount > 0)
        {
            for (int i = 0; i < MaxCount; ++i)
            {
                RandomOffset.Add(new Vector3(Random.Range(MinOffset.x, MaxOffset.x), Random.Range(MinOffset.y, MaxOffset.y), Random.Range(MinOffset.z, MaxOffset.z)));
            }

            if (1 == MaxCount)
            {
                LastRandomValue = RandomOffset[0];
            }
        }
    }

	public override Vector3 TargetPosition(EntityTargetVirtualNodeEnum node)
	{
		Vector3 origin = base.TargetPosition(node);
        Vector3 random_value = LastRandomValue;
        if (MaxCount > 1)
        {
            if (Time.time - LastRandomTime > SleepTime)
            {
                random_value = RandomOffset[Random.Range(0, RandomOffset.Count)];
                LastRandomValue = random_value;
                LastRandomTime = Time.time;
            }
        }
        else if (MaxCount == 0)
        {
            if (Time.time - LastRandomTime > SleepTime)
            {
                random_value = new Vector3(Random.Range(MinOffset.x, MaxOffset.x), Random.Range(MinOffset.y, MaxOffset.y), Random.Range(MinOffset.z, MaxOffset.z));
                LastRandomValue = random_value;
                LastRandomTime = Time.time;
            }
        }

		// The offset lies in the target's rotated frame: with a 90° yaw, an offset of (1,0,0)
		// lands along world −z.
		return origin + TargetRotation(node) * random_value;
	}
}
