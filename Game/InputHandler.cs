using System;
using UnityEngine;

/// <summary>
/// The game's pointer input, on the main camera: one touch, or the left mouse button. A quick long
/// move raises OnSwiped, before OnReleased. enableInput(false) stops every event until re-enabled.
/// </summary>
public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// A swipe ends within this many seconds of the press and covers this share of the screen height.
    /// </summary>
    private const float SwipeMaxTime = 0.5f;
    private const float SwipeMinDistance = 0.1f;

    public event Action<Vector2> OnPressed;
    public event Action<Vector2, Vector2> OnDragged;
    public event Action<Vector2> OnHold;
    public event Action<Vector2> OnReleased;
    public event Action<Vector2, Vector2> OnSwiped;

    private bool m_inputEnabled = true;
    private bool m_pressed = false;
    private Vector2 m_pressPosition;
    private Vector2 m_lastPosition;
    private float m_pressTime;

    /// <summary>
    /// The axis unit vector nearest the move from start to end; zero when there is no move.
    /// </summary>
    public static Vector2 SnappedDirection(Vector2 start, Vector2 end)
    {
        Vector2 move = end - start;

        if (move == Vector2.zero) { return Vector2.zero; }

        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
        {
            return move.x > 0 ? Vector2.right : Vector2.left;
        }

        return move.y > 0 ? Vector2.up : Vector2.down;
    }

    /// <summary>
    /// Sent by NoInternet through Camera.main.SendMessage; a press in progress is dropped.
    /// </summary>
    public void enableInput(bool value)
    {
        m_inputEnabled = value;
        m_pressed = false;
    }

    private void Update()
    {
        if (!m_inputEnabled) { return; }

        bool down;
        bool held;
        Vector2 position;

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            position = touch.position;
            down = touch.phase == TouchPhase.Began;
            held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
        }
        else
        {
            position = Input.mousePosition;
            down = Input.GetMouseButtonDown(0);
            held = Input.GetMouseButton(0);
        }

        if (down && !m_pressed)
        {
            m_pressed = true;
            m_pressPosition = m_lastPosition = position;
            m_pressTime = Time.time;

            if (OnPressed != null) { OnPressed(position); }
        }
        else if (m_pressed && held)
        {
            if (position != m_lastPosition)
            {
                if (OnDragged != null) { OnDragged(position, position - m_lastPosition); }
                m_lastPosition = position;
            }
            else if (OnHold != null)
            {
                OnHold(position);
            }
        }
        else if (m_pressed && !held)
        {
            m_pressed = false;

            bool quick = Time.time - m_pressTime <= SwipeMaxTime;
            if (quick && Vector2.Distance(m_pressPosition, position) >= Screen.height * SwipeMinDistance && OnSwiped != null)
            {
                OnSwiped(m_pressPosition, position);
            }

            if (OnReleased != null) { OnReleased(position); }
        }
    }
}
