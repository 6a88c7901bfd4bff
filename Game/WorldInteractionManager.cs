using UnityEngine;

/// <summary>
/// The world's input switch: while SuspendInput is set, presses select and drag nothing.
/// </summary>
public class WorldInteractionManager : MonoBehaviour
{
    private static WorldInteractionManager _instance;
    public static WorldInteractionManager GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<WorldInteractionManager>();
        return _instance;
    }

    public bool SuspendInput;
}
