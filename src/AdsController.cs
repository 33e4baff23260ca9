/*
 * Drives three ad networks: Chartboost for interstitials, rewarded videos and more-apps pages, and
 * MobFox and StartApp for a launch interstitial. Awake counts this launch in PlayerPrefs. Start
 * then sets up each network and shows one interstitial, picking the network by whether that count
 * is odd or even. A completed Chartboost rewarded video adds its reward to the player's money.
 */
using ChartboostSDK;
using UnityEngine;
using StartApp;

public class AdsController : Singleton<AdsController> {

    [SerializeField] private string mobFoxKey;

    /// <summary>
    /// Number of app launches, loaded and incremented once in Awake. ShowInterstitial uses it to
    /// pick the network.
    /// </summary>
    private int launchCount;

    [SerializeField] private bool autocache = true;

    private void didCompleteRewardedVideo(CBLocation location, int reward) {
        Debug.LogFormat("===== Completed video with reward: {0} =====", reward);
        PlayerMoney.OnAddToMoney(reward);
    }


    private void Load() {
        launchCount = PlayerPrefs.GetInt("launchCount", 0);
    }

    private void Save() {
        PlayerPrefs.SetInt("launchCount", launchCount);
        PlayerPrefs.Save();
    }

    private void mobFoxInitialize() {
        MobFox.requestInterstitalAd(mobFoxKey);
        Debug.Log("===== MobFix is Initialized =====");
    }

    private void startAppInitialization() {
        StartAppWrapper.init();
        StartAppWrapper.loadAd();
        Debug.Log("===== StartApp is Initialized =====");
    }

    public void ShowAds() {
        Debug.Log("===== Show Ads =====");
        Chartboost.showInterstitial(CBLocation.HomeScreen);
    }

    public void ShowRewarded() {
        Debug.Log("===== Show Rewarded =====");
        Chartboost.showRewardedVideo(CBLocation.HomeScreen);
    }

    public void ShowMoreApps() {
        Debug.Log("===== Show More Apps =====");
        Chartboost.showMoreApps(CBLocation.HomeScreen);
    }

    public void ShowInterstitial() {
        Debug.LogFormat("===== Show Interstitial: Launch count '{0}' =====", this.launchCount);
        // Odd counts use MobFox and even counts use StartApp, so the first launch (count 1) shows
        // MobFox and the second shows StartApp.
        if ((launchCount % 2) == 1) {
            MobFox.showInterstitalAd();
        } else {
            StartAppWrapper.showAd();
            // Loads the next StartApp ad right after showing one, so an ad is ready for a later
            // call.
            StartAppWrapper.loadAd();
        }
    }

    private void Awake() {
        Load();
        launchCount += 1;
        Save();
    }

    private void OnEnable() {
        // The handler is added in OnEnable and removed in OnDisable, so a disabled controller adds
        // no rewards.
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    private void OnDisable() {
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }

    void Start () {
        Chartboost.setAutoCacheAds(autocache);
        Debug.Log("Chartboost initialized: " + Chartboost.isInitialized());

        mobFoxInitialize();
        startAppInitialization();
        // Runs after both initializations because ShowInterstitial shows from MobFox or StartApp.
        ShowInterstitial();
    }

}
