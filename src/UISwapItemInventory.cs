using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Used to swap Items between inventories.
/// </summary>
public class UISwapItemInventory : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        _ = Input.GetKeyDown(KeyCode.Mouse1);
    }
}
