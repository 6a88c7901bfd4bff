// Stand-in for the AppsFlyer SDK's start-up calls: each call is written to the log with its arguments.
using UnityEngine;

public static class AppsFlyer
{
    public static void setIsDebug(bool shouldEnable)
    {
        Debug.Log("AppsFlyer.setIsDebug: " + shouldEnable);
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey: " + key);
    }

    public static void setAppID(string appID)
    {
        Debug.Log("AppsFlyer.setAppID: " + appID);
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Debug.Log("AppsFlyer.loadConversionData: " + callbackObject + ", " + callbackMethod + ", " + callbackFailedMethod);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer.trackAppLaunch");
    }
}
