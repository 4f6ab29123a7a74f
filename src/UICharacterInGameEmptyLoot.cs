using UnityEngine;

//This class allow for the loot pass through when one of the character empty slot is present on screen
//We mostly use it to hide the character UI pin so we don't block screen view and allow for clear vision

[RequireComponent(typeof(UICharacterInGameEmpty))]
public class UICharacterInGameEmptyLoot : MonoBehaviour
{
    private bool MouseIsInside { get; set; }
    private bool MouseIsOutside { get; set; } = true;
    private UICharacterInGameEmpty UICharacterInGameEmpty { get; set; }
    private RectTransform RectTr { get; set; }

    #region Default Unity Methods

    void OnEnable()
    {
        if (!UICharacterInGameEmpty)
        {
            UICharacterInGameEmpty = GetComponent<UICharacterInGameEmpty>();
        }

        RectTr = GetComponent<RectTransform>();
    }

    void Update()
    {
        // Input.mousePosition is in screen pixels, and this converts it straight into the rect's
        // local space.
        Vector2 rectMousePosition = RectTr.InverseTransformPoint(Input.mousePosition);
        
        //If it's outside, we check for the inside
        if (MouseIsOutside)
        {
            if (RectTr.rect.Contains(rectMousePosition))
            {
                if (!MouseIsInside)
                {
                    UpdateCanvasGroup(false);
                }
                MouseIsInside = true;
                MouseIsOutside = false;
            }
        }

        //if it's inside we check for the outside
        if (MouseIsInside)
        {
            if (!RectTr.rect.Contains(rectMousePosition))
            {
                if (!MouseIsOutside)
                {
                    UpdateCanvasGroup(true);
                }
                MouseIsOutside = true;
                MouseIsInside = false;
            }
        }
    }

    private void UpdateCanvasGroup(bool enableIt)
    {
        // No fading happens while a portrait is being dragged, so the drop target keeps the same
        // look.
        if (UICharacterInGame.CurrentDraggedCharacter)
        {
            return;
        }
        UICharacterInGameEmpty.UpdateCanvasGroup(enableIt, true);
    }

    #endregion
}
