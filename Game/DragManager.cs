using UnityEngine;

/// <summary>
/// Drags the pressed draggable object under the pointer, at its depth from the camera. A dropped
/// object eases back to where its drag began, unless a listener of the drop takes it elsewhere.
/// </summary>
public class DragManager : MonoBehaviour
{
    [SerializeField] InputHandler m_inputHandler = null;
    [SerializeField] SelectionManager m_selectionManager = null;

    public event System.Action<DraggableObject> OnDraggedObject;

    private DraggableObject m_dragged;
    private Vector3 m_dragStart;

    void Awake()
    {
        // Subscribed at Awake, so the drop is handled before the listeners subscribed at Start.
        m_selectionManager.OnSelectedObject += (selectable, position) => DragObject(selectable.GetComponent<DraggableObject>());
        m_selectionManager.OnDeselectedObject += (selectable, position) => Drop();
        m_inputHandler.OnDragged += (position, delta) => Drag(position);
    }

    public void DragObject(DraggableObject draggable)
    {
        m_dragged = draggable;
        if (draggable != null)
            m_dragStart = draggable.transform.localPosition;
    }

    private void Drag(Vector2 position)
    {
        if (m_dragged == null)
            return;

        Camera camera = CameraManager.GetInstance().GetActiveCamera();
        float depth = camera.WorldToScreenPoint(m_dragged.transform.position).z;
        m_dragged.MoveTo(camera.ScreenToWorldPoint(new Vector3(position.x, position.y, depth)));
        if (OnDraggedObject != null)
            OnDraggedObject(m_dragged);
    }

    private void Drop()
    {
        if (m_dragged == null)
            return;

        Tweens.PlayTweenLocalPosition(m_dragged.transform, m_dragStart, 0.3f, Tweens.EasingMode.outQuad);
        m_dragged = null;
    }
}
