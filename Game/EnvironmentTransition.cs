using UnityEngine;

/// <summary>
/// The way to a neighbouring room: the room, how long the character takes to get there (0 jumps
/// at once), and how far beside its midground she stops.
/// </summary>
public class EnvironmentTransition : MonoBehaviour
{
    public Environment Environment;
    public float TransitionTime = 2f;
    public float SpawnTargetXOffset;
}
