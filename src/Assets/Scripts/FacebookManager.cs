/*
 * Keeps the instance that awoke last for static access, starts the Facebook SDK on Awake unless it
 * is already initialized, and logs three named app events, two of them with a single parameter.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;

    private void Awake()
    {
        instance = this;
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public void LogWatchedRewardedAdEvent(string adType)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["AdType"] = adType;
        // Null is passed as the value to sum, so only the event name and its AdType parameter are
        // sent.
        FB.LogAppEvent("WatchedRewardedAd", null, parameters);
    }

    public void LogClickedToWatchAd()
    {
        FB.LogAppEvent("ClickedToWatchAd", null, new Dictionary<string, object>());
    }

    public void LogComeToPlanetEvent(int planetNr)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["PlanetNr"] = planetNr;
        FB.LogAppEvent("ComeToPlanet", null, parameters);
    }
}
