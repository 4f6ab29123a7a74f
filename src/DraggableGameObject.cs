using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves a UI panel by the pointer's movement each drag event.
/// </summary>
public class DraggableGameObject : MonoBehaviour, IDragHandler
{
    private RectTransform m_transform; // all UI objects are Rect Transforms


    public void OnDrag(PointerEventData eventData)
    {
        // for non physics stuff, we use delta 
        m_transform.position += new Vector3(eventData.delta.x, eventData.delta.y);
    }

    private void Start()
    {
        // Cached in Start, so a drag arriving before Start would hit a null transform.
        m_transform = gameObject.GetComponent<RectTransform>();
    }
}
