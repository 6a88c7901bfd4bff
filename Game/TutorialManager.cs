using UnityEngine;

/// <summary>
/// The tutorial's progress: while it is active, the rooms it has not unlocked stay closed.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public bool TutorialActive;
    public bool LivingRoomUnlocked;
    public bool KitchenUnlocked;
}
