using UnityEngine;
using LocalyticsUnity;

/// <summary>
/// The game's start (the Bootstrap manager): initializes, once the first scene wakes, the
/// singletons whose jobs need Initialize.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    private void Awake()
    {
        Singleton<LocalisationManager>.Instance.Initialize();
        Singleton<FontManager>.Instance.Initialize();
        Singleton<SwipGateHandler>.Instance.Initialize();
        Singleton<AnalyticsManager>.Instance.Initialize();
    }
}
