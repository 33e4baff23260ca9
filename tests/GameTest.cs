using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ChartboostSDK;
using StartApp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, the game's static state as at load, and its own prefs file.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected static readonly DailyServer Server = new DailyServer();
	readonly StringWriter m_log = new StringWriter();
	readonly TextWriter m_out = Console.Out;
	readonly string m_prefs = Path.GetTempFileName();

	// The game's static fields as at load; objects among them are made anew.
	static readonly Dictionary<FieldInfo, object> s_initial = typeof(LevelManager).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<'))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));

	protected GameTest()
	{
		Console.SetOut(m_log);
		Server.shift = 0;
		NewLaunch();
	}

	public void Dispose()
	{
		Console.SetOut(m_out);
		Engine.Reset();
		File.Delete(m_prefs);
	}

	protected string Log { get { return m_log.ToString(); } }

	/// <summary>A new launch of the game: nothing of the last one is left but its prefs file.</summary>
	protected void NewLaunch()
	{
		Engine.Reset();
		PlayerPrefs.path = m_prefs;
		foreach (var field in s_initial)
		{
			var value = field.Value;
			field.Key.SetValue(null, value == null || value is System.Delegate || value is string || value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType()));
		}
		Chartboost.requests.Clear();
		Chartboost.didCompleteRewardedVideo = (location, reward) => { };
		MobFox.requests.Clear();
		StartAppWrapper.requests.Clear();
		AppsFlyer.events.Clear();
		Social.Active = null;
	}

	protected void Relaunch()
	{
		Application.Quit();
		NewLaunch();
	}

	/// <summary>The game's scene, as the example builds it, after its first frame.</summary>
	protected void Game()
	{
		Host.Setup(Server.url);
		Engine.LoadScene(1);
		Engine.Step();
	}

	protected static LevelManager Levels { get { return LevelManager.instance; } }

	/// <summary>Clicks a level button and runs the frame that removes the old level.</summary>
	protected static void Click(string levelButton)
	{
		Host.Find(levelButton).SendMessage("OnClick");
		Engine.Step();
	}

	protected static Collider Body(Tank tank)
	{
		return tank.transform.GetChild(0).GetComponent<Collider>();
	}

	protected static Bonus Drop(string bonusName)
	{
		var bonus = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Bonuses/" + bonusName)).GetComponent<Bonus>();
		bonus.name = bonusName;
		return bonus;
	}

	protected static KeyValuePair<string, T> Pair<T>(string key, T value)
	{
		return new KeyValuePair<string, T>(key, value);
	}

	protected static bool StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 400 && !done(); i++)
		{
			Engine.Step();
			Thread.Sleep(5);
		}
		return done();
	}

	protected static void Seconds(float seconds)
	{
		Engine.Step((int)Math.Ceiling(seconds / Engine.DeltaTime));
	}
}
