/*
 * Resets this RectTransform's local position to uiPosition each time it is enabled; the Vector2
 * converts with a z of 0.
 */
using UnityEngine;

public class UISetPosition : MonoBehaviour
{
    [SerializeField]
    [Header("Replace and set the UI at the specific position.")]
    private Vector2 uiPosition = new(0f, 0f);

    private void OnEnable()
    {
        GetComponent<RectTransform>().localPosition = uiPosition;
    }
}
