/*
 * Exercises AnalyticsManager and STAnalyticsEvent by checking the Localytics lines they log. Boot
 * loads a Bootstrap scene and clears Log, so assertions see only events after start-up. Restart,
 * inherited from GameTest, drops the scene and memory but keeps PlayerPrefs and app data, which
 * lets the counter test check values that outlive a relaunch. Activity events are checked after
 * begin, timing, completion, exit or pause, and purchase events against a DateInitialized
 * preference.
 */
using System;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
    private static AnalyticsManager Analytics { get { return Singleton<AnalyticsManager>.Instance; } }

    private void Boot()
    {
        UnityHost.LoadScene(() => new GameObject("Bootstrap").AddComponent<Bootstrap>());
        Log.Clear();
    }

    [Fact]
    public void AnEventReachesLocalyticsWithItsAttributesAndBucketLabels()
    {
        STAnalyticsEvent item = new STAnalyticsEvent("demo");
        item.Add("a", "1");
        // A repeated key keeps the later value: the event shows a=2, not a=1.
        item.Add("a", "2");
        // Bucketed values are padded to three digits below the cap, so 7 gives Sleep_007; a value
        // equal to the cap of 50 or above it reads Sleep_050+.
        item.Add("low", "Sleep", 7, 50);
        item.Add("top", "Sleep", 50, 50);
        item.Add("over", "Sleep", 51, 50);
        item.Send();
        STAnalyticsEvent.Send("plain");
        STAnalyticsEvent.LogPayment("sku", 1.5, "USD");

        Assert.Contains("Localytics.TagEvent: demo {a=2, low=Sleep_007, top=Sleep_050+, over=Sleep_050+}", Log);
        Assert.Contains("Localytics.TagEvent: plain", Log);
        Assert.Contains("Localytics.TagEvent: payment {product=sku, price=1.5, currency=USD}", Log);
    }

    [Fact]
    public void CountersPersistAcrossARestart()
    {
        // Called before Boot, this logs nothing and is not part of the later user count of 3.
        Analytics.EnvironmentSleep();
        Assert.Empty(Log);
        Boot();
        Analytics.EnvironmentSleep();
        Analytics.EnvironmentSleep();
        Analytics.EnvironmentOpenDelivery();
        Assert.Contains("Localytics.TagEvent: com.st.miffy.deliveryCounter {DeliveryCounterGlobal=Total, DeliveryCounterUser=Crate_001, DeliveryCounterSession=Crate_001}", Log);
        // After a pause and quit, the user counter carries over into the relaunch (two sleeps
        // before plus one after gives Sleep_003), while the session counter starts again at
        // Sleep_001.
        UnityHost.Pause(true);
        UnityHost.Quit();
        Restart();
        Boot();
        Analytics.EnvironmentSleep();

        Assert.Contains("Localytics.TagEvent: com.st.miffy.sleepCounter {SleepCounterGlobal=Total, SleepCounterUser=Sleep_003, SleepCounterSession=Sleep_001}", Log);
    }

    [Fact]
    public void ActivitiesAreTimedAndEndedByCompletionExitOrPause()
    {
        Boot();
        Analytics.DressingBeginActivity();
        Analytics.DressingSelectOutfit("Hat", "Cap");
        // 61 seconds of activity are labelled Minute_002, while an activity ended at once reads
        // Minute_000.
        UnityHost.Run(61);
        Analytics.CompleteActivity();
        Analytics.SnuffyBeginActivity();
        // 15 throws fall in the 11-20 band and 51 in the 51+ band.
        Analytics.SnuffyUpdateCounters(15, 51);
        Analytics.ExitActivity();
        // The second exit has no activity left to end; exactly one snuffyActivity event is
        // asserted.
        Analytics.ExitActivity();
        Analytics.PaintingBeginActivity();
        Analytics.ExitActivity();
        Analytics.DreamStartActivity();
        AnalyticsManager.DreamPayload payload = new AnalyticsManager.DreamPayload();
        // 25 is reported in the 21-30 band and 3 as a plain count; stars never set report Count:
        // 0.
        payload.Stars["Special"] = 25;
        payload.ShootingStars["Default"] = 3;
        Analytics.UpdateDreamPayload(payload);
        // Pausing ends the open dream activity as ActivitySessionEnded.
        UnityHost.Pause(true);

        Assert.Contains("Localytics.TagEvent: com.st.miffy.dressingActivity {Hat=Cap, ActivityEnd=ActivityFinished, ActivityFinishedTimer=Minute_002}", Log);
        Assert.Contains("Localytics.TagEvent: com.st.miffy.snuffyActivity {UserThrowCount=Throws: 11-20, MiffyThrowCount=Throws: 51+, ActivityEnd=ActivityExit, ActivityExitTimer=Minute_000}", Log);
        Assert.Single(Log, l => l.StartsWith("Localytics.TagEvent: com.st.miffy.snuffyActivity"));
        Assert.Contains("Localytics.TagEvent: com.st.miffy.paintingActivity {ActivityEnd=ActivityExit, ActivityExitTimer=Minute_000}", Log);
        Assert.Contains("Localytics.TagEvent: com.st.miffy.dreamActivity {DefaultStars=Count: 0, SpecialStars=Count: 21-30, DefaultShootingStars=Count: 3, SpecialShootingStars=Count: 0, ActivityEnd=ActivitySessionEnded, ActivitySessionEndedTimer=Minute_000}", Log);
    }

    [Fact]
    public void APurchaseTellsTheTimeSinceInstall()
    {
        // An install time 36 hours back gives 36 × 60 = 2160 minutes and 1 whole day in the event.
        PlayerPrefs.SetString("DateInitialized", DateTime.Now.AddHours(-36).ToString());
        Boot();
        Analytics.OnPurchaseSucceeded("pack");

        Assert.Contains("Localytics.TagEvent: upsell.purchase.succeeded {sku_name=pack}", Log);
        Assert.Contains("Localytics.TagEvent: upsell.purchase.time_since_install_before_purchase {sku_name=pack, minutes since install=2160, days since install=1, quarter days since install=1 - 1}", Log);
    }
}
