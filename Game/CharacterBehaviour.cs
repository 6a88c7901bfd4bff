using UnityEngine;

/// <summary>
/// The character. She walks (or runs) to a point over frames and may ride her scooter; GetState
/// gives one of the STATE_ values.
/// </summary>
public class CharacterBehaviour : MonoBehaviour
{
    public const int STATE_IDLE = 2;
    public const int STATE_WALKING = 4;
    public const int STATE_SCOOTER = 5;

    private static CharacterBehaviour _instance;
    public static CharacterBehaviour GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<CharacterBehaviour>();
        return _instance;
    }

    [SerializeField] private HeadLookAt m_headLookAt = null;
    [SerializeField] private float m_walkSpeed = 3f;
    [SerializeField] private float m_runSpeed = 6f;

    private bool m_moving;
    private bool m_onScooter;
    private Vector3 m_target;
    private float m_speed;

    public HeadLookAt HeadLookAt
    {
        get { return m_headLookAt; }
    }

    public int GetState()
    {
        if (m_onScooter)
            return STATE_SCOOTER;
        return m_moving ? STATE_WALKING : STATE_IDLE;
    }

    public bool UsingScooter()
    {
        return m_onScooter;
    }

    /// <summary>
    /// Gets her on (true) or off her scooter.
    /// </summary>
    public void UseScooter(bool use)
    {
        m_onScooter = use;
    }

    public void Move(Vector3 target, bool run)
    {
        m_target = target;
        m_speed = run ? m_runSpeed : m_walkSpeed;
        m_moving = true;
    }

    /// <summary>
    /// She stops where she is; on her scooter she stays on it.
    /// </summary>
    public void Stop()
    {
        m_moving = false;
    }

    void Update()
    {
        if (!m_moving)
            return;

        transform.position = Vector3.MoveTowards(transform.position, m_target, m_speed * Time.deltaTime);
        if (transform.position == m_target)
            m_moving = false;
    }
}
