/*
 * Represents one trait row in character creation. A manually added row sets a placeholder label
 * and, at the end of its first frame, opens a trait-picker popup whose UITraitList components are
 * linked back to it. A randomly generated row skips this, because UICharacterTraitManager assigns
 * its trait directly. Assigning SelectedTrait relabels the row, reports the new and replaced trait
 * costs to UICharacterTraitManager and closes the popup. The minus button withdraws the trait's
 * cost and destroys the row.
 */
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterTraitSelection : MonoBehaviour
{
    [SerializeField] private Button minusButton;
    [SerializeField] private Button addTraitButton;
    [SerializeField] private TextMeshProUGUI defaultText;
    [SerializeField] private GameObject traitWindowPopup;
    private GameObject traitWindowPopupInstance;
    [SerializeField] private TextMeshProUGUI traitName;
    [SerializeField] private string pickTrait = "PickTrait";

    private Traits selectedTrait;
    private Traits previousTrait;

    private Transform MainMenuCanvasTr { get; set; }

    //To determine if this is rand generated object
    [HideInInspector] public bool IsRandomGenerated { get; set; } = false;

    public Traits SelectedTrait
    {
        get => selectedTrait;
        set
        {
            // previousTrait is overwritten only when a trait was already set, so the first pick
            // reports no old trait to subtract.
            if (selectedTrait != null)
            {
                previousTrait = selectedTrait;
            }
            selectedTrait = value;
            //Update name for randomize to detect it properly
            this.name = value.traitDesc;
            // Non-negative costs get a "+"; negative ones already print "-". A modifier of 2 shows
            // "(+2)" and -3 shows "(-3)".
            string modNb = selectedTrait.traitCntModifier < 0 ? "" : "+";
            traitName.text = $"{LocalizationManager.GetTranslation($"Traits/{value.traitName}")} ({modNb}{value.traitCntModifier.ToString()})";
            //Added by default
            UICharacterTraitManager.Instance.UpdateSelectedTraits(true, selectedTrait, previousTrait);
            // By this point the manager has added the new cost and subtracted the replaced one,
            // e.g. swapping a +2 trait for a -1 changes the available points by -3; the popup is
            // closed only if one is open.
            if (traitWindowPopupInstance)
            {
                //Close trait window after selecting one
                Destroy(traitWindowPopupInstance);
            }
        }
    }

    private void OnEnable()
    {
        minusButton.onClick.AddListener(() => RemoveTrait());
        addTraitButton.onClick.AddListener(() => SelectTrait());
    }

    private IEnumerator Start()
    {
        if (MainMenuCanvasTr == null)
        {
            //Canvas ref
            GameObject MainMenuCanvas = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Canvas));
            if (MainMenuCanvas != null)
            {
                MainMenuCanvasTr = MainMenuCanvas.GetComponent<Canvas>().transform;
            }
        }

        //Don't setup description when random
        if (IsRandomGenerated) { yield break; }

        // Only manual rows reach this point; they show the translated placeholder, then open the
        // picker.
        defaultText.text = LocalizationManager.GetTranslation($"Traits/{pickTrait}");
        yield return new WaitForEndOfFrame();
        SelectTrait();
    }

    private void OnDisable()
    {
        if (minusButton != null) { minusButton.onClick.RemoveAllListeners(); }
        if (addTraitButton != null) { addTraitButton.onClick.RemoveAllListeners(); }
    }

    private void OnDestroy()
    {
        if (minusButton != null) { minusButton.onClick.RemoveAllListeners(); }
        if (addTraitButton != null) { addTraitButton.onClick.RemoveAllListeners(); }
    }

    private void SelectTrait()
    {
        //When clicked on Non selected HelpDesc, give popup list of traits
        traitWindowPopupInstance = Instantiate(traitWindowPopup, MainMenuCanvasTr);
        traitWindowPopupInstance.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(this.transform);
        // Inactive children are included, so every trait entry, visible or not, calls back to this
        // row.
        UITraitList[] uITraitList = traitWindowPopupInstance.GetComponentsInChildren<UITraitList>(true);
        foreach (UITraitList trait in uITraitList)
        {
            trait.UICharacterTraitSelection = this;
        }
    }

    private void RemoveTrait()
    {
        // A null old trait means only this row's cost is removed; with no selected trait the
        // manager returns without changes.
        UICharacterTraitManager.Instance.UpdateSelectedTraits(false, selectedTrait, null);
        Destroy(this.gameObject);
    }
}
