// Stand-ins for the Flurry analytics plug-in (Analytics) and AppsFlyer attribution, not their
// SDKs: each keeps what it was asked so that a run can read it.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public class Flurry
    {
        public static readonly Flurry Instance = new Flurry();

        public string iosKey;
        public string androidKey;

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            iosKey = iosApiKey;
            androidKey = androidApiKey;
        }

        public override string ToString() { return "Flurry session " + iosKey + " / " + androidKey; }
    }

    public static class FlurryAndroid
    {
        public static bool logEnabled;
        public static void SetLogEnabled(bool enabled) { logEnabled = enabled; }
    }

    public static class FlurryIOS
    {
        public static bool debugLogEnabled;
        public static void SetDebugLogEnabled(bool enabled) { debugLogEnabled = enabled; }
    }
}

public static class AppsFlyer
{
    public static string devKey;
    public static string appId;
    public static bool isDebug;

    /// <summary>The events tracked, in order: name, then value.</summary>
    public static readonly List<KeyValuePair<string, string>> events = new List<KeyValuePair<string, string>>();

    public static void init(string key) { devKey = key; }
    public static void setAppID(string id) { appId = id; }
    public static void setIsDebug(bool debug) { isDebug = debug; }

    public static void trackEvent(string eventName, string eventValue)
    {
        events.Add(new KeyValuePair<string, string>(eventName, eventValue));
        Debug.Log("[AppsFlyer] event " + eventName + ": " + eventValue);
    }

    /// <summary>Sends the named object's method the conversion data of an organic install.</summary>
    public static void loadConversionData(string objectName, string method, string errorMethod)
    {
        var receiver = GameObject.Find(objectName);
        if (receiver == null)
        {
            Debug.Log("[AppsFlyer] no object named " + objectName);
            return;
        }
        receiver.SendMessage(method, "{\"af_status\":\"Organic\",\"af_message\":\"organic install\"}");
    }
}
