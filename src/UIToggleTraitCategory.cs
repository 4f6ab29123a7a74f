/*
 * Spawns a collapsible category next to this object and opens or closes it on each click of the
 * expand button, switching the button sprite to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleTraitCategory : MonoBehaviour
{
    [SerializeField]
    private Sprite openMenuSprite;

    [SerializeField]
    private Sprite closedMenuSprite;

    [SerializeField]
    private GameObject toggleCategory;

    [SerializeField]
    private Button expandableButton;

    [SerializeField]
    private Image buttonImage;

    /// <summary>
    /// Starts true, so the first click sets it to false, hides the category and shows the open
    /// sprite.
    /// </summary>
    private bool ToggleButtonState {get; set;} = true;

    void Start()
    {
        GameObject newCategory = Instantiate(toggleCategory, transform.parent);
        newCategory.transform.SetAsLastSibling();
        // The prefab reference is replaced by the spawned copy, so clicks toggle the copy, which
        // is placed last under the same parent.
        toggleCategory = newCategory;

        buttonImage.sprite = closedMenuSprite;

        expandableButton.onClick.AddListener(() =>
        {
            ButtonPressed();
        });
    }

    private void ButtonPressed()
    {
        ToggleButtonState = !ToggleButtonState;

        if (toggleCategory != null)
        {
            if (ToggleButtonState)
            {
                buttonImage.sprite = closedMenuSprite;
            }
            else
            {
                buttonImage.sprite = openMenuSprite;
            }

            toggleCategory.SetActive(ToggleButtonState);
        }
    }
}
