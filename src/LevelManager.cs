/*
 * Drives level flow for a tank game in two play modes, campaign and survival. Static events carry
 * requests and outcomes, and Awake subscribes this object's own handlers to several of them.
 * Loading a level destroys the previous level child, instantiates the location prefab from
 * Resources, applies its lightmaps, then raises OnLoadTank, which spawns a tank wave and counts
 * its enemies. Each enemy explosion lowers that count until it reaches zero and OnWin fires, which
 * may open the next campaign level. Survival waves per level are kept in one dictionary and played
 * levels in another, and the latter is written to SaveSystem when it is about to save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelManager : Singleton<LevelManager>
{
	/// <summary>
	/// Static events shared across the game. Awake hooks LoadTank, ChangeTankBulletType, FillStars
	/// and Win onto four of them, and calls in this class that invoke OnLoadTank directly rely on
	/// that subscription.
	/// </summary>
	public static System.Action OnLoadLevel;
	public static System.Action<string> OnLoadTank;
	public static System.Action<string> OnChangeTankBullet;
	public static System.Action OnSelectMode;
	public static System.Action OnWin;
	public static System.Action OnLose;
	public static System.Action OnStartGame;
	public static System.Action OnFinishGame;
	public static System.Action OnRetry;
	public static System.Action<List<UISlider>> OnFillStars;

	/// <summary>
	/// Set in Awake, and read by RetryLevel to reach the current level.
	/// </summary>
	public static LevelManager instance = null;
	/// <summary>
	/// DestroyTank increments this for every enemy tank destroyed.
	/// </summary>
	public static int TankDestroyed { get; set; }

	public List<MenuAvailableLevel> availableLevels = new List<MenuAvailableLevel>();
	public Tank player = null;

	/// <summary>
	/// Starts at 1, so only the first campaign level is open at first.
	/// </summary>
	public int currentCompleteCompaignLevel = 1;
	public PlayMode currentPlayMode;
	/// <summary>
	/// Only read when Win reports a survival level to tracking.
	/// </summary>
	public int currentPlayedSurviveLevel = 0;
	public int SelectedLevelNumber {
		get {  return selectedLevelNumber; }
		set { selectedLevelNumber = value; }
	}

	private int selectedLevelNumber;
	private int currentEnemyCount;

	/// <summary>
	/// Highest wave number that NextSurvivalLevel will advance a survival level to.
	/// </summary>
	private int seasonLevelCount = 29;
	private string pathToLevel = "Levels/Location";
	private string pathToTankWaves = "TankWaves/Tank ";
	/// <summary>
	/// Maps a survival level index to its current wave number, and GetPathTo uses that wave to pick
	/// the prefab.
	/// </summary>
	private Dictionary<int, int> surviveProgress = new Dictionary<int, int>();
	/// <summary>
	/// Maps a level index to 1 once that level was loaded in survival mode, else 0. It is persisted
	/// under "lvlSurvive" keys.
	/// </summary>
	private Dictionary<int, int> surviveLevelProgress = new Dictionary<int, int>();

	public Dictionary<int, int> SurviveProgress {
		get { return surviveProgress; }
		set { surviveProgress = value; }
	}

	/// <summary>
	/// Maps each available level index to the sum of its star slider values, so sliders at 1, 1 and
	/// 0.5 give 2.5.
	/// </summary>
	public Dictionary<int, float> CampaignProgress()
	{
		Dictionary<int, float> campaignLevelAvailale = new Dictionary<int, float>();
		float starCount = 0;
		for (int i = 0; i < availableLevels.Count; i ++)
		{
			foreach (var star in availableLevels[i].stars)
			{
				starCount+= star.value;
			}
			campaignLevelAvailale.Add(i, starCount);
			starCount = 0;
		}
		return campaignLevelAvailale;
	}

	/// <summary>
	/// Returns the first key found with a wave above zero as {level, wave}, or {0, 0} when no
	/// survival level has progress.
	/// </summary>
	public int[] CheckSurvicalProgress
	{
		get {
			foreach (var item in SurviveProgress.Keys.ToList())
			{
				if (SurviveProgress[item] > 0)
				{
					return new int[2]{item, SurviveProgress[item]};
				}
			}
			return new int[2];
		}
	}

	/// <summary>
	/// Counts the levels marked 1 in surviveLevelProgress, which are those loaded at least once in
	/// survival.
	/// </summary>
	public int SurvivalLevelProgress
	{
		get
		{
			int result = 0;

			int[] arr = surviveLevelProgress.Values.ToArray();
			for (int i = 0; i < arr.Length; i++)
			{
				if (arr[i] == 1)
				{
					result++;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Throws if the selected level has no survival entry; Awake and NextSurvivalLevel add these
	/// entries.
	/// </summary>
	public int CurrentWave { get { return SurviveProgress[SelectedLevelNumber]; } }
	/// <summary>
	/// Survival picks the wave prefab by the selected level's wave, campaign by the level number
	/// itself. For example, survival at wave 5 gives "TankWaves/Tank 5".
	/// </summary>
	public string GetPathTo
	{
		get
		{
			if (currentPlayMode == PlayMode.Survival)
			{
				return pathToTankWaves + SurviveProgress[SelectedLevelNumber];
			}
			return pathToTankWaves + SelectedLevelNumber;
		}
	}
	public LevelContent currentLevel;	
	/// <summary>
	/// Seeds surviveLevelProgress from saved values, defaulting to 0, and gives every level a wave
	/// entry of 0 unless SurviveProgress already has one.
	/// </summary>
	void Awake()
	{
		SaveSystem.Load();
		SaveSystem.OnWillSave += OnWillSave;
		instance = this;
		OnLoadTank += LoadTank;
		OnChangeTankBullet += ChangeTankBulletType;
		OnFillStars += FillStars;
		OnWin += Win;
		TankManager.OnTankExploded += DestroyTank;
		for (int i = 0; i < availableLevels.Count; i++)
		{
			surviveLevelProgress.Add(i, SaveSystem.Get("lvlSurvive"+i, 0));	
			if (!SurviveProgress.ContainsKey(i)){
				SurviveProgress.Add(i, 0);
			}
		}
	}

	/// <summary>
	/// Writes the entries in enumeration order, using a running counter as the key suffix.
	/// </summary>
	void OnWillSave()
	{
		int i = 0;
		foreach (var level in surviveLevelProgress)
		{
			SaveSystem.Set("lvlSurvive"+i, level.Value);
			i++;
		}
	}

	/// <summary>
	/// Shows an ad, reports achievements and tracks the finished level before updating campaign
	/// progress.
	/// </summary>
	void Win()
	{

		Singleton<AdsController>.Instance.ShowAds();
		Singleton<AchievementController>.Instance.SetLevel(currentCompleteCompaignLevel);
		Singleton<AchievementController>.Instance.AdjustGamesCount();
		// AppsFlyerController
		switch(currentPlayMode)
		{
			case (PlayMode.Campaign):
				Singleton<AppsFlyerController>.Instance.TrackLevel("Campaign",currentCompleteCompaignLevel.ToString());
				break;
			case (PlayMode.Survival):
				Singleton<AppsFlyerController>.Instance.TrackLevel("Survival",currentPlayedSurviveLevel.ToString());
				break;
		}
		// Only winning the furthest open level unlocks a new one, while one is left.
		// currentCompleteCompaignLevel counts open levels: with 3 of 4 open, winning index 2 makes it 4.
		if (currentPlayMode == PlayMode.Campaign)
		{
			if (SelectedLevelNumber == currentCompleteCompaignLevel-1 && currentCompleteCompaignLevel < availableLevels.Count)
			{
				currentCompleteCompaignLevel = SelectedLevelNumber+2;
			}		
		}
	}

	/// <summary>
	/// Keeps the best result per star: a stored value is only raised, never lowered. The given list
	/// must not have more sliders than the selected level.
	/// </summary>
	public void FillStars(List<UISlider> stars)
	{
		for (int i = 0; i < stars.Count; i++)
		{
			if (availableLevels[SelectedLevelNumber].stars[i].value > stars[i].value)
			{
				continue;
			}
			availableLevels[SelectedLevelNumber].stars[i].value = stars[i].value;
		}
	}

	/// <summary>
	/// Returns {selected level, floored star total}, so sliders at 1, 1 and 0.5 give 2.
	/// </summary>
	public int[] GetCurrentStars()
	{
		float currentStars = 0;
		for (int i = 0; i < availableLevels[SelectedLevelNumber].stars.Count; i++)
		{
			currentStars += availableLevels[SelectedLevelNumber].stars[i].value;
		}
		return new int[]{SelectedLevelNumber,Mathf.FloorToInt(currentStars)};
	}

	/// <summary>
	/// Acts only in survival mode: it selects level 0 and sets every wave back to 0. The keys are
	/// copied first so values can be written during the loop.
	/// </summary>
	public void ResetSurviveProgress()
	{
		if (currentPlayMode == PlayMode.Survival)
		{
			SelectedLevelNumber = 0;
			List<int> keys = new List<int>(SurviveProgress.Keys);
			foreach (var key in keys)
			{
				SurviveProgress[key] = 0;
			}
		}
	}

	void ChangeTankBulletType(string arg1)
	{
		player.BulletParamName = arg1;
		Debug.Log(arg1 + " :Bullet Type");
	}

	/// <summary>
	/// The explosion of a non-enemy tank changes nothing.
	/// </summary>
	void DestroyTank(Tank t)
	{
		if (t.CompareTag("EnemyTank"))
		{
			currentEnemyCount--;
			TankDestroyed++;
		}
		// currentEnemyCount is set by LoadTank from the wave's children. Only an enemy's explosion
		// can win.
		if (t.CompareTag("EnemyTank") && currentEnemyCount == 0 && OnWin != null)
		{
			OnWin();
		}
	}

	/// <summary>
	/// Mode names must match "Campain" or "Survival" exactly; any other name leaves both the mode
	/// and the button unchanged.
	/// </summary>
	public void SetCurrentPlayMode(string name,UIButtonMessage inventory)
	{
		switch (name)
		{
			case "Campain":
				currentPlayMode = PlayMode.Campaign;
				inventory.functionName = string.Empty;
				if (InventorySwitcher.OnCampaignMode != null) InventorySwitcher.OnCampaignMode();
				break;
			case "Survival":
				currentPlayMode = PlayMode.Survival;
				inventory.functionName = "InventoryActivity";
				if (InventorySwitcher.OnSurvivalMode != null) InventorySwitcher.OnSurvivalMode();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Survival also resets the selection to level 0. OnSelectMode is raised after the menu is
	/// prepared.
	/// </summary>
	public void PrepareToSelectLevel()
	{
		switch (currentPlayMode)
		{
			case (PlayMode.Campaign):
				MenuAvailableLevel.Instance.PrepareToCompaign (availableLevels, currentCompleteCompaignLevel);
				break;
			case (PlayMode.Survival):
				MenuAvailableLevel.Instance.PrepareToSurvive (availableLevels, currentCompleteCompaignLevel);
				SelectedLevelNumber = 0;
				break;
			default:
				break;
		}
		if (OnSelectMode != null) OnSelectMode();
	}

	/// <summary>
	/// If the selection is below the furthest open level, it advances by one. Otherwise one more
	/// level is opened while any remain, and the furthest open one is loaded. With 3 of 4 levels
	/// open and level 2 selected, the count becomes 4 and level "3" loads; with all 4 open, level 3
	/// reloads.
	/// </summary>
	public void NextCompaignLevel()
	{
		MenuAvailableLevel.Instance.PrepareToCompaign (availableLevels, currentCompleteCompaignLevel);
		if (SelectedLevelNumber != currentCompleteCompaignLevel-1)
		{
			SelectedLevelNumber++;
			LoadLevel(SelectedLevelNumber.ToString());
		}	else {
			if (currentCompleteCompaignLevel < availableLevels.Count)
			{
				currentCompleteCompaignLevel++;
				Debug.Log(currentCompleteCompaignLevel);
				LoadLevel((currentCompleteCompaignLevel-1).ToString());
			}	else {
				Debug.Log(currentCompleteCompaignLevel);
				LoadLevel((currentCompleteCompaignLevel-1).ToString());
			}
		}
		Debug.Log("prev " + SelectedLevelNumber + " | " + currentCompleteCompaignLevel);
	}

	/// <summary>
	/// Advances the selected level's wave until it reaches seasonLevelCount, where it stays, then
	/// spawns that wave.
	/// </summary>
	public void NextSurvivalLevel()
	{
		if (!SurviveProgress.ContainsKey(SelectedLevelNumber))
		{
			SurviveProgress.Add(SelectedLevelNumber,0);
		}
		if (SurviveProgress[SelectedLevelNumber] < seasonLevelCount)
		{
			SurviveProgress[SelectedLevelNumber]++;
		}
		OnLoadTank(GetPathTo);
		Debug.Log(SurviveProgress[SelectedLevelNumber]+":value | key: "+ SelectedLevelNumber);
	}

	/// <summary>
	/// Restores the current level's state and respawns the same wave, since GetPathTo is unchanged.
	/// </summary>
	public void RetryLevel()
	{
		if (instance.currentLevel != null)
		{
			instance.currentLevel.ResetLevel();
		}
		OnLoadTank(GetPathTo);
		if (OnRetry != null) OnRetry();
	}

	/// <summary>
	/// Replaces the current wave with the prefab at pathTo.
	/// </summary>
	void LoadTank(string pathTo)
	{
		if (currentLevel != null)
		{
			currentLevel.tankList.Clear();
			foreach (Transform child in currentLevel.tanks.transform)
			{
				// The new wave is read back as child 0 of the tanks holder, so the old children
				// must be gone at once; a deferred Destroy would leave them there.
				DestroyImmediate(child.gameObject);
			}
		}
		GameObject tankWaves = Resources.Load(pathTo) as GameObject;
		tankWaves = Instantiate(tankWaves);
		tankWaves.transform.parent = currentLevel.tanks.transform;
		Transform childs = currentLevel.tanks.transform.GetChild(0);
		currentLevel.ResetBarriers();
		currentLevel.ResetPoints();
		foreach (Transform child in childs) 
		{
			// Each tank gets a random number appended to its name, is registered in tankList and
			// is placed by the level.
			child.name += Random.Range(0,int.MaxValue);
			currentLevel.tankList.Add(child.GetComponent<Tank>());
			currentLevel.RepositionEnemy(child);
		}
		// The enemy count that DestroyTank counts down is the number of children in the wave.
		currentEnemyCount = childs.childCount;
		currentLevel.RepositionPlayer(player.gameObject);
	}

	/// <summary>
	/// The first child of this object, if there is one, is treated as the loaded level and
	/// destroyed.
	/// </summary>
	public void LoadLevel(string levelNumber)
	{
		GameObject prevLvl = null;
		if (transform.childCount > 0)
		{
			prevLvl = transform.GetChild(0).gameObject;
		}

		CreateLevel(pathToLevel,levelNumber, prevLvl);
	}

	/// <summary>
	/// Reloads the selected level and expects a level to be loaded already.
	/// </summary>
	public void LoadLevel()
	{
		GameObject prevLvl = transform.GetChild(0).gameObject;
		CreateLevel(pathToLevel,SelectedLevelNumber.ToString(), prevLvl);
	}

	/// <summary>
	/// levelNumber must parse as an integer. SelectedLevelNumber is set before lightmaps and tanks
	/// load, because GetPathTo depends on it.
	/// </summary>
	void CreateLevel (string pathToLevel,string levelNumber, GameObject prevLvl)
	{
		if (prevLvl != null)
		{
			Destroy(prevLvl);
		}		
		var level = Resources.Load(pathToLevel + levelNumber) as GameObject;
		level = Instantiate(level);
		// Removes the "(Clone)" suffix so the level keeps its prefab name.
		level.name = level.name.Replace("(Clone)", string.Empty);
		level.transform.parent = transform;
		level.transform.localPosition = Vector3.zero;
		currentLevel = level.GetComponent<LevelContent>();
		if (currentPlayMode == PlayMode.Survival)
		{
			// The index is the level's number minus one, so number 3 marks entry 2.
			surviveLevelProgress[currentLevel.number-1] = 1;
		}
		SelectedLevelNumber = int.Parse(levelNumber);
		SetLightmaps(SelectedLevelNumber);
		OnLoadTank(GetPathTo);
	}

	/// <summary>
	/// Loads LightmapFar-i and LightmapNear-i for i = 0, 1, ... until both textures of a pair are
	/// missing. A pair with only one texture is still added, with the other left null, so Far-0,
	/// Near-0 and Far-1 give two entries. The result replaces the scene's lightmap array.
	/// </summary>
	private void SetLightmaps(int numLevel)
	{
		List<LightmapData> lightmapData = new List<LightmapData>();
		string pathToLightmap = "Locations/Location" + numLevel + "/";
		int i = 0;
		while (true)
		{
			
			Texture2D tempLightmapFar = Resources.Load<Texture2D>(pathToLightmap + "LightmapFar-" + i);
			Texture2D tempLightmapNear = Resources.Load<Texture2D>(pathToLightmap + "LightmapNear-" + i);
			if (tempLightmapFar == null && tempLightmapNear == null)
			{
				break;
			}
			LightmapData tempData = new LightmapData();
			tempData.lightmapFar = tempLightmapFar;
			tempData.lightmapNear = tempLightmapNear;
			lightmapData.Add(tempData);
			i++;
		}
		LightmapSettings.lightmaps = lightmapData.ToArray();
	}
}
