using UnityEngine;

/// <summary>
/// Game-wide switches, set on the scene's "STUtils" object.
/// </summary>
public class STUtils : MonoBehaviour
{
    public bool _isInAppReviewEnabled = false;
}
