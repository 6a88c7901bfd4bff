using UnityEngine;

/// <summary>
/// Knows the camera the world is seen through: the main camera.
/// </summary>
public class CameraManager : MonoBehaviour
{
    private static CameraManager _instance;
    public static CameraManager GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<CameraManager>();
        return _instance;
    }

    private Camera m_activeCamera;

    public Camera GetActiveCamera()
    {
        if (m_activeCamera == null)
            m_activeCamera = Camera.main;
        return m_activeCamera;
    }

    public void ReturnToMainCamera()
    {
        m_activeCamera = Camera.main;
    }
}
