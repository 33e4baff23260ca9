/*
 * Tracks the player's highest level and games-played count, stores both in PlayerPrefs, and tells
 * GooglePlayController to report full progress on any achievement whose value exactly equals the
 * new level or count. Awake loads the stored counts, and each change is saved at once.
 */
using System;
using UnityEngine;

public class AchievementController : Singleton<AchievementController> {

    [Serializable]
    public class Achievement {

        public string label;

        public AchievementType type;

        public string ID;

        public int value;
    }

    /// <summary>
    /// Configured entries. If the array is null, nothing is unlocked, but the counts are still
    /// updated and saved.
    /// </summary>
    public Achievement[] achievements;

    [SerializeField] private int mLevel;

    [SerializeField] private int mGames;

    private void Load() {
        mLevel = PlayerPrefs.GetInt("achievementLevel", 0);
        mGames = PlayerPrefs.GetInt("achievementGames", 0);
    }

    private void Save() {

        PlayerPrefs.SetInt("achievementLevel", mLevel);
        PlayerPrefs.SetInt("achievementGames", mGames);
        PlayerPrefs.Save();
    }

    public void SetLevel(int level) {
        Debug.Log("===== Set Level =====");
        if (achievements != null) {
            foreach (var achievement in achievements) {
                // Matching is by equality, so SetLevel(5) reports only entries with value 5.
                // Calling it again with the same level reports those entries again.
                if (achievement.type == AchievementType.Level && achievement.value == level) {
                    GooglePlayController.Instance.ReportProgress(achievement.ID, 100f);
                    Debug.LogFormat("===== Achievement Unlocked: {0} =====", achievement.label);
                }
            }
        }

        // mLevel only grows: SetLevel(3) after SetLevel(7) leaves it at 7, though entries with
        // value 3 are still reported.
        if (mLevel < level) {
            mLevel = level;
        }
        Save();
    }

    public void AdjustGamesCount() {
        Debug.Log("===== Adjust Games =====");
        // The count is incremented before matching, so the first call compares entries against 1.
        mGames += 1;

        if (achievements != null) {
            foreach (var achievement in achievements) {
                if (achievement.type == AchievementType.GamesRemaind && achievement.value == mGames) {
                    GooglePlayController.Instance.ReportProgress(achievement.ID, 100f);
                    Debug.LogFormat("===== Achievement Unlocked: {0} =====", achievement.label);
                }
            }
        }
        Save();
    }

	private void Awake() {
        Load();
	}

	void Start () {

	}

    /// <summary>
    /// Counts are also written on each change, so they are kept when OnDestroy never runs.
    /// </summary>
    private void OnDestroy() {
        Save();
    }
}
