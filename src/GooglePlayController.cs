/*
 * Wraps Google Play Games sign-in, achievements, the leaderboard and its screens through Unity's
 * Social API. Start configures and activates the Play Games platform, then starts sign-in. After
 * that, most calls simply return when the local user isn't signed in, while IncrementAchievement
 * starts sign-in instead. Opening the achievement, leaderboard and more-apps screens also sends an
 * AppsFlyer event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayController : Singleton<GooglePlayController> {

    [SerializeField] private string leaderboardID;

    private bool isAuthenticate;

    private void AuthenticateComplete(bool status) {
        isAuthenticate = status;
        Debug.Log("Authenticate: " + status);
    }

    private void ReportProgressComplete(bool status) {
        Debug.Log("Progress Send: " + status);
    }

    private void ReportScoreComplete(bool status) {
        Debug.Log("Score Send: " + status);
    }

    private void IncrementAchievementComplete(bool status) {
        Debug.Log("Achievement Increment: " + status);
    }

    public void Authenticate() {
        Social.localUser.Authenticate(AuthenticateComplete);
    }

    public void IncrementAchievement(string achievementID, int value) {
        Debug.Log("===== Increment Achievement =====");
        if (Social.localUser.authenticated) {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementID, value, IncrementAchievementComplete);
        } else {
            // When the user is not signed in, the increment is dropped and only sign-in is
            // started. The caller must call again after sign-in succeeds.
            Authenticate();
        }
    }

    public void ReportProgress(string achievementID, float value) {
        Debug.Log("===== Report Progress =====");
        if (!Social.localUser.authenticated) {
            return;
        }

        Social.ReportProgress(achievementID, value, ReportProgressComplete);
    }

    public void ReportScore(int score) {
        Debug.Log("===== Report Score =====");
        if (!Social.localUser.authenticated) {
            return;
        }

        // Scores go to the single leaderboard set in the inspector.
        Social.ReportScore(score, this.leaderboardID, ReportScoreComplete);
    }

    public void OpenAchievements() {
        Debug.Log("===== Open Achievements =====");
        if (!Social.localUser.authenticated) {
            return;
        }

        Social.ShowAchievementsUI();
        AppsFlyerController.Instance.TrackEvent("open_achievements");
    }

    public void OpenLeaderbords() {
        Debug.Log("===== Open Leaderbords =====");
        if (!Social.localUser.authenticated) {
            return;
        }

        Social.ShowLeaderboardUI();
        AppsFlyerController.Instance.TrackEvent("open_leaderbords");
    }

    public void OpenMoreApps() {
        // This is not gated on sign-in, because it shows Chartboost's more-apps page rather than a
        // Play Games screen.
        AdsController.Instance.ShowMoreApps();
        AppsFlyerController.Instance.TrackEvent("open_more_apps");
    }

    void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .RequireGooglePlus()
            .Build();

        // InitializeInstance must come before Activate, which makes Play Games the platform behind
        // the Social calls above.
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();

        Authenticate();
	}
}
