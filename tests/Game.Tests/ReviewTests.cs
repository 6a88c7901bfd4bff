/*
 * Checks the in-app review gate. DemoText restarts the game, seeds the session count, loads the
 * review scene, sets the editor switch, adds, changes or removes one remote config var, runs for
 * some seconds and returns the status text, so each expected message ties to one cause. The second
 * test calls TryShowInAppReview directly while changing one var at a time, and its lambda clears
 * the log first so each check sees only that attempt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReviewTests : GameTest
{
    /// <summary>
    /// Every review var in the remote config sits under this prefix.
    /// </summary>
    private const string Key = "Common.Marketing.InAppReview.";

    /// <summary>The review scene's status text after that many earlier launches, config changes and seconds.</summary>
    private string DemoText(int launchesBefore, float seconds, string key = null, string value = null, bool enabled = true)
    {
        Restart();
        PlayerPrefs.SetInt("STAppMetrics.SessionCount", launchesBefore);
        Scenes.Load("review", "http://127.0.0.1:1");
        GameObject.Find("STUtils").GetComponent<STUtils>()._isInAppReviewEnabled = enabled;
        // A key with no value removes that var, which gives the missing-vars message instead of a
        // parse error.
        if (value != null) STRemoteConfig.instance.configVars[Key + key] = value;
        else if (key != null) STRemoteConfig.instance.configVars.Remove(Key + key);
        UnityHost.Run(seconds);
        return GameObject.Find("StatusText").GetComponent<Text>().text;
    }

    [Fact]
    public void TheDemoShowsWhatTheConfigAndSessionsAllow()
    {
        // With 0 earlier launches the status asks for 2 more sessions; with 2 it counts down at 1
        // second and allows the dialog at 11, so the required run time lies between those.
        Assert.Equal("2 more sessions required to show review", DemoText(0, 1));
        Assert.EndsWith("\nmore seconds until showing app rate dialog", DemoText(2, 1));
        Assert.Equal("Can Show Dialog", DemoText(2, 11));
        Assert.Equal("Can Show Dialog if purchase has been made.", DemoText(5, 11, "PurchaseRequired", "True"));
        Assert.Equal("In App Review disabled in remote config", DemoText(5, 1, "Enabled", "false"));
        Assert.Equal("Error parsing remoteconfig.xml values.", DemoText(5, 1, "MinimumRuns", "three"));
        Assert.Equal("Local remoteconfig.xml does not contain required vars.", DemoText(5, 1, "MinimumRunTimeS"));
        Assert.Equal("In App Review disabled in editor", DemoText(5, 1, enabled: false));
    }

    [Fact]
    public void TheReviewIsShownOnceWhenEveryConditionHolds()
    {
        PlayerPrefs.SetInt("STAppMetrics.SessionCount", 1);
        UnityHost.LoadScene(() => new GameObject("STInAppReview").AddComponent<STInAppReview>());
        Dictionary<string, string> vars = STRemoteConfig.instance.configVars;
        System.Func<string, string, bool> shows = (key, value) =>
        {
            vars[Key + key] = value;
            Log.Clear();
            STInAppReview.instance.TryShowInAppReview();
            return Logged("ShowNativeInAppReview");
        };

        Assert.False(shows("Enabled", "false"));
        // With Enabled removed the review still does not show.
        vars.Remove(Key + "Enabled");
        STInAppReview.instance.TryShowInAppReview();
        Assert.False(Logged("ShowNativeInAppReview"));
        Assert.False(shows("Enabled", "true"));
        Assert.False(shows("MinimumRuns", "x"));
        // A non-numeric MinimumRuns ends in a logged FormatException rather than a show.
        Assert.True(Logged("FormatException"));
        Assert.False(shows("MinimumRuns", "2.9"));
        // Eleven seconds pass the run-time condition that blocked the earlier attempts.
        UnityHost.Run(11);
        Assert.False(shows("PurchaseRequired", "true"));
        Assert.True(shows("PurchaseRequired", "false"));
        // The same conditions that just showed the review no longer do, so it is shown once only.
        Assert.False(shows("PurchaseRequired", "false"));
    }
}
