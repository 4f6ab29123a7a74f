/*
 * Lets the player step through ear variants, taking the children of one container object as the
 * options. Start, and ChangeItemReference from UICharacterSelectRace while enabled, rebuild the
 * list and restore the saved index from UICharacterCustomization. SetText applies currentIndex by
 * updating the label, saving the index and swapping the active child. Random and by-name
 * generation set currentIndex and then go through SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectEars : UISettingsSelect
{
    #region

    public GameObject CurrentSelectedEars { get; set; }

    #endregion

    #region

    private List<GameObject> allEars = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// For an index outside 0..Count-1, such as 9 with 5 entries, the first entry's name is
    /// returned.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allEars.Count - 1)
        {      
            return allEars[0].name;
        }

        return allEars[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Removing before adding leaves one subscription even if Enable runs again.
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
        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject allEarsObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Ears), gameObject.scene.name, isOnUIDebugTool);

        // The list is rebuilt from scratch on every call, so entries from an earlier container do
        // not remain.
        allEars.Clear();

        // Option i is the container's child i in hierarchy order.
        for (int i = 0; i < allEarsObject.transform.childCount; i++)
        {
            allEars.Add(allEarsObject.transform.GetChild(i).gameObject);
        }

        maxIndex = allEars.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {

        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Ears);

        // An out-of-range saved index goes back to 0; for example, a saved 6 with 4 ears gives 0.
        if (currentIndex < 0 || currentIndex > allEars.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEars[currentIndex].name, PlayerManager.PlayerBodyType.Ears, currentIndex);
        CurrentSelectedEars = allEars[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allEars, CurrentSelectedEars);
    }


    public override void SetText()
    {
        // The label and the saved index are updated before the visible child is swapped.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEars[currentIndex].name, PlayerManager.PlayerBodyType.Ears, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Ears, currentIndex);
        // The old ears are hidden first, so re-selecting the same index leaves them shown.
        CurrentSelectedEars.SetActive(false);
        allEars[currentIndex].SetActive(true);

        CurrentSelectedEars = allEars[currentIndex];


    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // The exclusive int upper bound gives an index from 0 to Count-1.
        currentIndex = Random.Range(0, allEars.Count);

        SetFromGeneration();

        return allEars[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first matching name sets the index; without a match the current ears are reapplied
        // unchanged.
        for (int i = 0; i < allEars.Count; i++)
        {
            if (allEars[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }


    #endregion
}
