using UnityEngine;

/// <summary>
/// Turns the character's head towards what she looks at, following it each frame.
/// </summary>
public class HeadLookAt : MonoBehaviour
{
    private Transform m_target;

    public void LookAt(Transform target)
    {
        m_target = target;
    }

    void LateUpdate()
    {
        if (m_target != null)
            transform.LookAt(m_target);
    }
}
