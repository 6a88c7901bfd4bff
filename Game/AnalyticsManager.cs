/*
 * Records gameplay analytics: sleep and delivery counters, one open activity event at a time, and
 * purchase events tagged through Localytics. OnInitialize loads the user-level counters from
 * PlayerPrefs and stores a first-launch date once. Each activity begin method opens an
 * STAnalyticsEvent in m_currentActivityEvent, and later calls add keys to it. CompleteActivity,
 * ExitActivity or an app pause then closes it with an end reason and a minute bucket, sends it and
 * clears it. Methods that add to the open activity do nothing when none is open.
 */
using System.Collections.Generic;

using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager> {
    /// <summary>
    /// Filled by the dream activity and passed to UpdateDreamPayload. Both dictionaries start with
    /// "Default" and "Special" at zero, so those keys are always reported even when nothing was
    /// counted.
    /// </summary>
    public class DreamPayload {
        public readonly Dictionary<string, int> Stars;
        public readonly Dictionary<string, int> ShootingStars;

        public DreamPayload() {
            Stars = new Dictionary<string, int> {
                { "Default", 0 },
                { "Special", 0 }
            };

            ShootingStars = new Dictionary<string, int> {
                { "Default", 0 },
                { "Special", 0 }
            };
        }
    }

    /// <summary>
    /// Session counters restart at zero in StartSession. User counters are reloaded from
    /// PlayerPrefs there and written back by SaveSession, so they carry over between runs.
    /// </summary>
    private int m_sleepCounterSession = 0;
    private int m_sleepCounterUser = 0;
    private int m_deliveryCounterSession = 0;
    private int m_deliveryCounterUser = 0;

    /// <summary>
    /// The single open activity; null means none is in progress. StartActivity replaces it without
    /// sending the previous one.
    /// </summary>
    private STAnalyticsEvent m_currentActivityEvent = null;
    /// <summary>
    /// Time.time when the current activity began; TimerToMinutes measures from here.
    /// </summary>
    private float m_currentActivityStartTime = 0.0f;

    /// <summary>
    /// The date is written only if the key is absent, so it keeps the first launch. It is stored
    /// with DateTime.ToString and parsed back in OnPurchaseSucceeded.
    /// </summary>
    protected override void OnInitialize() {
        StartSession();
        base.OnInitialize();

        if (!PlayerPrefs.HasKey("DateInitialized")) {
            PlayerPrefs.SetString("DateInitialized", System.DateTime.Now.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// On pause the counters are written and any open activity is sent with the session-ended
    /// reason. Resuming reopens nothing, so a new activity must be begun.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            Debug.Log("AnalyticsManager::OnApplicationPause - Paused!");
            SaveSession();
            AbortActivitySession();
        }
        else {
            Debug.Log("AnalyticsManager::OnApplicationPause - Resumed!");
        }
    }

    private void StartSession() {
        m_sleepCounterSession = 0;
        // Only the user totals are read back; the saved session values are never reloaded.
        m_sleepCounterUser = PlayerPrefs.GetInt("SleepCounterUser", 0);

        m_deliveryCounterSession = 0;
        m_deliveryCounterUser = PlayerPrefs.GetInt("DeliveryCounterUser", 0);
    }

    /// <summary>
    /// Stores values in PlayerPrefs without calling PlayerPrefs.Save.
    /// </summary>
    private void SaveSession() {
        PlayerPrefs.SetInt("SleepCounterUser", m_sleepCounterUser);
        PlayerPrefs.SetInt("SleepCounterSession", m_sleepCounterSession);

        PlayerPrefs.SetInt("DeliveryCounterUser", m_deliveryCounterUser);
        PlayerPrefs.SetInt("DeliveryCounterSession", m_deliveryCounterSession);
    }

    public void OnOpenIntroScene() {
        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.MainMenuScreen);
        LocalyticsUnity.Localytics.TagEvent("messaging.main_menu");
    }

    #region Environment
    /// <summary>
    /// Returns before incrementing when not initialized, so sleeps before then are not counted. For
    /// the 3rd sleep this session and 7th overall, the labels are "Sleep_003" and "Sleep_007".
    /// Counts above 50 report "Sleep_050+" through the extension's cap.
    /// </summary>
    public void EnvironmentSleep() {
        if (!IsInitialized) {
            return;
        }

        m_sleepCounterUser += 1;
        m_sleepCounterSession += 1;

        var eventData = new STAnalyticsEvent(AnalyticEventNames.SleepCounter);
        eventData.Add(AnalyticPayloadStrings.SleepCounterGlobal, "Total");
        eventData.Add(AnalyticPayloadStrings.SleepCounterUser, "Sleep", m_sleepCounterUser, 50);
        eventData.Add(AnalyticPayloadStrings.SleepCounterSession, "Sleep", m_sleepCounterSession, 50);

        eventData.Send();

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.SleepScreen);
    }

    /// <summary>
    /// Same pattern as EnvironmentSleep, with "Crate" labels, e.g. "Crate_012", capped at
    /// "Crate_050+".
    /// </summary>
    public void EnvironmentOpenDelivery() {
        if (!IsInitialized) {
            return;
        }

        m_deliveryCounterUser += 1;
        m_deliveryCounterSession += 1;

        var eventData = new STAnalyticsEvent(AnalyticEventNames.DeliveryCounter);
        eventData.Add(AnalyticPayloadStrings.DeliveryCounterGlobal, "Total");
        eventData.Add(AnalyticPayloadStrings.DeliveryCounterUser, "Crate", m_deliveryCounterUser, 50);
        eventData.Add(AnalyticPayloadStrings.DeliveryCounterSession, "Crate", m_deliveryCounterSession, 50);

        eventData.Send();

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.PresentScreen);
    }

    /// <summary>
    /// Sends the book event with no payload and no initialization check, and keeps no counter.
    /// </summary>
    public void EnvironmentReadBook() {
        STAnalyticsEvent.Send(AnalyticEventNames.BookCounter);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.ReadingScreen);
    }

    public void EnvironmentHall() {
        LocalyticsUnity.Localytics.TagEvent("messaging.miffy_enters_house");
    }
    #endregion

    #region Activities
    public void DressingBeginActivity() {
        StartActivity(AnalyticEventNames.DressingActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.DressingScreen);
    }

    /// <summary>
    /// Adds slot as the key and item as the value to the open dressing event; ignored when no
    /// activity is open.
    /// </summary>
    public void DressingSelectOutfit(string slot, string item) {
        if (m_currentActivityEvent == null) {
            return;
        }

        m_currentActivityEvent.Add(slot, item);
    }

    public void BakingBeginActivity() {
        StartActivity(AnalyticEventNames.BakingActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.BakingScreen);
    }

    /// <summary>
    /// Needs an open activity, but sends the ingredient at once as its own BakingActivity event
    /// instead of adding it to the open one.
    /// </summary>
    public void BakingAddIngredient(string ingredient) {
        if (m_currentActivityEvent == null) {
            return;
        }

        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.BakingActivity);
        dataToSend.Add("Ingredient", ingredient);

        Debug.Log("AnalyticsManager::BakingAddIngredient");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();
    }

    /// <summary>
    /// Same as BakingAddIngredient, with the "Topping" key.
    /// </summary>
    public void BakingSetTopping(string topping) {
        if (m_currentActivityEvent == null) {
            return;
        }     

        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.BakingActivity);
        dataToSend.Add("Topping", topping);

        Debug.Log("AnalyticsManager::BakingSetTopping");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();     
    }

    public void BathStartActivity() {
        StartActivity(AnalyticEventNames.BathActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.BathScreen);
    }

    public void BathroomToilet() {
        STAnalyticsEvent.Send(AnalyticEventNames.ToiletActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.ToiletScreen);
    }

    public void BathroomBrushTeeth() {
        STAnalyticsEvent.Send(AnalyticEventNames.TeethActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.TeethScreen);
    }

    public void GardenStartFruitActivity() {
        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.GardenFruitScreen);
    }

    public void GardenStartPlantActivity() {
        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.GardenPlantScreen);
    }

    /// <summary>
    /// The garden methods send their event at once and, unlike the baking ones, don't need an open
    /// activity.
    /// </summary>
    public void GardenPlantSeed(string seedType) {
        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.GardenActivity);
        dataToSend.Add("SeedsPlanted", seedType);

        Debug.Log("AnalyticsManager::GardenPlantSeed");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();
    }

    public void GardenHarvest(string type) {
        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.GardenActivity);
        dataToSend.Add("GardenHarvest", type);

        Debug.Log("AnalyticsManager::GardenHarvestPlant");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();
    }

    public void GardenPickFruit(string fruitType) {
        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.GardenActivity);
        dataToSend.Add("FruitPicked", fruitType);

        Debug.Log("AnalyticsManager::GardenPickFruit");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();
    }

    public void GardenBasketDrop(string type) {
        var dataToSend = new STAnalyticsEvent(AnalyticEventNames.GardenActivity);
        dataToSend.Add("BasketDrop", type);

        Debug.Log("AnalyticsManager::GardenBasketDrop");
        Debug.Log(dataToSend.ToString());
        dataToSend.Send();
    }

    public void SnuffyBeginActivity() {
        StartActivity(AnalyticEventNames.SnuffyActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.SnuffyScreen);
    }

    /// <summary>
    /// Buckets both throw counts into the open event under separate keys.
    /// </summary>
    public void SnuffyUpdateCounters(int user, int miffy) {
        if (m_currentActivityEvent == null) {
            return;
        }

        UpdateThrowCounter(user, "UserThrowCount");
        UpdateThrowCounter(miffy, "MiffyThrowCount");
    }

    /// <summary>
    /// Buckets by tens, with anything up to 10 (zero or negative too) in "Throws: 0-10". For
    /// example, 15 gives "Throws: 11-20" and 57 gives "Throws: 51+".
    /// </summary>
    void UpdateThrowCounter(int counter, string payload) {
        if (counter <= 10) {
            m_currentActivityEvent.Add(payload, "Throws: 0-10");
        }
        else if (counter <= 20) {
            m_currentActivityEvent.Add(payload, "Throws: 11-20");
        }
        else if (counter <= 30) {
            m_currentActivityEvent.Add(payload, "Throws: 21-30");
        }
        else if (counter <= 40) {
            m_currentActivityEvent.Add(payload, "Throws: 31-40");
        }
        else if (counter <= 50) {
            m_currentActivityEvent.Add(payload, "Throws: 41-50");
        }
        else {
            m_currentActivityEvent.Add(payload, "Throws: 51+");
        }
    }

    public void BlocksBeginActivity() {
        StartActivity(AnalyticEventNames.BlocksActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.BlockScreen);
    }

    public void KiteBeginActivity() {
        StartActivity(AnalyticEventNames.KiteActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.KiteScreen);
    }

    public void ScooterBeginActivity() {
        StartActivity(AnalyticEventNames.ScooterActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.ScooterScreen);
    }

    public void PaintingBeginActivity() {
        // Uses a literal event name where the other activities use an AnalyticEventNames constant.
        StartActivity("com.st.miffy.paintingActivity");

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.PaintingScreen);
    }

    public void DreamStartActivity() {
        StartActivity(AnalyticEventNames.DreamActivity);

        LocalyticsUnity.Localytics.TagScreen(AnalyticScreenNames.DreamScreen);
    }

    /// <summary>
    /// Star keys are "DefaultStars" and "SpecialStars". Zero has its own bucket, then buckets of
    /// ten, and any count above 40 is labelled "Count: 41-50", so 75 reports that. Shooting stars
    /// are sent as the raw count, e.g. "SpecialShootingStars" with "Count: 3".
    /// </summary>
    public void UpdateDreamPayload(DreamPayload payload) {
        if (m_currentActivityEvent == null) {
            return;
        }

        foreach (var item in payload.Stars) {
            var key = string.Format("{0}Stars", item.Key);
            var count = item.Value;

            if (count == 0) {
                m_currentActivityEvent.Add(key, "Count: 0");
            }
            else if (count <= 10) {
                m_currentActivityEvent.Add(key, "Count: 1-10");
            }
            else if (count <= 20) {
                m_currentActivityEvent.Add(key, "Count: 11-20");
            }
            else if (count <= 30) {
                m_currentActivityEvent.Add(key, "Count: 21-30");
            }
            else if (count <= 40) {
                m_currentActivityEvent.Add(key, "Count: 31-40");
            }
            else {
                m_currentActivityEvent.Add(key, "Count: 41-50");
            }
        }

        foreach (var item in payload.ShootingStars) {
            var key = string.Format("{0}ShootingStars", item.Key);
            m_currentActivityEvent.Add(key, string.Format("Count: {0}", item.Value));
        }
    }
    #endregion Activities

    #region Settings
    public void SettingsMuteAudio() {
    }

    public void SettingsOpenBookshelf() {
    }
    #endregion

    /// <summary>
    /// Overwrites any open event unsent and restarts the timer.
    /// </summary>
    void StartActivity(string name) {
        m_currentActivityEvent = new STAnalyticsEvent(name);
        m_currentActivityStartTime = Time.time;
    }

    /// <summary>
    /// Rounds up, so 61 seconds gives ceil(1.017) = 2 and a zero duration gives 0. The caller's
    /// threshold of 20 turns 25 minutes into "Minute_020+".
    /// </summary>
    int TimerToMinutes() {
        float duration = Time.time - m_currentActivityStartTime;
        return Mathf.CeilToInt(duration / 60.0f);
    }

    /// <summary>
    /// CompleteActivity, ExitActivity and AbortActivitySession differ only in the end reason and
    /// timer key. Each sends through SendActivityEvent, which clears the activity.
    /// </summary>
    public void CompleteActivity() {
        if (m_currentActivityEvent == null) {
            return;
        }

        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivityEnd, AnalyticPayloadStrings.ActivityFinished);
        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivityFinishedTimer, "Minute", TimerToMinutes(), 20);

        SendActivityEvent();
    }

    /// <summary>
    /// Used when the player leaves before finishing; the timer goes under the exit key.
    /// </summary>
    public void ExitActivity() {
        if (m_currentActivityEvent == null) {
            return;
        }

        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivityEnd, AnalyticPayloadStrings.ActivityExit);
        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivityExitTimer, "Minute", TimerToMinutes(), 20);

        SendActivityEvent();
    }

    /// <summary>
    /// Called only from OnApplicationPause.
    /// </summary>
    void AbortActivitySession() {
        if (m_currentActivityEvent == null) {
            return;
        }

        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivityEnd, AnalyticPayloadStrings.ActivitySessionEnded);
        m_currentActivityEvent.Add(AnalyticPayloadStrings.ActivitySessionEndedTimer, "Minute", TimerToMinutes(), 20);

        SendActivityEvent();
    }

    /// <summary>
    /// The event is cleared even when it is not sent because the manager isn't initialized, so that
    /// activity is dropped.
    /// </summary>
    void SendActivityEvent() {
        if (IsInitialized && m_currentActivityEvent != null) {
            Debug.LogFormat("AnalyticsManager::SendActivityEvent - {0}", m_currentActivityEvent.Name);
            Debug.Log(m_currentActivityEvent.ToString());
            m_currentActivityEvent.Send();
        }

        m_currentActivityEvent = null;
    }

    /// <summary>
    /// Tags the failure with the SKU only.
    /// </summary>
    public void OnPurchaseFailed(string sku) {
        Dictionary<string, string> localyticsData = new Dictionary<string, string>();
        localyticsData.Add("sku_name", sku);
        LocalyticsUnity.Localytics.TagEvent("upsell.purchase.failed", localyticsData);
    }

    /// <summary>
    /// The same dictionary is reused for the second event, so the time-since-install event also
    /// carries sku_name.
    /// </summary>
    public void OnPurchaseSucceeded(string sku) {
        Dictionary<string, string> localyticsData = new Dictionary<string, string>();
        localyticsData.Add("sku_name", sku);
        LocalyticsUnity.Localytics.TagEvent("upsell.purchase.succeeded", localyticsData);

        if (PlayerPrefs.HasKey("DateInitialized")) {
            // Parses the string stored at first launch in OnInitialize.
            System.DateTime initDateTime = System.Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
            // Both helpers return truncated ints widened to float, so days is whole. The quarter
            // segment then gives equal ends, e.g. 3 days yields "3 - 3".
            float minutes = GetMinutesSince(initDateTime);
            float days = GetDaysSince(initDateTime);

            localyticsData.Add("minutes since install", minutes.ToString());
            localyticsData.Add("days since install", days.ToString());
            localyticsData.Add("quarter days since install", SegmentIntToString_quarterIncrements(days));
            LocalyticsUnity.Localytics.TagEvent("upsell.purchase.time_since_install_before_purchase", localyticsData);
        }
    }

    /// <summary>
    /// Gives the upper quarter first, then the lower: 2.3 gives ceil(9.2)/4 = 2.5 and floor(9.2)/4
    /// = 2.25, so "2.5 - 2.25".
    /// </summary>
    private string SegmentIntToString_quarterIncrements(float valueIn) {
        float upper = Mathf.Ceil(valueIn * 4f) / 4f;
        float lower = Mathf.Floor(valueIn * 4f) / 4f;
        return upper.ToString() + " - " + lower.ToString();
    }

    /// <summary>
    /// Truncates toward zero, so 1 day 23 hours gives 1.
    /// </summary>
    private int GetDaysSince(System.DateTime previousTime) {
        var diff = System.DateTime.Now.Subtract(previousTime);
        return (int)diff.TotalDays;
    }

    /// <summary>
    /// Truncates the same way, so 90.9 minutes gives 90.
    /// </summary>
    private int GetMinutesSince(System.DateTime previousTime) {
        var diff = System.DateTime.Now.Subtract(previousTime);
        return (int)diff.TotalMinutes;
    }
}
