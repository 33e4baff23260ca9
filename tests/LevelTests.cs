/*
 * Tests of LevelManager's level flow in the scene that GameTest.Game builds. They cover menu
 * locking by completed count and mode, loading a level by button, winning a wave, and next, retry
 * and reset. They also cover stars and survival progress kept across a relaunch, the bullet hook,
 * a scene loader and timed bonus drops. Most tests drive the game's static hooks and Engine.Step,
 * then check scene objects and the requests recorded by the ad, Play Games and AppsFlyer classes.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Checks the first three level buttons. Indexes below open lose their lock sprite and get an
	/// enabled collider, and their stars show only when starsShown; with open 2, index 2 stays
	/// locked.
	/// </summary>
	static void AssertMenu(int open, bool starsShown)
	{
		for (int i = 0; i < 3; i++)
		{
			var level = Levels.availableLevels[i];
			Assert.Equal(i >= open, level.lockedSprite.gameObject.activeSelf);
			Assert.Equal(i < open, level.lockedSprite.transform.parent.GetComponent<Collider>().enabled);
			Assert.All(level.stars, star => Assert.Equal(starsShown && i < open, star.gameObject.activeSelf));
		}
	}

	[Fact]
	public void Menu_OpensTheLevelsBelowTheCompletedCount_InEachMode()
	{
		Game();
		var hooks = "";
		InventorySwitcher.OnCampaignMode += () => hooks += "C";
		InventorySwitcher.OnSurvivalMode += () => hooks += "S";
		LevelManager.OnSelectMode += () => hooks += "M";
		var inventory = Host.Add<UIButtonMessage>("Inventory");
		Levels.currentCompleteCompaignLevel = 2;
		Levels.SetCurrentPlayMode("Campain", inventory);
		Levels.PrepareToSelectLevel();
		Assert.Equal("", inventory.functionName);
		AssertMenu(2, true);
		Levels.SelectedLevelNumber = 2;
		Levels.SetCurrentPlayMode("Survival", inventory);
		Levels.PrepareToSelectLevel();
		Assert.Equal("InventoryActivity", inventory.functionName);
		AssertMenu(2, false);
		Assert.Equal((0, "CMSM"), (Levels.SelectedLevelNumber, hooks));
	}

	[Fact]
	public void LoadLevel_ButtonBringsInTheLevelItsWaveAndThePlayer()
	{
		Game();
		int selected = 0;
		GUIManager.OnSelectLevel += () => selected++;
		Click("0");
		Assert.Empty(LightmapSettings.lightmaps);
		Engine.AddResource("Locations/Location1/LightmapNear-0", new Texture2D());
		Levels.currentPlayMode = PlayMode.Survival;
		Levels.SurviveProgress[1] = 2;
		Click("1");
		var level = Levels.transform.GetChild(0);
		Assert.Equal((2, 1, "Location1", 1), (selected, Levels.transform.childCount, level.name, Levels.SelectedLevelNumber));
		Assert.Equal(Vector3.zero, level.localPosition);
		Assert.Single(LightmapSettings.lightmaps);
		Assert.Equal(1, Levels.SurvivalLevelProgress);
		Assert.Equal("Tank 2(Clone)", Levels.currentLevel.tanks.transform.GetChild(0).name);
		var tanks = Levels.currentLevel.tankList;
		Assert.Equal(2, tanks.Count);
		Assert.StartsWith("EnemyA", tanks[0].name);
		Assert.NotEqual("EnemyA", tanks[0].name);
		Assert.Equal(new Vector3(20, 0, 0), tanks[1].transform.position);
		Assert.Equal(new Vector3(-20, 0, 0), Levels.player.transform.position);
	}

	/// <summary>
	/// Deals 80 to every enemy, which the win test shows is enough to finish each one. It walks a
	/// copy, so the loop still works if a kill removes the tank from tankList.
	/// </summary>
	static void WinWave()
	{
		foreach (var tank in Levels.currentLevel.tankList.ToArray()) tank.Damage(80, null);
	}

	[Fact]
	public void Win_TheLastEnemyRewardsTracksAndOpensTheNextLevel()
	{
		Game();
		Click("0");
		int wins = 0;
		LevelManager.OnWin += () => wins++;
		Levels.currentLevel.tankList[0].Damage(80, null);
		Assert.Equal(0, wins);
		Levels.currentLevel.tankList[1].Damage(80, null);
		Levels.player.Damage(100, null);
		Assert.Equal(1, wins);
		Assert.Equal("interstitial at Home Screen", Chartboost.requests.Single());
		Assert.Equal("achievement_level_1", PlayGamesPlatform.Instance.progress.Single().Key);
		Assert.Equal(Pair("Campaign", "level_1_mode_Campaign_complete"), AppsFlyer.events.Single());
		Assert.Equal(2, Levels.currentCompleteCompaignLevel);
	}

	[Fact]
	public void Win_BelowTheFurthestLevelOpensNothing_AndSurvivalTracksThePlayedLevel()
	{
		Game();
		Levels.currentCompleteCompaignLevel = 3;
		Click("0");
		WinWave();
		Assert.Equal(3, Levels.currentCompleteCompaignLevel);
		Levels.currentPlayMode = PlayMode.Survival;
		Levels.currentPlayedSurviveLevel = 2;
		Click("1");
		WinWave();
		Assert.Equal(Pair("Survival", "level_2_mode_Survival_complete"), AppsFlyer.events.Last());
		Assert.Equal(3, Levels.currentCompleteCompaignLevel);
	}

	/// <summary>
	/// The step lets the frame remove the level that the previous call replaced, so child 0 is the
	/// new one.
	/// </summary>
	static (string, int) Current()
	{
		Engine.Step();
		return (Levels.transform.GetChild(0).name, Levels.currentCompleteCompaignLevel);
	}

	[Fact]
	public void AfterAGame_NextRetryAndResetMoveThroughLevelsAndWaves()
	{
		Game();
		Levels.currentCompleteCompaignLevel = 2;
		Click("0");
		Levels.NextCompaignLevel();
		Assert.Equal(("Location1", 2), Current());
		Levels.NextCompaignLevel();
		Assert.Equal(("Location2", 3), Current());
		WinWave();
		Levels.NextCompaignLevel();
		Assert.Equal(("Location2", 3), Current());

		Levels.currentPlayMode = PlayMode.Survival;
		Levels.SurviveProgress[2] = 1;
		Levels.NextSurvivalLevel();
		Assert.Equal((2, "Tank 2(Clone)"), (Levels.CurrentWave, Levels.currentLevel.tanks.transform.GetChild(0).name));
		Engine.AddResource("TankWaves/Tank 29", Resources.Load("TankWaves/Tank 0"));
		Levels.SurviveProgress[2] = 29;
		Levels.NextSurvivalLevel();
		Assert.Equal(29, Levels.CurrentWave);

		int retries = 0;
		LevelManager.OnRetry += () => retries++;
		var barrier = Levels.currentLevel.m_barriers[0];
		barrier.SetActive(false);
		var oldTank = Levels.currentLevel.tankList[0];
		Levels.RetryLevel();
		Assert.True(barrier.activeSelf && oldTank == null);
		Assert.Equal((1, 2), (retries, Levels.currentLevel.tankList.Count));

		Levels.ResetSurviveProgress();
		Assert.All(Levels.SurviveProgress.Values, wave => Assert.Equal(0, wave));
		Assert.Equal(0, Levels.SelectedLevelNumber);
	}

	/// <summary>
	/// Makes one UISlider per value for OnFillStars.
	/// </summary>
	static List<UISlider> Sliders(params float[] values)
	{
		return values.Select(value =>
		{
			var slider = Host.Add<UISlider>("Slider");
			slider.value = value;
			return slider;
		}).ToList();
	}

	[Fact]
	public void Stars_KeepTheBest_AndSurvivalFlagsLastToTheNextLaunch()
	{
		Game();
		Levels.currentPlayMode = PlayMode.Survival;
		Click("1");
		LevelManager.OnFillStars(Sliders(1, 0.5f, 0));
		LevelManager.OnFillStars(Sliders(0.5f, 0.9f, 0.2f));
		Assert.Equal(new[] { 1, 2 }, Levels.GetCurrentStars());
		Assert.Equal(2.1f, Levels.CampaignProgress()[1], 3);
		Assert.Equal(new[] { 0, 0 }, Levels.CheckSurvicalProgress);
		Levels.SurviveProgress[2] = 4;
		Assert.Equal(new[] { 2, 4 }, Levels.CheckSurvicalProgress);
		Assert.Equal(0, Levels.CurrentWave);
		SaveSystem.Save();
		Relaunch();
		Game();
		Assert.Equal(1, Levels.SurvivalLevelProgress);
	}

	[Fact]
	public void BulletType_HookSetsThePlayersBullet()
	{
		Game();
		LevelManager.OnChangeTankBullet("Rocket");
		Assert.Equal("Rocket", Levels.player.BulletParamName);
	}

	[Fact]
	public void SceneLoader_LoadsTheSceneOfItsIndex_AndKeepsTheSceneForOneNotInTheBuild()
	{
		Engine.RegisterScene(0, () => Host.Add<LoadScene>("LoadScene").m_indexScene = 2);
		Engine.RegisterScene(2, () => Host.Add<LoadScene>("Loader").m_indexScene = 7);
		Engine.LoadScene(0);
		Engine.Step(3);
		Assert.Null(GameObject.Find("LoadScene"));
		Assert.NotNull(GameObject.Find("Loader"));
		Assert.Contains("Error: scene 7", Log);
	}

	static Bonus[] Bonuses()
	{
		return (Bonus[])Object.FindObjectsOfType(typeof(Bonus));
	}

	[Fact]
	public void BonusDrops_EachPeriodUntilPointsOrPrefabsRunOut_AndStopAtTheEnd()
	{
		Game();
		Levels.currentPlayMode = PlayMode.SINGLE_PLAYER;
		Click("0");
		BonusManager.Instance.m_dropTimer.m_period = 0.5f;
		LevelManager.OnStartGame();
		Assert.False(DailyBonus.IsCanShow);
		Engine.Step();
		Assert.Single(Bonuses());
		Seconds(0.6f);
		Assert.Equal(2, Bonuses().Length);
		Seconds(1);
		var bonuses = Bonuses();
		Assert.Equal(2, bonuses.Length);
		Assert.NotEqual(bonuses[0].name, bonuses[1].name);
		Assert.NotEqual(bonuses[0].transform.position, bonuses[1].transform.position);
		bonuses[0].Hide();
		Seconds(1.2f);
		Assert.True(bonuses[0] == null);
		Assert.Equal(2, Bonuses().Length);
		LevelManager.OnFinishGame();
		Assert.True(DailyBonus.IsCanShow);
		Assert.False(BonusManager.Instance.enabled);
		Assert.All(Bonuses(), bonus => Assert.Equal("Hide", bonus.GetComponent<Animator>().state));
	}
}
