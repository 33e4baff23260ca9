/*
 * Tests level-tool and runtime-helper components by building objects with Host, advancing frames
 * with Engine.Step or Engine.Build, and then asserting on the resulting state. The facts cover
 * light preparation on a location prefab, object pools and their manager, placeholder tank
 * replacement, static batching, a period timer and a trigger wall.
 */
using UnityEngine;
using Xunit;

public class ToolTests : GameTest
{
	[Fact]
	public void LocationPrefab_SaveTurnsLightsOffAndLimitsSunAndMoon_BakeLightsEverything()
	{
		var location = Host.Add<PrepareLocationPrefab>("Location");
		var lights = Host.Point("Lights", location.transform, 0).gameObject;
		var sun = Host.Add<Light>("SunLight", lights.transform);
		var moon = Host.Add<Light>("MoonLight", sun.transform);
		moon.gameObject.SetActive(false);
		location.m_prepareToSavePrefab = true;
		Engine.Step();
		int mask = 0;
		// The expected mask has one bit per layer that the lights should still affect, joined with
		// OR. The later value -1 has every bit set, so it covers every layer.
		foreach (var layer in new[] { "Tank", "Bullet", "Barrier", "BarrierShot" }) mask |= 1 << LayerMask.NameToLayer(layer);
		Assert.Equal((false, mask, mask), (lights.activeSelf, sun.cullingMask, moon.cullingMask));
		location.m_prepareToBakeLightmaps = true;
		Engine.Step();
		Assert.Equal((true, -1, -1), (lights.activeSelf, sun.cullingMask, moon.cullingMask));
	}

	[Fact]
	public void Pools_AdoptChildrenMakeCopiesGrowWhenEmpty_AndTheManagerFindsThemByName()
	{
		Pull pull = null, unnamed = null;
		Engine.Build(() =>
		{
			pull = Host.MakePull<AudioSource>("Sounds");
			Host.Add<AudioSource>("Adopted", pull.transform);
			unnamed = Host.MakePull<AudioSource>("Smoke");
			unnamed.m_pullName = "";
		});
		// The adopted child is counted together with the copies the pull makes itself, and every
		// pooled object starts inactive.
		Assert.Equal(3, pull.m_unusedOjects.Count);
		Assert.All(pull.m_unusedOjects, pulled => Assert.False(pulled.gameObject.activeSelf));
		var first = pull.Pop();
		Assert.True(first.gameObject.activeSelf && first.MyPull == pull);
		Assert.Null(pull.Pop(2));
		pull.Pop();
		pull.Pop();
		pull.Pop();
		// The fourth Pop found the unused list empty, so the pool made a new object instead of
		// failing, giving four active objects and four children.
		Assert.Equal((4, 4), (pull.m_activeObjects.Count, pull.transform.childCount));
		pull.Push(first.gameObject);
		Assert.False(first.gameObject.activeSelf);
		Assert.Contains(first, pull.m_unusedOjects);
		var manager = PullManager.Instance;
		Assert.Same(pull, manager.GetPull("Sounds"));
		// A pull whose name field was emptied is still found under its GameObject name.
		Assert.Same(unnamed, manager.GetPull("Smoke"));
		Assert.Null(manager.GetPull("Sparks"));
		// An unknown name returns null and writes this message to the log.
		Assert.Contains("Not find pull with name: Sparks", Log);
		var added = Host.MakePull<AudioSource>("Added");
		manager.AddPull(added);
		added.Pop();
		manager.PullObjectsInAllPulls();
		// PullObjectsInAllPulls returns every active object to its pool in every registered pull,
		// including a pull added after startup: 4 active becomes 4 unused.
		Assert.Equal((0, 4, 0), (pull.m_activeObjects.Count, pull.m_unusedOjects.Count, added.m_activeObjects.Count));
		pull.Remove(first);
		// Remove takes the object off the unused list, so 4 becomes 3.
		Assert.Equal(3, pull.m_unusedOjects.Count);
		pull.Generate(1);
		Engine.Step();
		// Generate(1) with three unused objects leaves only one, and the frame step is needed
		// before the destroyed children leave the hierarchy.
		Assert.Equal((1, 2), (pull.m_unusedOjects.Count, pull.transform.childCount));
		pull.Clear();
		Assert.Empty(pull.m_unusedOjects);
	}

	[Fact]
	public void ReplaceTankPrefabs_SwapsPlaceholdersForPrefabsInPlace()
	{
		Engine.AddResource("Tanks/Player", Host.Asset<Tank>("Player").gameObject);
		Engine.AddResource("Tanks/Enemies/Heavy", Host.Asset<Tank>("Heavy").gameObject);
		var replacer = Host.Add<ReplaceTankPrefabs>("Tanks");
		var player = Host.Point("Player", replacer.transform, 0);
		player.tag = "PlayerTank";
		var heavy = Host.Point("Heavy", replacer.transform, 5);
		heavy.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Step();
		// The replacer switches itself off after running, and re-enabling it makes it run once
		// more.
		Assert.False(replacer.enabled);
		replacer.enabled = true;
		Engine.Step();
		var first = replacer.transform.GetChild(0);
		var second = replacer.transform.GetChild(1);
		Assert.Equal((false, 2, "Player", "Heavy"), (replacer.enabled, replacer.transform.childCount, first.name, second.name));
		// Each placeholder is destroyed, and each replacement keeps the placeholder's name, child
		// order, position and rotation.
		Assert.True(player == null && first.GetComponent<Tank>() != null && second.GetComponent<Tank>() != null);
		Assert.Equal(new Vector3(5, 0, 0), second.position);
		Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(0, 90, 0), second.rotation));
	}

	[Fact]
	public void StaticBatching_CombinesItsObjectAtStart()
	{
		var combine = Host.Add<StaticBatchCombine>("Static");
		// After three frames there is still only one root, so combining happens once at start and
		// is not repeated each frame.
		Engine.Step(3);
		Assert.Single(StaticBatchingUtility.roots, combine.gameObject);
	}

	[Fact]
	public void Timer_FiresOncePerElapsedPeriod_AndPicksARandomPeriodWhenItHasAMax()
	{
		int fired = 0;
		var timer = new Timer(1) { OnElapsed = () => fired++ };
		// Although 2.5 seconds covers two periods, a single Update fires at most once.
		timer.Update(2.5f);
		Assert.Equal(1, fired);
		timer.Update(0.9f);
		// Reset clears the 0.9 seconds gathered so far, so 0.2 does not fire, and the next 0.8
		// reaches exactly 1.0 and fires.
		timer.Reset();
		timer.Update(0.2f);
		Assert.Equal(1, fired);
		timer.Update(0.8f);
		Assert.Equal((2, 1f), (fired, timer.m_period));
		// With a maximum given, the period is re-picked within [2, 3] after it elapses.
		var random = new Timer(1, 2, 3);
		random.Update(1);
		Assert.InRange(random.m_period, 2, 3);
	}

	[Fact]
	public void Wall_LetsTanksThroughAndStopsBullets()
	{
		var wall = Host.Add<Collider>("Wall");
		wall.gameObject.AddComponent<Wall>();
		var tank = Host.Add<Collider>("Tank");
		tank.gameObject.layer = LayerMask.NameToLayer("Tank");
		var bullet = Host.Add<Collider>("Bullet");
		bullet.gameObject.layer = LayerMask.NameToLayer("Bullet");
		// SendMessage calls the trigger handler directly, without physics. The tank's collision is
		// ignored and the tank stays active, while the bullet is deactivated.
		wall.gameObject.SendMessage("OnTriggerEnter", tank);
		wall.gameObject.SendMessage("OnTriggerEnter", bullet);
		Assert.True(Physics.GetIgnoreCollision(wall, tank) && tank.gameObject.activeSelf);
		Assert.False(Physics.GetIgnoreCollision(wall, bullet) || bullet.gameObject.activeSelf);
	}
}
