/*
 * Tests of in-level objects and effects: pooled game sounds, bonus pickup, the collision scrape
 * effect, cached component properties, the sun light, mines, music fades and particle placement.
 * Some tests use the full scene from GameTest.Game; others build a small scene with Engine.Build
 * or Host.Add. Time passes through Engine.Step or Seconds, and results are read from pools,
 * component state and the static hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectTests : GameTest
{
	/// <summary>
	/// Positions count as equal within 0.01 units.
	/// </summary>
	static bool Near(Vector3 expected, Vector3 actual) { return Vector3.Distance(expected, actual) < 0.01f; }

	/// <summary>
	/// Counts spawned explosion clones still in the scene.
	/// </summary>
	static int Explosions() { return Engine.SceneObjects().Count(go => go.name == "Explosion(Clone)"); }

	[Fact]
	public void GameSounds_ShotsAndExplosionsPlayFromTheirPools_NotWhileDisabled()
	{
		Game();
		var audio = AudioController.Instance;
		TankManager.OnTankDidShoot();
		TankManager.OnTankExploded(Levels.player);
		var shot = audio.m_audioShotPull.m_activeObjects.Single().GetComponent<AudioSource>();
		Assert.True(shot.isPlaying && audio.m_audioTankExplosionPull.m_activeObjects.Single().GetComponent<AudioSource>().isPlaying);
		Assert.InRange(shot.pitch, 0.85f, 1.15f);
		audio.enabled = false;
		TankManager.OnTankDidShoot();
		var source = Host.Add<AudioSource>("Source");
		audio.Play(source);
		Assert.Single(audio.m_audioShotPull.m_activeObjects);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void BonusPickup_ThePlayerCollectsIt_TheEnemyDoesNot_AndUncollectedItHidesInTime()
	{
		Game();
		Click("0");
		Bonus picked = null;
		BonusManager.OnPickUpBonus += (bonus, tank) => picked = bonus;
		var shield = Drop("Shield");
		var speed = Drop("Speed");
		bool willDestroy = false;
		shield.OnWillDestroy += bonus => willDestroy = true;
		speed.gameObject.SendMessage("OnTriggerEnter", Body(Levels.currentLevel.tankList[0]));
		shield.gameObject.SendMessage("OnTriggerEnter", Body(Levels.player));
		Assert.Same(shield, picked);
		Assert.Equal(1, InventoryController.Count("Shield"));
		Assert.False(shield.GetComponent<Collider>().enabled);
		Assert.Equal(("Hide", null), (shield.GetComponent<Animator>().state, speed.GetComponent<Animator>().state));
		Seconds(0.6f);
		Assert.True(willDestroy && shield == null && speed != null);
		Seconds(10);
		Assert.True(speed == null);
	}

	/// <summary>
	/// Set by Scraper and used by Contact, so Scraper must run first in each scrape test.
	/// </summary>
	CollisionEffector m_effector;
	Collider m_wall;

	/// <summary>
	/// Builds a pool manager, a "Sparks" pool, an effector that reacts to the "Wall" tag with
	/// volume 0.8, and a wall. It runs 0.3 s and then returns the AudioSource the effector's object
	/// has by then.
	/// </summary>
	AudioSource Scraper()
	{
		Engine.Build(() =>
		{
			Host.Add<PullManager>("PullManager");
			Host.MakePull<ParticleSystem>("Sparks");
			m_effector = Host.Add<CollisionEffector>("Tank");
			m_effector.m_pullName = "Sparks";
			m_effector.m_receiverTagName = "Wall";
			m_effector.m_volume = 0.8f;
			m_wall = Host.Add<Collider>("Wall");
			m_wall.tag = "Wall";
		});
		Seconds(0.3f);
		return m_effector.GetComponent<AudioSource>();
	}

	/// <summary>
	/// Sends a collision with the wall at the given speed along x and five empty contact points.
	/// </summary>
	void Contact(float speed, string message = "OnCollisionStay")
	{
		m_effector.gameObject.SendMessage(message, new Collision { collider = m_wall, relativeVelocity = new Vector3(speed, 0, 0), contacts = new ContactPoint[5] });
	}

	[Fact]
	public void Scrape_FastContactPlaysParticlesAndFadesTheClipUp_ThenOutWhenContactStops()
	{
		var sound = Scraper();
		m_effector.enabled = false;
		Contact(3);
		Assert.True(m_effector.enabled && sound.isPlaying && sound.loop);
		Assert.Equal(4, PullManager.Instance.GetPull("Sparks").m_activeObjects.Count);
		for (int i = 0; i < 6; i++)
		{
			Engine.Step();
			Contact(3);
		}
		Assert.InRange(sound.volume, 0.5f, 0.8f);
		Seconds(0.6f);
		Assert.False(m_effector.enabled || sound.isPlaying);
		Assert.Equal(0, sound.volume);
	}

	[Fact]
	public void Scrape_SlowContactsCountDown_AndLeavingFadesOut()
	{
		var sound = Scraper();
		Contact(3);
		Contact(3);
		Contact(1);
		Engine.Step();
		var volume = sound.volume;
		Contact(3);
		Contact(0, "OnCollisionExit");
		Contact(0, "OnCollisionExit");
		Engine.Step();
		Assert.True(volume > 0 && m_effector.enabled && sound.volume < volume);
	}

	[Fact]
	public void CachedComponents_GiveTheObjectsOwn()
	{
		var tank = Host.Add<Tank>("Tank");
		var go = tank.gameObject;
		Assert.Same(go.transform, tank.transform);
		Assert.Same(go.AddComponent<Renderer>(), tank.renderer);
		Assert.Same(go.AddComponent<Collider>(), tank.collider);
		Assert.Same(go.AddComponent<Animation>(), tank.animation);
		Assert.Same(go.AddComponent<AudioSource>(), tank.audio);
		Assert.Same(go.AddComponent<Rigidbody>(), tank.rigidbody);
	}

	[Fact]
	public void SunLight_TickComputesTheStepsAndAppliesTheCurrentOne()
	{
		var sun = Host.Add<InterpolationSunLight>("Pivot");
		var light = Host.Add<Light>("Sun", sun.transform);
		sun.m_from = new GameObject("From");
		sun.m_to = new GameObject("To");
		sun.m_to.transform.rotation = Quaternion.Euler(90, 0, 0);
		sun.m_sunLightColorInterpolator = new InterpolationColor { m_middle = new Color(1, 0, 0) };
		sun.m_ambientColorInterpolator = new InterpolationColor { m_middle = new Color(0, 1, 0) };
		sun.m_skyColorInterpolator = new InterpolationColor();
		sun.m_sunIntensityInterpolator = new InterpolationFloat { m_middle = 1, m_end = 0.5f };
		sun.m_skyIntensityInterpolator = new InterpolationFloat();
		sun.m_angleSunAfternoon = 60;
		sun.m_iteration = 4;
		sun.m_currentNumIteration = 1;
		sun.m_isCalculate = true;
		Engine.Step();
		Assert.False(sun.m_isCalculate);
		Assert.True(Quaternion.Angle(Quaternion.Euler(22.5f, 0, 0), sun.transform.rotation) < 0.01f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 240, 0), light.transform.localRotation) < 0.01f);
		Assert.Equal((0.5f, new Color(0.5f, 0, 0, 0.5f)), (light.intensity, light.color));
		Assert.Equal(new Color(0, 0.5f, 0, 0.5f), RenderSettings.ambientLight);
		sun.m_currentNumIteration = 3;
		sun.m_isCalculate = true;
		Engine.Step();
		Assert.Equal(0.75f, light.intensity);
	}

	/// <summary>Level 1 loaded; the tanks that explode from here on.</summary>
	List<Tank> Exploded()
	{
		Game();
		Click("0");
		var exploded = new List<Tank>();
		TankManager.OnTankExploded += exploded.Add;
		return exploded;
	}

	[Fact]
	public void Mine_ATanksContactBlowsItUp_AndHurtsTanksNearbyAfterADelay()
	{
		var exploded = Exploded();
		var enemy = Levels.currentLevel.tankList[0];
		var barrier = Levels.currentLevel.m_barriers[0];
		var mine = barrier.transform.GetChild(0).GetComponent<Mine>();
		mine.gameObject.SendMessage("OnTriggerEnter", Body(Levels.player));
		Assert.Equal(20, Levels.player.m_health);
		Assert.False(barrier.activeSelf);
		Assert.Equal(1, Explosions());
		var camera = Camera.main.GetComponent<AudioSource>();
		Assert.True(camera.isPlaying && camera.clip.name == "boom");
		Assert.Equal(80, enemy.m_health);
		Seconds(0.2f);
		Assert.Equal((40, 20), (enemy.m_health, Levels.player.m_health));
		Levels.RetryLevel();
		Levels.player.transform.position = new Vector3(4, 0, 0);
		mine.Explode();
		Seconds(0.2f);
		Assert.Equal(new[] { Levels.player }, exploded);
	}

	[Fact]
	public void Mine_BulletsSetItOff_ItChainsToMinesInReach_AndExplodesOnceUntilEnabledAgain()
	{
		var exploded = Exploded();
		var barriers = Levels.currentLevel.m_barriers;
		barriers[1].transform.position = new Vector3(5, 0, 0);
		var mine = barriers[0].transform.GetChild(0).GetComponent<Mine>();
		var bullet = Host.Add<Collider>("Bullet");
		bullet.gameObject.layer = LayerMask.NameToLayer("Bullet");
		mine.gameObject.SendMessage("OnTriggerEnter", bullet);
		mine.Explode();
		Assert.False(bullet.gameObject.activeSelf);
		Assert.Equal(1, Explosions());
		Seconds(0.4f);
		Assert.False(barriers[1].activeSelf);
		Assert.Equal(2, Explosions());
		Assert.Equal(new[] { Levels.currentLevel.tankList[0] }, exploded);
		Levels.currentLevel.tankList[0].Damage(40, null);
		Assert.Single(exploded);
		barriers[0].SetActive(true);
		mine.Explode();
		Assert.Equal(3, Explosions());
	}

	[Fact]
	public void Music_FadesBetweenMenuAndGameClips_AndOnlyQueuesWhileDisabled()
	{
		Game();
		var music = MusicController.Instance;
		var source = music.GetComponent<AudioSource>();
		Seconds(0.6f);
		Assert.True(source.isPlaying);
		Assert.Equal(("menu", 1f), (source.clip.name, source.volume));
		GUIManager.OnEnterGame();
		Seconds(0.6f);
		Assert.Equal("ingame", source.clip.name);
		Seconds(0.6f);
		Assert.Equal(1f, source.volume);
		music.enabled = false;
		Assert.False(source.isPlaying);
		GUIManager.OnExitGame();
		Seconds(0.6f);
		Assert.Equal("ingame", source.clip.name);
		music.enabled = true;
		Assert.True(source.isPlaying && source.clip.name == "menu");
	}

	[Fact]
	public void Particles_PickupMovesTowardTheCamera_SmokeRisesAlongTheTank()
	{
		Game();
		var particles = Host.Find("ParticleController").GetComponent<ParticleController>();
		BonusManager.OnPickUpBonus(Drop("Shield"), null);
		var pickup = particles.m_pickUpBonusPull.m_activeObjects.Single();
		Assert.True(pickup.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Near(new Vector3(0, 1.414f, -1.414f), pickup.transform.position));
		var tank = Levels.player.transform;
		tank.position = new Vector3(5, 0, 0);
		tank.rotation = Quaternion.Euler(0, 0, 90);
		TankManager.OnTankWillMoveUnderground(Levels.player);
		var smoke = particles.m_tankSmokePull.m_activeObjects.Single().transform;
		Assert.True(Near(new Vector3(3.5f, 0, 0), smoke.position));
		Assert.True(Quaternion.Angle(tank.rotation, smoke.rotation) < 0.01f);
	}

	[Fact]
	public void ParticleProvider_PlacesByEachOrientationAndPlaysWithChildren()
	{
		ParticleProvider provider = null;
		Engine.Build(() =>
		{
			Host.Add<PullManager>("PullManager");
			Host.Add<ParticleSystem>("Child", Host.MakePull<ParticleSystem>("Fire").m_prefab.transform);
			provider = Host.Add<ParticleProvider>("Provider");
			provider.m_pullName = "Fire";
			provider.m_isAttachToTarget = true;
			provider.m_position = new Vector3(0, 3, 4);
			provider.m_rotation = new Vector3(0, 90, 0);
			var camera = Host.Add<Camera>("Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(10, 0, -10);
		});
		var target = new GameObject("Target").transform;
		target.position = new Vector3(10, 0, 0);
		target.rotation = Quaternion.Euler(0, 90, 0);
		var expected = new[] { new Vector3(10, 0, 0), new Vector3(14, 3, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 3, 4), new Vector3(10, 0, -5) };
		var yaws = new[] { 90, 180, 90, 0, 0, 0 };
		for (int i = 0; i < 6; i++)
		{
			provider.m_orientationType = (ParticleProvider.OrientationType)i;
			var particle = provider.PlayToTarget(target).transform;
			Assert.Same(target, particle.parent);
			Assert.True(Near(expected[i], particle.position), provider.m_orientationType.ToString());
			Assert.True(Quaternion.Angle(Quaternion.Euler(0, yaws[i], 0), particle.rotation) < 0.01f, provider.m_orientationType.ToString());
			Assert.True(particle.GetComponent<ParticleSystem>().isPlaying && particle.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
		}
	}
}
