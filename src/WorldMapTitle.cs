/*
 * Keeps a static flag true while the pointer is over this element; being static, it is shared by
 * every instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldMapTitle : MonoBehaviour, 
    IPointerEnterHandler, IPointerExitHandler
{
    public static bool IsMouseOverWorldMapTitle { get; set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsMouseOverWorldMapTitle = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsMouseOverWorldMapTitle = false;
    }
}
