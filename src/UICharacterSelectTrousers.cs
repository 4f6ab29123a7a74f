/*
 * Lets the player cycle through trouser models, the children of one tagged root, showing only the
 * selected child. The list is rebuilt at Start and on each
 * UICharacterSelectRace.ChangeItemReference, restoring the index stored in
 * UICharacterCustomization for Trousers. SetText then swaps the active model and stores the new
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICharacterSelectTrousers : UISettingsSelect
{
    private List<GameObject> allTrousers = new List<GameObject>();

    public GameObject CurrentSelectedTrousers { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        // Indices outside the list fall back to the first trouser's name.
        if (index < 0 || index > allTrousers.Count - 1) { return allTrousers[0].name; }
        else { return allTrousers[index].name; }
    }

    public override void Enable()
    {
        base.Enable();
        // Unsubscribing first leaves exactly one handler after a repeated Enable.
        UICharacterSelectRace.ChangeItemReference -= UICharacterSelectRace_ChangeItemReference;
        UICharacterSelectRace.ChangeItemReference += UICharacterSelectRace_ChangeItemReference;
    }

    public override void Disable()
    {
        base.Disable();
        UICharacterSelectRace.ChangeItemReference -= UICharacterSelectRace_ChangeItemReference;
    }

    private void UICharacterSelectRace_ChangeItemReference()
    {
        SetItemsOnStart();
    }

    private void Start()
    {
        currentIndex = 0;
        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        var trousers = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trousers),
            this.gameObject.scene.name, isOnUIDebugTool, "");
        // Cleared before the null check, so a missing root leaves the list empty and SetText
        // returns early.
        allTrousers.Clear();

        if (trousers == null ) { return; }
        for (int i = 0; i < trousers.transform.childCount; i++)
        {
            allTrousers.Add(trousers.transform.GetChild(i).gameObject);
        }

        maxIndex = allTrousers.Count - 1;
        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Trousers);
        // A stored index out of range, e.g. 7 with four trousers, resets to 0.
        if (currentIndex < 0 || currentIndex > allTrousers.Count - 1) { currentIndex = 0; }
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allTrousers[currentIndex].name,
            PlayerManager.PlayerBodyType.Trousers, currentIndex);
        CurrentSelectedTrousers = allTrousers[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allTrousers, CurrentSelectedTrousers);
    }

    public override void SetText()
    {
        if(allTrousers.Count < 1) { return; }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(
            allTrousers[currentIndex].name, PlayerManager.PlayerBodyType.Trousers, currentIndex);

        // Set player index
        UICharacterCustomization.Instance.SetPartIndex( 
            PlayerManager.PlayerBodyType.Trousers, currentIndex);

        // Set visual for player
        CurrentSelectedTrousers.SetActive(false);
        // The previous model was hidden first, so an unchanged index still ends up active.
        allTrousers[currentIndex].SetActive(true);

        // Save current selected
        CurrentSelectedTrousers = allTrousers[currentIndex];
    }

    #region On Load Game
    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // The upper bound is exclusive, so any index of the list can be drawn.
        currentIndex = Random.Range(0, allTrousers.Count);
        SetFromGeneration();
        return allTrousers[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first name match wins; with none, currentIndex stays and the current trousers are
        // reapplied.
        for (int i = 0; i < allTrousers.Count; i++)
        {
            if (allTrousers[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }
        SetFromGeneration();
    }
    #endregion
}
