using UnityEngine;

/// <summary>
/// Session metrics: the launches so far (kept in PlayerPrefs, this launch included) and the
/// seconds since this session, the launch, began.
/// </summary>
public class STAppMetrics : Singleton<STAppMetrics>
{
    public int sessionCount { get; private set; }

    public float sessionDuration
    {
        get
        {
            return Time.realtimeSinceStartup;
        }
    }

    public static STAppMetrics instance
    {
        get
        {
            return Instance;
        }
    }

    private void Awake()
    {
        sessionCount = PlayerPrefs.GetInt("STAppMetrics.SessionCount", 0) + 1;
        PlayerPrefs.SetInt("STAppMetrics.SessionCount", sessionCount);
        PlayerPrefs.Save();
        Debug.Log("STAppMetrics::Awake - Session " + sessionCount);
    }
}
