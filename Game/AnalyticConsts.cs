/*
 * Defines string constants for analytics in three groups: event identifiers, screen identifiers
 * and payload keys. Nothing here runs or keeps state. The classes only provide names for other
 * code to use, so changing a value changes the string at every place that uses that constant.
 */
using UnityEngine;


/// <summary>
/// Event identifiers are dotted strings with a shared prefix. The two counters are listed apart
/// from the activity entries. There is one garden event, although two garden screens are declared
/// below.
/// </summary>
public class AnalyticEventNames
{
    public const string SleepCounter = "com.st.miffy.sleepCounter";
    public const string DeliveryCounter = "com.st.miffy.deliveryCounter";

    public const string BookCounter = "com.st.miffy.bookCounter";
    public const string BathActivity = "com.st.miffy.bathActivity";
    public const string KiteActivity = "com.st.miffy.kiteActivity";
    public const string TeethActivity = "com.st.miffy.teethActivity";
    public const string DreamActivity = "com.st.miffy.dreamActivity";
    public const string BlocksActivity = "com.st.miffy.blockActivity";
    public const string BakingActivity = "com.st.miffy.bakingActivity";
    public const string ToiletActivity = "com.st.miffy.toiletActivity";
    public const string SnuffyActivity = "com.st.miffy.snuffyActivity";
    public const string GardenActivity = "com.st.miffy.gardenActivity";
    public const string ScooterActivity = "com.st.miffy.scooterActivity";
    public const string DressingActivity = "com.st.miffy.dressingActivity";
}

/// <summary>
/// Screen identifiers are lowercase and underscore-separated, so none of them equals an event
/// identifier. The garden activity is split into separate fruit and plant screens.
/// </summary>
public class AnalyticScreenNames
{
    public const string MainMenuScreen = "main_menu";
    public const string BakingScreen = "baking_activity";
    public const string BathScreen = "bath_activity";
    public const string BlockScreen = "block_activity";
    public const string DreamScreen = "dream_activity";
    public const string DressingScreen = "dressing_activity";
    public const string GardenFruitScreen = "gardenfruit_activity";
    public const string GardenPlantScreen = "gardenplant_activity";
    public const string KiteScreen = "kite_activity";
    public const string SleepScreen = "sleep_activity";
    public const string SnuffyScreen = "snuffy_activity";
    public const string TeethScreen = "teeth_activity";
    public const string ToiletScreen = "toilet_activity";
    public const string PresentScreen = "present_delivery";
    public const string ScooterScreen = "scooter_activity";
		public const string PaintingScreen = "painting_activity";
		public const string ReadingScreen = "reading_activity";

}

/// <summary>
/// Each payload key's value is the same as its constant's name. Each counter has a User, Global and
/// Session key.
/// </summary>
public class AnalyticPayloadStrings
{
    public const string SleepCounterUser = "SleepCounterUser";
    public const string SleepCounterGlobal = "SleepCounterGlobal";
    public const string SleepCounterSession = "SleepCounterSession";

    public const string DeliveryCounterUser = "DeliveryCounterUser";
    public const string DeliveryCounterGlobal = "DeliveryCounterGlobal";
    public const string DeliveryCounterSession = "DeliveryCounterSession";

    /// <summary>
    /// These are four activity outcome keys.
    /// </summary>
    public const string ActivityEnd = "ActivityEnd";
    public const string ActivityExit = "ActivityExit";
    public const string ActivityFinished = "ActivityFinished";
    public const string ActivitySessionEnded = "ActivitySessionEnded";

    /// <summary>
    /// Timer keys exist for the Exit, Finished and SessionEnded outcomes only. ActivityEnd has no
    /// timer key.
    /// </summary>
    public const string ActivityExitTimer = "ActivityExitTimer";
    public const string ActivityFinishedTimer = "ActivityFinishedTimer";
    public const string ActivitySessionEndedTimer = "ActivitySessionEndedTimer";




}
