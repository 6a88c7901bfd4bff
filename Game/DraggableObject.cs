using UnityEngine;

/// <summary>
/// An object the player can drag. It keeps its last step, the way it was thrown.
/// </summary>
public class DraggableObject : MonoBehaviour
{
    private Vector3 m_delta;

    public Vector3 GetDelta()
    {
        return m_delta;
    }

    /// <summary>
    /// Moves the object to position, keeping the step as its delta.
    /// </summary>
    public void MoveTo(Vector3 position)
    {
        m_delta = position - transform.position;
        transform.position = position;
    }
}
