using UnityEngine;

/// <summary>
/// A room of the house. Its own position is its midground, where the character stands; its
/// transitions lead to the neighbouring rooms.
/// </summary>
public class Environment : MonoBehaviour
{
    public Transform SpawnPoint;
    public Color SkyColor = Color.gray;
    public Color EquatorColor = Color.gray;
    public Color GroundColor = Color.gray;
    public EnvironmentTransition LeftEnvironmentTransition;
    public EnvironmentTransition RightEnvironmentTransition;
    public EnvironmentTransition UpEnvironmentTransition;
    public EnvironmentTransition DownEnvironmentTransition;
    /// <summary>
    /// Whether the character may come in on her scooter.
    /// </summary>
    public bool CanScooter;

    public Vector3 Midground
    {
        get { return transform.position; }
    }
}
