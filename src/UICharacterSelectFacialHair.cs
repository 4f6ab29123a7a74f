/*
 * Lets the player step through facial hair variants, using the children of one container object as
 * the options and storing the choice under the Beard body type. Start, and each
 * ChangeItemReference from UICharacterSelectRace while enabled, rebuild the list and restore the
 * saved index from UICharacterCustomization. SetText applies currentIndex: it updates the label,
 * saves the index and swaps the active child, doing nothing when the list is empty. Random and
 * by-name generation set currentIndex and then reuse SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectFacialHair : UISettingsSelect
{
    #region

    public GameObject CurrentSelectedFacialHair { get; set; }

    #endregion

    #region

    private List<GameObject> allFacialHairs = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// An index outside 0..Count-1 falls back to the first entry's name; with an empty list the
    /// name is empty.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allFacialHairs.Count - 1)
        {      
            return allFacialHairs.Count > 0 ? allFacialHairs[0].name : string.Empty;
        }

        return allFacialHairs[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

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
    #endregion

    private void Start()
    {
        // Starts from 0, so the index is still 0 if the container is missing and the rebuild stops
        // early.
        currentIndex = 0;

        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject allFacialHairsObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.FacialHairs), gameObject.scene.name, isOnUIDebugTool);

        // Cleared before the null check, so a missing container leaves an empty list and later
        // calls find no options.
        allFacialHairs.Clear();

        if (allFacialHairsObject == null)
        {
            return;

        }

        for (int i = 0; i < allFacialHairsObject.transform.childCount; i++)
        {
            allFacialHairs.Add(allFacialHairsObject.transform.GetChild(i).gameObject);
        }

        maxIndex = allFacialHairs.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {

        // Facial hair reads and writes its saved index under PlayerBodyType.Beard.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Beard);

        // For example, a saved 7 with 5 variants resets to 0 rather than to the last variant.
        if (currentIndex < 0 || currentIndex > allFacialHairs.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHairs[currentIndex].name, PlayerManager.PlayerBodyType.Beard, currentIndex);
        CurrentSelectedFacialHair = allFacialHairs[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allFacialHairs, CurrentSelectedFacialHair);
    }


    public override void SetText()
    {
        // An empty list leaves the label, the saved index and the active objects untouched.
        if (allFacialHairs.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHairs[currentIndex].name, PlayerManager.PlayerBodyType.Beard, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Beard, currentIndex);
        // The previous choice is hidden before the new one is shown, so an unchanged index leaves
        // it visible.
        CurrentSelectedFacialHair.SetActive(false);
        allFacialHairs[currentIndex].SetActive(true);

        CurrentSelectedFacialHair = allFacialHairs[currentIndex];


    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // With an empty list, Random.Range(0, 0) returns 0, SetText returns early and the method
        // returns an empty string.
        currentIndex = Random.Range(0, allFacialHairs.Count);

        SetFromGeneration();

        return allFacialHairs.Count > 0 ? allFacialHairs[currentIndex].name : string.Empty;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first variant whose name matches sets the index; otherwise the current one is
        // reapplied.
        for (int i = 0; i < allFacialHairs.Count; i++)
        {
            if (allFacialHairs[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }


    #endregion
}
