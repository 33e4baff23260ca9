/*
 * Starts a Flurry analytics session at startup with the iOS and Android keys, turning SDK debug
 * logging on or off from isLogging.
 */
using UnityEngine;
using Analytics;

public class AnalyticsController : MonoBehaviour {

    [SerializeField] private bool isLogging;

    [SerializeField] private string androidKey = "FLURRY_ANDROID_API_KEY";

    void Start () {

        FlurryAndroid.SetLogEnabled(isLogging);
        FlurryIOS.SetDebugLogEnabled(isLogging);
        Flurry.Instance.StartSession("ios_api_key", androidKey);

        Debug.Log("Flurry initialized: " + Flurry.Instance);
    }
}
