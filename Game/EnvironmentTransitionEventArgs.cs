using UnityEngine;

/// <summary>
/// What a room change tells its listeners: where the character heads, the midground of the room
/// entered.
/// </summary>
public class EnvironmentTransitionEventArgs
{
    public Vector3 BelvidexTarget { get; private set; }

    public EnvironmentTransitionEventArgs(EnvironmentTransition transition) : this(transition.Environment)
    {
    }

    public EnvironmentTransitionEventArgs(Environment environment)
    {
        BelvidexTarget = environment.Midground;
    }
}
