using UnityEngine;

/// <summary>
/// In-app purchases. This is the freemium build: some clothing stays locked until the player
/// unlocks it. Nothing here buys; FreemiumUnlocked is false at every start and never kept.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
    public static bool Freemium
    {
        get { return true; }
    }

    public static bool FreemiumUnlocked
    {
        get { return Instance.m_freemiumUnlocked; }
    }

    public event System.Action OnUnlockedFreemium;

    private bool m_freemiumUnlocked = false;

    /// <summary>
    /// Unlocks the freemium clothing for this run and tells the listeners. Only tests call it.
    /// </summary>
    public void UnlockFreemium()
    {
        m_freemiumUnlocked = true;
        if (OnUnlockedFreemium != null)
            OnUnlockedFreemium();
    }
}
