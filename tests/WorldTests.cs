/*
 * Tests four pieces of world code on their own, each starting from UnityPlayer.Reset. Entity
 * properties are set, heard per property and per group, and read back over stepped frames. An AI
 * state table is loaded from inline XML and asked for transitions. A circle is ray-cast against
 * three segments, and an animation event's parameter text is read and edited by key.
 */
using System.Collections.Generic;
using GameLib.Maths.Shapes2D;
using UnityEngine;
using Xunit;

// The world: entity properties and their observers, NPC AI state tables, skill range shapes.
[Collection("UnityPlayer")]
public class WorldTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the reset runs before every one.
	/// </summary>
	public WorldTests()
	{
		UnityPlayer.Reset();
	}

	[Fact]
	public void EntityProperty_ListenersHearChangesAndGroupsEmitOncePerFrame()
	{
		var go = new GameObject("npc");
		EntityPropertyContainer props = go.AddComponent<EntityPropertyContainer>();
		props.SetAddProperty("HP", 100u);
		props.SetAddProperty("MaxHP", 100u);
		var heard = new List<string>();
		Assert.True(props.Connect("HP", (id, oldValue, newValue) => heard.Add(id + ":" + oldValue + ">" + newValue)));
		Assert.False(props.Connect("Rage", (id, o, n) => heard.Add("rage")));
		int groupCalls = 0;
		props.CreateObserveGroup(new[] { "HP", "MaxHP" }, changed => groupCalls++);

		props.SetProperty("HP", 60u);
		// Setting the same value again adds nothing to heard, so only real changes notify.
		props.SetProperty("HP", 60u);
		props.SetProperty("MaxHP", 120u);
		// Rage was never added, and it is still absent afterwards, so setting it does not create
		// it.
		props.SetProperty("Rage", 5u);
		UnityPlayer.Step();
		// The second, quiet frame leaves groupCalls at 1: HP and MaxHP changing in one frame emit
		// the group once.
		UnityPlayer.Step();

		Assert.Equal(new[] { "HP:100>60" }, heard.ToArray());
		Assert.Equal(1, groupCalls);
		Assert.Equal(60u, props.GetValueT<uint>("HP", 0u));
		Assert.Null(props.GetPropertyValue("Rage"));
	}

	[Fact]
	public void AiStateTable_StateTransitionsFallBackToGlobal()
	{
		AIStateTable.LoadFromXml(
			"<ai><table id=\"7\" name=\"monster\"><initstate name=\"AS_PATROL\"/>" +
			"<state name=\"AS_PATROL\"><t event=\"AE_ENEMY_INTO_RANGE\" out=\"AS_MV_ENEMY\"/></state>" +
			"<state name=\"AS_MV_ENEMY\"><t event=\"AE_LOSE_ENEMY\" out=\"AS_GO_HOME\"/></state>" +
			"<global><t event=\"AE_DIE\" out=\"AS_DEATH\"/></global></table></ai>");
		AIStateTable table = AIStateTable.GetStateTable(7);

		Assert.Equal(AIStateEnum.AS_PATROL, table.initstate);
		Assert.Equal(AIStateEnum.AS_MV_ENEMY, table.GetNextState(AIStateEnum.AS_PATROL, AIEventEnum.AE_ENEMY_INTO_RANGE));
		Assert.Equal(AIStateEnum.AS_GO_HOME, table.GetNextState(AIStateEnum.AS_MV_ENEMY, AIEventEnum.AE_LOSE_ENEMY));
		// AS_MV_ENEMY has no AE_DIE entry, so the answer comes from the global block.
		Assert.Equal(AIStateEnum.AS_DEATH, table.GetNextState(AIStateEnum.AS_MV_ENEMY, AIEventEnum.AE_DIE));
		// An event that neither the state nor the global block handles gives AS_NULL.
		Assert.Equal(AIStateEnum.AS_NULL, table.GetNextState(AIStateEnum.AS_PATROL, AIEventEnum.AE_LOSE_ENEMY));
		Assert.Null(AIStateTable.GetStateTable(8));
	}

	[Fact]
	public void CircleShape_RayHitsOnlyWithinTheSegment()
	{
		var circle = new CircleShape { Position = new GameLib.Maths.Vector2(5f, 0f), Radius = 1f };
		var ray = new RayCastInput { Point1 = new GameLib.Maths.Vector2(0f, 0f), Point2 = new GameLib.Maths.Vector2(10f, 0f), MaxFraction = 1f };
		var none = new GameLib.Maths.Shapes2D.Transform();
		RayCastOutput hit;

		Assert.True(circle.RayCast(out hit, ref ray, ref none, 0));
		// The segment runs from x=0 to x=10 and meets the circle's edge at x=4, so the fraction is
		// 4/10 = 0.4, with the normal facing back along -X.
		Assert.Equal(0.4f, hit.Fraction, 3);
		Assert.Equal(-1f, hit.Normal.X, 3);

		var shortRay = new RayCastInput { Point1 = ray.Point1, Point2 = new GameLib.Maths.Vector2(3f, 0f), MaxFraction = 1f };
		// This segment ends at x=3, short of the edge at x=4.
		Assert.False(circle.RayCast(out hit, ref shortRay, ref none, 0));
		var passBy = new RayCastInput { Point1 = new GameLib.Maths.Vector2(0f, 2f), Point2 = new GameLib.Maths.Vector2(10f, 2f), MaxFraction = 1f };
		// At y=2 the line passes 2 from the centre, outside radius 1.
		Assert.False(circle.RayCast(out hit, ref passBy, ref none, 0));
	}

	[Fact]
	public void AnimationEventParameters_ReadAndWriteKeyValueText()
	{
		var evt = new AnimationEventStruct { Parameter = "effect=fx_hit|scale=2" };
		Assert.Equal("fx_hit", evt["effect"]);
		// An absent key reads as an empty string.
		Assert.Equal("", evt["missing"]);
		evt["scale"] = "3";
		evt["sound"] = "hit01";
		// A changed key keeps its place, and a new key is added at the end after a '|'.
		Assert.Equal("effect=fx_hit|scale=3|sound=hit01", evt.Parameter);
	}
}
