/*
 * Tests of the game's service hookups: Play Games achievements across launches, ad networks and
 * rewards, Flurry, AppsFlyer, the daily bonus fetched from GameTest's DailyServer, and Google Play
 * calls while signed in or out. Results are read from the requests and events each service class
 * records, from PlayerMoney, and from the captured log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Analytics;
using ChartboostSDK;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using StartApp;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	[Fact]
	public void Achievements_ReportedWhileSignedIn_AndCountsGoOnInTheNextLaunch()
	{
		Game();
		AchievementController.Instance.SetLevel(2);
		AchievementController.Instance.AdjustGamesCount();
		Assert.Equal(new[] { Pair("achievement_level_2", 100.0) }, PlayGamesPlatform.Instance.progress);
		NewLaunch();
		Game();
		AchievementController.Instance.AdjustGamesCount();
		Relaunch();
		Game();
		AchievementController.Instance.AdjustGamesCount();
		Assert.Equal(new[] { Pair("achievement_games_3", 100.0) }, PlayGamesPlatform.Instance.progress);
	}

	[Fact]
	public void Ads_AlternateNetworksByLaunch_AndPayRewardsOnlyWhileEnabled()
	{
		Game();
		Assert.Equal(new[] { "request mobfox-key", "show" }, MobFox.requests);
		Assert.Equal(new[] { "init", "load" }, StartAppWrapper.requests);
		var money = PlayerMoney.Money;
		Chartboost.didCompleteRewardedVideo(CBLocation.HomeScreen, 50);
		Assert.Equal(money + 50, PlayerMoney.Money);
		AdsController.Instance.enabled = false;
		Chartboost.didCompleteRewardedVideo(CBLocation.HomeScreen, 50);
		Assert.Equal(money + 50, PlayerMoney.Money);
		AdsController.Instance.ShowAds();
		AdsController.Instance.ShowRewarded();
		AdsController.Instance.ShowMoreApps();
		Assert.Equal(new[] { "interstitial at Home Screen", "rewarded video at Home Screen", "more apps at Home Screen" }, Chartboost.requests);
		Relaunch();
		Game();
		Assert.Equal(new[] { "request mobfox-key" }, MobFox.requests);
		Assert.Equal(new[] { "init", "load", "show", "load" }, StartAppWrapper.requests);
		NewLaunch();
		Game();
		Assert.Equal(new[] { "request mobfox-key", "show" }, MobFox.requests);
	}

	[Fact]
	public void Analytics_StartsAFlurrySessionWithLoggingOnBothPlatforms()
	{
		Flurry.Instance.StartSession(null, null);
		Game();
		Assert.True(FlurryAndroid.logEnabled && FlurryIOS.debugLogEnabled);
		Assert.Equal("ios_api_key / flurry-android-key", Flurry.Instance.iosKey + " / " + Flurry.Instance.androidKey);
	}

	[Fact]
	public void Attribution_SetsUpAppsFlyer_AndTracksOnlyTrackingLevels()
	{
		AppsFlyer.devKey = null;
		Game();
		Assert.Equal(("appsflyer-key", "com.example.tanks", true), (AppsFlyer.devKey, AppsFlyer.appId, AppsFlyer.isDebug));
		Assert.Contains("got conversion data = {\"af_status\":\"Organic\"", Log);
		AppsFlyerController.Instance.TrackLevel("Survival", "2");
		AppsFlyerController.Instance.TrackLevel("Survival", "7");
		AppsFlyerController.Instance.TrackEvent("open_shop");
		Assert.Equal(new[] { Pair("Survival", "level_2_mode_Survival_complete"), Pair("open_shop", "open_shop") }, AppsFlyer.events);
	}

	/// <summary>
	/// Made on the first Fetch and reused by later ones in the same test.
	/// </summary>
	GameObject m_panel;
	List<UISprite> m_days;

	/// <summary>A DailyBonus that asks the server for today plus shift, once it has answered.</summary>
	DailyBonus Fetch(int shift, string url = null)
	{
		Server.shift = shift;
		var answers = Regex.Matches(Log, "Current Day|ERROR").Count;
		DailyBonus daily = null;
		Engine.Build(() =>
		{
			if (m_panel == null)
			{
				m_panel = new GameObject("Panel");
				m_days = Enumerable.Range(0, 5).Select(i => Host.Add<UISprite>("Day", m_panel.transform)).ToList();
			}
			daily = Host.Add<DailyBonus>("DailyBonus");
			daily.panel = m_panel;
			daily.sprites = m_days;
			daily.url = url ?? Server.url;
		});
		Assert.True(StepUntil(() => Regex.Matches(Log, "Current Day|ERROR").Count > answers), Log);
		return daily;
	}

	[Fact]
	public void DailyBonus_PaysANewFirstDayAndTheNextDayInARow()
	{
		int guiLayerOff = 0;
		GUIManager.OnDisableGUILayer += () => guiLayerOff++;
		Fetch(0);
		Assert.Equal((100, 1), (PlayerMoney.Money, guiLayerOff));
		Assert.Equal("daily_plane_active", m_days[0].spriteName);
		Assert.True(StepUntil(() => m_panel.transform.localPosition.Equals(Vector3.zero)));
		var daily = Fetch(1);
		Assert.Equal(300, PlayerMoney.Money);
		Assert.Equal("daily_plane_active", m_days[1].spriteName);
		daily.gameObject.SendMessage("Continue");
		Assert.True(StepUntil(() => m_panel.transform.localPosition.Equals(new Vector3(0, 1000, 0))));
	}

	[Fact]
	public void DailyBonus_StreakRules()
	{
		DailyBonus.IsCanShow = false;
		Fetch(0);
		Assert.Equal(0, PlayerMoney.Money);
		DailyBonus.IsCanShow = true;
		Engine.Step();
		Assert.Equal(100, PlayerMoney.Money);
		Fetch(1);
		Fetch(1);
		Assert.Equal(300, PlayerMoney.Money);
		Fetch(3);
		Assert.Equal((400, 1), (PlayerMoney.Money, DailyBonus.dailyBonus.Index));
		Fetch(2);
		Assert.Equal((500, 1), (PlayerMoney.Money, DailyBonus.dailyBonus.Index));
		foreach (var day in new[] { 3, 4, 5, 6 }) Fetch(day);
		Assert.Equal((1900, 5), (PlayerMoney.Money, DailyBonus.dailyBonus.Index));
		Fetch(7);
		Assert.Equal((2000, 1), (PlayerMoney.Money, DailyBonus.dailyBonus.Index));
		Fetch(8, "http://127.0.0.1:1/day/");
		Assert.EndsWith("ERROR", Log.Trim());
		Assert.Equal(2000, PlayerMoney.Money);
	}

	[Fact]
	public void GooglePlay_SignedInCallsReachPlayGames_AndScreensAreTracked()
	{
		Game();
		var play = GooglePlayController.Instance;
		play.ReportProgress("progress", 50);
		play.ReportScore(10);
		play.IncrementAchievement("increment", 2);
		play.OpenAchievements();
		play.OpenLeaderbords();
		play.OpenMoreApps();
		var games = PlayGamesPlatform.Instance;
		Assert.Equal((Pair("progress", 50.0), Pair("leaderboard", 10L), Pair("increment", 2)), (games.progress.Single(), games.scores.Single(), games.increments.Single()));
		Assert.Equal(new[] { "achievements", "leaderboard" }, games.screensShown);
		Assert.Equal(new[] { "open_achievements", "open_leaderbords", "open_more_apps" }, AppsFlyer.events.Select(e => e.Key));
		Assert.Equal("more apps at Home Screen", Chartboost.requests.Single());
	}

	[Fact]
	public void GooglePlay_SignedOutCallsAreDropped_AndAnIncrementSignsIn()
	{
		Game();
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration());
		var games = PlayGamesPlatform.Activate();
		var play = GooglePlayController.Instance;
		play.ReportProgress("progress", 50);
		play.ReportScore(10);
		play.OpenAchievements();
		play.OpenLeaderbords();
		AchievementController.Instance.SetLevel(1);
		play.IncrementAchievement("increment", 2);
		Assert.Equal(0, games.progress.Count + games.scores.Count + games.increments.Count + games.screensShown.Count + AppsFlyer.events.Count);
		Assert.True(Social.localUser.authenticated);
		play.OpenMoreApps();
		Assert.Single(AppsFlyer.events);
	}
}
