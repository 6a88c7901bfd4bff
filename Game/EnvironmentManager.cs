/*
 * Moves the camera target, the character and the ambient lighting between linked environments.
 * Swipes pass through filters (lock, a pressed selection, a just-started item drag, and the
 * character state), then snap to a direction that picks one of the current environment's four
 * neighbouring transitions. A transition with a positive time runs as a coroutine that walks the
 * character over and tweens the ambient colors. Otherwise the manager jumps at once, placing the
 * character at the spawn point. BeginTransition and EndTransition bracket every change and also
 * toggle the drag permission that CanDrag combines with the character state.
 */
using UnityEngine;

using System.Collections;

public class EnvironmentManager : MonoBehaviour
{
    private static EnvironmentManager _instance;
    public static EnvironmentManager GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<EnvironmentManager>();
        return _instance;
    }

    [SerializeField] InputHandler m_inputHandler = null;
    [SerializeField] SelectionManager m_selectionManager = null;

    [SerializeField] DragManager m_dragManager = null;
    [SerializeField] CharacterMovementManager m_movementManager = null;
    [SerializeField] private Environment m_currentEnvironment = null;

    [SerializeField] private Transform m_cameraTarget = null;
    [SerializeField] private CameraBehaviour m_cameraBehaviour;

    [SerializeField] private Light m_environmentUnderlight = null;
    [SerializeField] private CharacterBehaviour m_character = null;
    [SerializeField] private TutorialManager m_tutorialManager = null;

    /// <summary>
    /// Set when the DragManager starts dragging and cleared on pointer release. If it is still set
    /// when a swipe arrives, that swipe is ignored and the flag is cleared.
    /// </summary>
    private bool m_draggingItem;
    private bool m_movingToEnvironment;
    private bool m_lockEnvironment = false;
    private bool m_canDrag = true;

    /// <summary>
    /// Earliest time the null-transition message may be logged again. It moves five seconds ahead
    /// after each log, so repeated swipes toward a missing neighbour log at most once every five
    /// seconds.
    /// </summary>
    private System.DateTime reportNullParameterTime = System.DateTime.Now;

    public event System.Action<EnvironmentTransitionEventArgs> BeginTransition;
    public event System.Action EndTransition;

    public event System.Action<string> EnvironmentLockedTutorial;

    public Environment CurrentEnvirontment
    {
        get { return m_currentEnvironment; }
    }

    public bool Locked { get { return m_lockEnvironment; } }

    /// <summary>
    /// True only while DoTransition runs, and ValidateTransition refuses new transitions during
    /// that time. Instant jumps never set it.
    /// </summary>
    public bool Transitioning { get; private set; }

    public bool CanDrag()
    {
        int characterState = m_character.GetState();
        // Dragging is refused between BeginTransition and EndTransition, and outside the idle,
        // walking and scooter states.
        return m_canDrag && (characterState == CharacterBehaviour.STATE_IDLE || characterState == CharacterBehaviour.STATE_WALKING || characterState == CharacterBehaviour.STATE_SCOOTER);
    }

    void Start()
    {
        m_dragManager.OnDraggedObject += (draggable) => 
        { 
            m_draggingItem = true; 
        };
        m_inputHandler.OnReleased += (position) => 
        { 
            m_draggingItem = false; 
        };
        m_inputHandler.OnSwiped += SwipeEnvironmentInteraction;
        
        m_cameraTarget.position = m_currentEnvironment.Midground;
        
        if(m_cameraBehaviour == null)
            m_cameraBehaviour = FindObjectOfType<CameraBehaviour>();

        // Block environment dragging moving.
        BeginTransition += t => { m_canDrag = false; };
        EndTransition += () => { m_canDrag = true; };

        // The camera target already took the serialized environment's midground above.
        // JumpToEnvironmentPosition below then repositions everything for this replacement found
        // by name.
        if (GameModeSelection.SNUFFY_ACTIVITY)
        {
            m_currentEnvironment = GameObject.Find("SnuffyBallActivityEnvironment").GetComponent<Environment>();
            Debug.Log("Snuffy!");
        }

        AudioManager.GetInstance().PlayBackgroundSound(Singleton<GameConfigurationManager>.Instance.Audio.Environment.Next<string>(), 2f);

        // Passing true runs the full setup: the transition events, character placement, ambient
        // colors and the return to the main camera.
        JumpToEnvironmentPosition(true);
    }

    private void SwipeEnvironmentInteraction(Vector2 startPosition, Vector2 endPosition)
    {
        if (m_lockEnvironment)
            return;

        // Any object selected by the last press blocks environment swipes, so moving an item
        // across the screen does not change the room.
        if(m_selectionManager.LastPressSelectionObject != null)
        {
            //The belvidex has a giving item
            // Indicate to controller that the drag operation was not successful, so its origina position can be recovered.
            Debug.Log("Can't transition, presed> " + m_selectionManager.LastPressSelectionObject);
            return;
        }

        if(m_draggingItem)
        {
            m_draggingItem = false;
            return;
        }

        if(CanDrag())
        {
            // Always stop using the scooter when environment is swiped.
            m_character.Stop();
            // The snapped direction is negated, so a swipe that snaps to Vector2.left requests the
            // right-hand transition.
            Transition(-InputHandler.SnappedDirection(startPosition, endPosition));
        }
    }

    private void JumpToEnvironmentPosition(bool changedEnvironment)
    {
        if(m_currentEnvironment.SpawnPoint != null)
            m_cameraTarget.position = m_currentEnvironment.SpawnPoint.position;
        else
            m_cameraTarget.position = m_currentEnvironment.Midground;

        if(changedEnvironment)
        {
            // Firing BeginTransition and then EndTransition back to back lets listeners react to
            // the change and leaves m_canDrag true again.
            OnBeginTransition(new EnvironmentTransitionEventArgs(m_currentEnvironment));
            OnEndTransition(); 
            
            if(m_currentEnvironment.SpawnPoint != null)
            {
                m_character.transform.position = m_currentEnvironment.SpawnPoint.position;
                m_character.transform.rotation = m_currentEnvironment.SpawnPoint.rotation;
            }

            // After being placed at the spawn point, the character is sent toward the
            // environment's midground.
            m_character.Move(m_currentEnvironment.Midground, false);
            SetAmbientColor(m_currentEnvironment, false);
            CameraManager.GetInstance().ReturnToMainCamera();
        }

        m_cameraBehaviour.FixPosition();
    }

    /// <summary>
    /// Only the four exact unit vectors match. Any other value, such as a diagonal or zero, returns
    /// false without transitioning.
    /// </summary>
    public bool Transition(Vector2 direction)
    {
        if(direction == Vector2.left)
            return Transition(CurrentEnvirontment.LeftEnvironmentTransition);
        else if(direction == Vector2.right)
            return Transition(CurrentEnvirontment.RightEnvironmentTransition);
        else if(direction == Vector2.up)
            return Transition(CurrentEnvirontment.UpEnvironmentTransition);
        else if(direction == Vector2.down)
            return Transition(CurrentEnvirontment.DownEnvironmentTransition);
        else
            return false;
    }

    /// <summary>
    /// Returns true as soon as validation passes, even though an animated transition finishes later
    /// in the coroutine.
    /// </summary>
    public bool Transition(EnvironmentTransition transition)
    {
        if(ValidateTransition(transition))
        {
            // Only transition when the transition has an animation time.
            if(transition.TransitionTime > 0)
                StartCoroutine(DoTransition(transition));
            else
            {
                m_currentEnvironment = transition.Environment;
                JumpToEnvironmentPosition(true);
            }
            
            // StartCoroutine runs DoTransition up to its first yield before this line. So
            // OnBeginTransition and the first move happen while m_currentEnvironment still holds
            // the old environment, and only afterwards is the destination stored.
            m_currentEnvironment = transition.Environment;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks run in order, and the first failing check returns false. The order matters: the lock
    /// and the null parameter are checked before any member of the transition is read.
    /// </summary>
    private bool ValidateTransition(EnvironmentTransition transition)
    {
        if (m_lockEnvironment)
        {
            Debug.Log("EnvironmentManager::ValidateTransition - Cannot transition, as the environment is locked.");
            return false;
        }
        
        if(transition == null)
        {
            System.DateTime now = System.DateTime.Now;
            if(now > reportNullParameterTime)
            {
                Debug.Log("EnvironmentManager::ValidateTransition - Cannot transition, the parameter is null.");
                reportNullParameterTime = now.AddSeconds(5);
            }

            return false;
        }
        
        if(Transitioning)
        {
            Debug.Log("EnvironmentManager::ValidateTransition - Cannot transition, Already transitioning.");
            return false;
        }
        
        // A transition into the environment already shown is refused silently, without a log.
        if(transition.Environment == CurrentEnvirontment)
            return false;
        
        if(transition.Environment == null)
        {
            Debug.Log("EnvironmentManager::ValidateTransition - No environment reference found on transition");
            return false;
        }

        if(m_character.UsingScooter() && !transition.Environment.CanScooter)
        {
            Debug.Log("EnvironmentManager::ValidateTransition - You can't use the scooter in this environmet. You silly Belvidex.");
            return false;
        }

        // * Check if tutorial active and if transition is a locked environment
        if(m_tutorialManager.TutorialActive)
        {
            // Environments are matched by GameObject name. The living room is gated only outside
            // freemium mode, while the kitchen is gated in every mode until the tutorial unlocks
            // it.
            switch (transition.Environment.name)
            {
                case "BelvidexLivingRoom":
                    if (!IAPManager.Freemium && !m_tutorialManager.LivingRoomUnlocked)
                    {
                        if(EnvironmentLockedTutorial != null)
                            EnvironmentLockedTutorial(transition.Environment.name);
                        
                        return false;
                    }
                    break;
                case "BelvidexKitchen":
                    if (!m_tutorialManager.KitchenUnlocked)
                    {
                       if(EnvironmentLockedTutorial != null)
                            EnvironmentLockedTutorial(transition.Environment.name);

                        return false; 
                    }
                    break;
                default:
                    break;
                
            }
        }

        return true;
    }

    private IEnumerator DoTransition(EnvironmentTransition transition)
    {
        Transitioning = true;
        EnvironmentTransitionEventArgs args = new EnvironmentTransitionEventArgs(transition);

        OnBeginTransition(args);

        m_movingToEnvironment = true;
        // The move is issued again once the wait ends, with the same target and offset.
        m_movementManager.MoveToEnvironment(args.BelvidexTarget, m_character, transition.SpawnTargetXOffset);
        yield return new WaitForSeconds(transition.TransitionTime);
        m_movementManager.MoveToEnvironment(args.BelvidexTarget, m_character, transition.SpawnTargetXOffset);

        // By now m_currentEnvironment holds the destination, because Transition assigns it right
        // after StartCoroutine returns, so the colors tween toward the new environment.
        SetAmbientColor(m_currentEnvironment, true);
        OnEndTransition();

        m_movingToEnvironment = false;
        Transitioning = false;
    }

    protected void OnBeginTransition(EnvironmentTransitionEventArgs args)
    {
        if (null != BeginTransition)
            BeginTransition(args);
    }

    protected void OnEndTransition()
    {
        if (null != EndTransition)
            EndTransition();
    }

    /// <summary>
    /// Skips ValidateTransition, so only the lock and null are checked. Unlike
    /// SetCurrentEnvironment, it jumps even when the environment is already current.
    /// </summary>
    public void MoveToEnvironment(Environment environment)
    {
        if (m_lockEnvironment)
            return;

        if (environment == null)
            return;

        // Reports to analytics only for the step from the house exterior into the hall, matched by
        // GameObject name.
        if(m_currentEnvironment && m_currentEnvironment.name == "BelvidexHouseExterior" && environment.name == "BelvidexHall")
      		Singleton<AnalyticsManager>.Instance.EnvironmentHall();

        m_currentEnvironment = environment;
        JumpToEnvironmentPosition(true);
    }

    /// <summary>
    /// The smooth path tweens the ambient sky, equator and ground colors. The direct path writes
    /// them to RenderSettings at once.
    /// </summary>
    private void SetAmbientColor(Environment environment, bool smooth)
    {
        if (smooth)
        {
            Tweens.PlayTweenAmbientColor(environment.SkyColor, environment.EquatorColor, environment.GroundColor, 1f, Tweens.EasingMode.outQuad);
        }
        else
        {
            RenderSettings.ambientSkyColor    = environment.SkyColor;
            RenderSettings.ambientEquatorColor = environment.EquatorColor;
            RenderSettings.ambientGroundColor  = environment.GroundColor;
        }
    }

    /// <summary>
    /// The lock blocks swipes, both Transition overloads and MoveToEnvironment, but not
    /// SetCurrentEnvironment.
    /// </summary>
    public void LockEnvironment(bool lockEnvironment)
    {
        m_lockEnvironment = lockEnvironment;
    }

    public void SetCurrentEnvironment(Environment environment)
    {
        // Setting the environment that is already current does nothing, so no events fire and the
        // character stays where it is.
        if(m_currentEnvironment != environment)
        {
            m_currentEnvironment = environment;
            JumpToEnvironmentPosition(true);
        }
    }
}
