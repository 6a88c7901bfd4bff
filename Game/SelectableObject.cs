using UnityEngine;

/// <summary>
/// Marks an object of the world that the player can press to pick it up.
/// </summary>
public class SelectableObject : MonoBehaviour
{
}
