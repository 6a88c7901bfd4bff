using UnityEngine;

/// <summary>
/// Keeps the camera at its offset from the target it follows, easing there each frame.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
    [SerializeField] private Transform m_target = null;
    [SerializeField] private Vector3 m_offset = new Vector3(0, 1, -8);
    [SerializeField] private float m_smoothing = 5f;

    /// <summary>
    /// Snaps the camera to its place at the target.
    /// </summary>
    public void FixPosition()
    {
        transform.position = m_target.position + m_offset;
    }

    void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, m_target.position + m_offset, m_smoothing * Time.deltaTime);
    }
}
