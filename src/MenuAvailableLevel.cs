/*
 * Holds one level button's menu state, meaning its lock flag, star sliders and lock sprite.
 * Through a lazily created shared instance, it also locks and unlocks a whole list of such
 * entries. Both prepare methods lock every entry whose index is at or above the open-level count,
 * then show the lock sprite on locked buttons and disable clicks on them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MenuAvailableLevel {
	public bool isLocked;
	public List<UISlider> stars;
	public UISprite lockedSprite;
	int surviveLevelLimit = 12;
	int surviveCurrentLevel;

	private static MenuAvailableLevel instance = null;
	public static MenuAvailableLevel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MenuAvailableLevel();
			}
			return instance;
		}
	}

	int SurviveCheck(int _currentCompleteLevel, int lvlCount)
	{
		// Returns the larger of the given level and surviveLevelLimit, so 5 gives 12.
		return (_currentCompleteLevel > surviveLevelLimit) ? _currentCompleteLevel : surviveLevelLimit;
	}

	/// <summary>
	/// Survival hides every star slider, whatever the lock state.
	/// </summary>
	public void PrepareToSurvive(List<MenuAvailableLevel> level,int currentCompleteLevel)
	{
		surviveCurrentLevel = SurviveCheck(currentCompleteLevel, level.Count);
		level.ForEach (r => {
			r.stars.ForEach (t => {
				t.gameObject.SetActive (false);
			});
		});
		for (int i = 0; i < level.Count; i++)
		{
			if (currentCompleteLevel <= i)
			{
				level[i].isLocked = true;
				continue;
			}	else {
				level[i].isLocked = false;
			}
		}
		SetActiveButton (level);
	}

	/// <summary>
	/// With 3 open levels, entries 0 to 2 are unlocked and show their stars, while the rest are
	/// locked and hide them.
	/// </summary>
	public void PrepareToCompaign(List<MenuAvailableLevel> level,int currentCompleteLevel)
	{
		for (int i = 0; i < level.Count; i++)
		{
			if (currentCompleteLevel <= i)
			{
				level[i].isLocked = true;
				level[i].stars.ForEach (r => r.gameObject.SetActive (false));
				continue;
			}	else {
				level[i].isLocked = false;
				level[i].stars.ForEach (r => r.gameObject.SetActive (true));
			}
		}
		SetActiveButton (level);
	}

	/// <summary>
	/// The collider sits on the lock sprite's parent, so disabling it blocks clicks on a locked
	/// button.
	/// </summary>
	void SetActiveButton(List<MenuAvailableLevel> level)
	{
		foreach(var l in level)
		{
			if (l.isLocked)
			{
				l.lockedSprite.gameObject.SetActive(true);
				l.lockedSprite.transform.parent.GetComponent<Collider>().enabled = false;
			}	else{
				l.lockedSprite.gameObject.SetActive(false);
				l.lockedSprite.transform.parent.GetComponent<Collider>().enabled = true;
			}
		}
	}
}
