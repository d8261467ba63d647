/*
 * Tests three effect components against test entities, driving frames by hand through
 * UnityPlayer.Step: a missile that flies to a fixed point and reports to its caster, an effect
 * that follows an entity and ends when it goes, and a camera stretch that only the main player's
 * effect keeps.
 */
using UnityEngine;
using Xunit;

// 002_meltelio effect trackers: they need the game's entity and global events.
public partial class MeltelioTests
{
	[Fact]
	public void MissileTracker_FliesToTargetSpawnsHitAndTellsCaster()
	{
		TestEntity caster = MakeEntity(7, Vector3.zero);
		var fx = new GameObject("Missile");
		// Kept inactive so the components' Awake and OnEnable run only at SetActive(true), after
		// every field is set.
		fx.SetActive(false);
		SDEffectMissleTracker missile = fx.AddComponent<SDEffectMissleTracker>();
		missile.SpeedCurve = AnimationCurve.Constant(0f, 10f, 10f);
		missile.Origin = caster;
		missile.CasterId = 7;
		SDEffectFixedTarget target = fx.AddComponent<SDEffectFixedTarget>();
		target.Position = new Vector3(0f, 0f, 5f);
		missile.Target = target;
		missile.OnArrivedPrefabs = new[] { new GameObject("Hit") };
		fx.SetActive(true);

		Assert.True(UnityPlayer.RunUntil(() => caster.Events.Count > 0, 3f, 0.05f));

		Assert.Equal((int)EntityEvent.FlyEffectArrived_EndPoint, caster.Events[0]);
		// At 10 m/s over 5 m each 0.05 s step moves 0.5 m, so the missile stops within the last
		// step's reach of the target.
		Assert.InRange(fx.transform.position.z, 4.4f, 5f);
		Assert.NotNull(fx.GetComponent<NcAutoDestruct>());
		Assert.Equal(new Vector3(0f, 0f, 5f), GameObject.Find("Hit(Clone)").transform.position);
		// The destroy event comes one frame after the arrival event.
		UnityPlayer.Step(0.05f);
		Assert.Equal((int)EntityEvent.EffectTrackerDestroy, caster.Events[1]);
	}

	[Fact]
	public void BindToVirtualNode_FollowsEntityAndEndsWhenItGoes()
	{
		TestEntity entity = MakeEntity(9, new Vector3(3f, 0f, 0f));
		var fx = new GameObject("Aura");
		fx.SetActive(false);
		SDEffectBindToVirtualNode bind = fx.AddComponent<SDEffectBindToVirtualNode>();
		bind.EntityID = 9;
		bind.JustFollowAttachNode = true;
		fx.SetActive(true);

		UnityPlayer.Step(0.05f);
		// The first step binds the effect; the move is picked up on the next step.
		entity.transform.position = new Vector3(4f, 0f, 0f);
		UnityPlayer.Step(0.05f);
		Assert.Equal(new Vector3(4f, 0f, 0f), fx.transform.position);

		// Destroying the entity ends the effect.
		Object.DestroyImmediate(entity.gameObject);
		Assert.Null(SDEntityTargetEffect_.Find(9));
		Assert.NotNull(fx.GetComponent<NcAutoDestruct>());
	}

	[Fact]
	public void CameraStretch_OnlyForMainPlayerEffects()
	{
		TestEntity player = MakeEntity(1, Vector3.zero);
		player.Main = true;
		TestEntity other = MakeEntity(2, Vector3.zero);
		foreach (TestEntity owner in new[] { player, other })
		{
			var fx = new GameObject("Stretch");
			fx.transform.parent = owner.transform;
			fx.AddComponent<SDCameraStretch>().StretchCurve = AnimationCurve.Constant(0f, 1f, 3f);
		}

		UnityPlayer.Step(0.05f);

		// The value comes from the curve of the main player's effect; the other owner's copy is
		// gone after one frame.
		Assert.Equal(3f, SDCameraStretch.StretchDistance);
		Assert.Null(other.GetComponentInChildren<SDCameraStretch>());
	}
}
