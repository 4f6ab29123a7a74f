/*
 * Builds the trait title and trait category header under this object once. It then keeps the
 * category header visible only while the selected character has at least one trait. EnableCanvas
 * creates the headers a frame later on first use and subscribes to character selection and panel
 * change events. DisableCanvas removes those subscriptions.
 */
using System.Collections;
using UnityEngine;

public class UICreateTraits : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Trait Title")]
    private GameObject traitsTitle;

    [Tooltip("Trait Category Title Button")]    
    [SerializeField]
    private GameObject traitsCategoryTitle;

    private GameObject TraitsCategoryTitleInstance { get; set; }

    public bool is1stTimeCreated;

    //Generate Traits.
    public void GenerateUITraits()
    {
        GenerateTraits();
    }

    public void EnableCanvas()
    {
        StartCoroutine(WaitAFrame());

        // Removing before adding keeps a single subscription when EnableCanvas is called more than
        // once.
        UICharacterIconCreation.CharacterSelectionChanged -= SetTraitsCategoryVisible;
        UICharacterIconCreation.CharacterSelectionChanged += SetTraitsCategoryVisible;

        UIMainWindow.PanelHasChanged += PanelHasChanged;

        // On the first call the header does not exist yet, so this returns early and the coroutine
        // sets visibility after creating it.
        SetTraitsCategoryVisible();
    }

    public void DisableCanvas()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= SetTraitsCategoryVisible;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Skills)
        {
            SetTraitsCategoryVisible();
        }
    }

    private IEnumerator WaitAFrame()
    {        
        // Once the headers exist, generation is skipped, so later enables add no duplicates.
        if (is1stTimeCreated) yield break;
        yield return new WaitForEndOfFrame();
        GenerateTraits();
        SetTraitsCategoryVisible();
    }

    private void SetTraitsCategoryVisible()
    {
        if (TraitsCategoryTitleInstance == null)
        {
            return;
        }

        if (PlayerManager.Instance.ReturnCurrentSelectedCharacter().playerTraits.Count < 1)
        {
            TraitsCategoryTitleInstance.SetActive(false);
        }
        else
        {
            TraitsCategoryTitleInstance.SetActive(true);
        }
    }

    private void GenerateTraits()
    {
        GameObject newTrait = Instantiate(traitsTitle, transform);
        // Each new object goes after the existing children, which puts the title before the
        // category header.
        newTrait.transform.SetAsLastSibling();

        TraitsCategoryTitleInstance = Instantiate(traitsCategoryTitle, transform);
        TraitsCategoryTitleInstance.transform.SetAsLastSibling();

        is1stTimeCreated = true;
    }
}
