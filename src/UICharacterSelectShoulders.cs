/*
 * Drives one shoulder choice that applies to both sides: right and left shoulder models are
 * gathered as children of two tagged roots, and one shared index picks the child at the same
 * position in each list. The lists are rebuilt at Start and again whenever UICharacterSelectRace
 * raises ChangeItemReference. Each rebuild restores the index stored in UICharacterCustomization
 * for ShouldersRight. SetText then hides the previous pair, shows the new one and stores the index
 * for both sides.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICharacterSelectShoulders : UISettingsSelect
{
    private List<GameObject> allShouldersRight = new List<GameObject>();
    private List<GameObject> allShouldersLeft = new List<GameObject>();

    public GameObject CurrentSelectedShouldersRight { get; set; }
    public GameObject CurrentSelectedShouldersLeft { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        // An out-of-range index falls back to the first name, e.g. index 5 with three entries
        // returns entry 0's name.
        if(index < 0 || index > allShouldersRight.Count - 1) { return allShouldersRight[0].name; }
        else { return allShouldersRight[index].name; }
    }

    public override void Enable()
    {
        base.Enable();
        // Removing before adding keeps a repeated Enable from subscribing the handler twice.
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
        var shouldersRight = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.ShouldersRight),
            this.gameObject.scene.name, isOnUIDebugTool, "");
        var shouldersLeft = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.ShouldersLeft),
            this.gameObject.scene.name, isOnUIDebugTool, "");
        // The lists are cleared before the null check, so a missing root leaves both empty and
        // SetText then does nothing.
        allShouldersRight.Clear();
        allShouldersLeft.Clear();

        if (shouldersRight == null || shouldersLeft == null) { return; }
        // Children are taken in hierarchy order; the shared index pairs the i-th right child with
        // the i-th left child.
        for (int i = 0; i < shouldersRight.transform.childCount; i++)
        {
            allShouldersRight.Add(shouldersRight.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < shouldersLeft.transform.childCount; i++)
        {
            allShouldersLeft.Add(shouldersLeft.transform.GetChild(i).gameObject);
        }

        maxIndex = allShouldersRight.Count - 1;
        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.ShouldersRight);
        // A stored index outside either list resets to 0, e.g. stored 4 with five right and three
        // left children gives 0.
        if (currentIndex < 0 || currentIndex > allShouldersRight.Count - 1 || currentIndex > allShouldersLeft.Count - 1) { currentIndex = 0; }
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allShouldersRight[currentIndex].name,
            PlayerManager.PlayerBodyType.ShouldersRight, currentIndex);
        CurrentSelectedShouldersRight = allShouldersRight[currentIndex];
        CurrentSelectedShouldersLeft = allShouldersLeft[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allShouldersRight, CurrentSelectedShouldersRight);
        UICharacterCustomization.Instance.UpdateMeshVisual(allShouldersLeft, CurrentSelectedShouldersLeft);
    }

    public override void SetText()
    {
        // An empty list means no right root was found, so there is nothing to show.
        if (allShouldersRight.Count < 1) { return; }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(
            allShouldersRight[currentIndex].name, PlayerManager.PlayerBodyType.ShouldersRight, currentIndex);

        // Set player index
        UICharacterCustomization.Instance.SetPartIndex(
            PlayerManager.PlayerBodyType.ShouldersRight, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(
            PlayerManager.PlayerBodyType.ShouldersLeft, currentIndex);

        // Set visual for player
        CurrentSelectedShouldersRight.SetActive(false);
        CurrentSelectedShouldersLeft.SetActive(false);
        // Shown only after both previous models were hidden, so re-picking the same index leaves
        // them active.
        allShouldersRight[currentIndex].SetActive(true);
        allShouldersLeft[currentIndex].SetActive(true);

        // Save current selected
        CurrentSelectedShouldersRight = allShouldersRight[currentIndex];
        CurrentSelectedShouldersLeft = allShouldersLeft[currentIndex];
    }

    #region On Load Game
    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // Drawn from the right list only; integer Random.Range excludes the upper bound.
        currentIndex = Random.Range(0, allShouldersRight.Count);
        SetFromGeneration();
        return allShouldersRight[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name, bool isRightPart = true)
    {
        // Only the searched list varies; the found index is then applied to both sides. With no
        // match, currentIndex is kept and the current pair is reapplied.
        var shoulders = isRightPart ? allShouldersRight : allShouldersLeft;
        for(int i = 0; i < shoulders.Count; i++)
        {
            if(shoulders[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }
        SetFromGeneration();
    }
    #endregion
}
