using UnityEngine;

/// <summary>
/// Picks what the player presses in the world: the selectable object under the pointer, seen
/// through the active camera. Its release deselects it. Presses are ignored while
/// WorldInteractionManager suspends input.
/// </summary>
public class SelectionManager : MonoBehaviour
{
    [SerializeField] InputHandler m_inputHandler = null;

    public event System.Action<SelectableObject, Vector3> OnSelectedObject;
    public event System.Action<SelectableObject, Vector3> OnDeselectedObject;

    /// <summary>
    /// The object selected by the press in progress; null when there is none.
    /// </summary>
    public SelectableObject LastPressSelectionObject { get; private set; }

    void Awake()
    {
        m_inputHandler.OnPressed += Press;
        m_inputHandler.OnReleased += Release;
    }

    private void Press(Vector2 position)
    {
        if (WorldInteractionManager.GetInstance().SuspendInput)
        {
            Debug.Log("SelectionManager::Press - Input is suspended, the press is ignored.");
            return;
        }

        Ray ray = CameraManager.GetInstance().GetActiveCamera().ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
            LastPressSelectionObject = hit.transform.GetComponent<SelectableObject>();

        if (LastPressSelectionObject != null && OnSelectedObject != null)
            OnSelectedObject(LastPressSelectionObject, position);
    }

    private void Release(Vector2 position)
    {
        SelectableObject selected = LastPressSelectionObject;
        LastPressSelectionObject = null;
        if (selected != null && OnDeselectedObject != null)
            OnDeselectedObject(selected, position);
    }
}
