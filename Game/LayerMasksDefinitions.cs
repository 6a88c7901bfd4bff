using UnityEngine;

/// <summary>
/// The layer masks of the world's raycasts.
/// </summary>
public class LayerMasksDefinitions : MonoBehaviour
{
    private static LayerMasksDefinitions _instance;
    public static LayerMasksDefinitions GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<LayerMasksDefinitions>();
        return _instance;
    }

    /// <summary>
    /// The character's layer, 8.
    /// </summary>
    public int characterLayerMask = 1 << 8;
}
