/*
 * A trait button in the popup: clicking it assigns its Trait to the linked
 * UICharacterTraitSelection, whose setter labels the row and reports the choice.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UICharacterTraitUpdate : MonoBehaviour
{
    public Traits Trait { get; set; }

    public UICharacterTraitSelection UICharacterTraitSelection { get; set; }
    private Button MyButton { get; set; }

    private void OnEnable()
    {
        MyButton = GetComponent<Button>();
        MyButton.onClick.AddListener(() => AddTrait());
    }

    private void OnDisable()
    {
        MyButton.onClick.RemoveAllListeners();
    }

    private void AddTrait()
    {
        // Both Trait and UICharacterTraitSelection must be set before a click.
        UICharacterTraitSelection.SelectedTrait = Trait;
    }
}
