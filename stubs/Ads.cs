// Stand-ins for the ad networks Chartboost (ChartboostSDK), MobFox and StartApp, not their SDKs:
// nothing is shown; each keeps what it was asked, in order, so that a run can read it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        readonly string m_name;

        CBLocation(string name) { m_name = name; }

        public override string ToString() { return m_name; }
    }

    public static class Chartboost
    {
        public static readonly List<string> requests = new List<string>();
        public static bool autoCacheAds;

        /// <summary>Raised by whoever plays a rewarded video to its end; this stand-in pays nothing.</summary>
        public static Action<CBLocation, int> didCompleteRewardedVideo = (location, reward) => { };

        static void Ask(string request)
        {
            requests.Add(request);
            Debug.Log("[Chartboost] " + request);
        }

        public static bool isInitialized() { return true; }
        public static void setAutoCacheAds(bool autoCache) { autoCacheAds = autoCache; }
        public static void showInterstitial(CBLocation location) { Ask("interstitial at " + location); }
        public static void showRewardedVideo(CBLocation location) { Ask("rewarded video at " + location); }
        public static void showMoreApps(CBLocation location) { Ask("more apps at " + location); }
    }
}

public static class MobFox
{
    public static readonly List<string> requests = new List<string>();

    public static void requestInterstitalAd(string publisherId)
    {
        requests.Add("request " + publisherId);
        Debug.Log("[MobFox] interstitial requested with " + publisherId);
    }

    public static void showInterstitalAd()
    {
        requests.Add("show");
        Debug.Log("[MobFox] interstitial shown");
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static readonly List<string> requests = new List<string>();

        static void Ask(string request)
        {
            requests.Add(request);
            Debug.Log("[StartApp] " + request);
        }

        public static void init() { Ask("init"); }
        public static void loadAd() { Ask("load"); }
        public static void showAd() { Ask("show"); }
    }
}
