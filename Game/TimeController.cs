using UnityEngine;

/// <summary>
/// Keeps the game's time: an activity that ends is reported with the modifier it counts by.
/// </summary>
public class TimeController : Singleton<TimeController>
{
    public void EndActivity(MonoBehaviour activity, float modifier)
    {
        Debug.Log(string.Format("TimeController::EndActivity - {0} ended, modifier {1}", activity.GetType().Name, modifier));
    }
}
