/*
 * Starts AppsFlyer tracking in Start and sends events: level completions only for levels listed in
 * trackingLevels, plus named events from other controllers.
 */
using UnityEngine;

public class AppsFlyerController : Singleton<AppsFlyerController> {

    public int[] trackingLevels;

    public string key = string.Empty;
    public string bundle = string.Empty;

    public void didReceiveConversionData(string conversionData) {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
    }

    public void TrackLevel(string mode, string level) {
        Debug.LogFormat("===== Try to track level: mode {0}, level {1}", mode, level);
        // The level string is converted to int, so a non-numeric string throws here. With
        // trackingLevels {5, 10}, level "10" is sent as level_10_mode_<mode>_complete, while "7"
        // is only logged.
        var index = System.Array.IndexOf(trackingLevels, System.Convert.ToInt32(level));
        if (index > -1) {
            Debug.LogFormat("===== Track level: mode {0}, level {1}", mode, level);
            var eventAction = "level_" + level + "_mode_" + mode + "_complete";
            AppsFlyer.trackEvent(mode, eventAction);
        } else {
            Debug.LogFormat("===== Level '{0}' not exist in tracking levels =====", level);
        }
    }

    public void TrackEvent(string eventAction){
        Debug.LogFormat("===== Log event: Action {0} =====", eventAction);
        // The action name is sent as both the event name and its value.
        AppsFlyer.trackEvent(eventAction, eventAction);
    }

    void Start () {

        AppsFlyer.init(key);
        AppsFlyer.setAppID(bundle);
        AppsFlyer.setIsDebug(true);
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
    }
}
