/*
 * Lets the player step through eye variants, listing the children of one container object as
 * options. Start, and ChangeItemReference from UICharacterSelectRace while enabled, rebuild that
 * list and restore the saved index from UICharacterCustomization. SetText applies currentIndex by
 * updating the label, saving the index and switching the active child. Random and by-name
 * generation set the index and then call SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectEyes : UISettingsSelect
{
    #region

    public GameObject CurrentSelectedEyes { get; set; }

    #endregion

    #region

    private List<GameObject> allEyes = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// An index outside the list, such as 10 with 6 entries, falls back to the first eye variant's
    /// name.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allEyes.Count - 1)
        {      
            return allEyes[0].name;
        }

        return allEyes[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Unsubscribing before subscribing keeps one handler registered even if Enable repeats.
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
        GameObject allEyesObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Eyes), gameObject.scene.name, isOnUIDebugTool);

        // The list is cleared first, so a rebuild after ChangeItemReference drops the previous
        // container's eyes.
        allEyes.Clear();

        // Child i of the container becomes eye option i.
        for (int i = 0; i < allEyesObject.transform.childCount; i++)
        {
            allEyes.Add(allEyesObject.transform.GetChild(i).gameObject);
        }

        maxIndex = allEyes.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {

        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Eyes);

        // An out-of-range saved value resets to the first option; for example, a saved 3 with 2
        // eyes gives 0.
        if (currentIndex < 0 || currentIndex > allEyes.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEyes[currentIndex].name, PlayerManager.PlayerBodyType.Eyes, currentIndex);
        CurrentSelectedEyes = allEyes[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allEyes, CurrentSelectedEyes);
    }


    public override void SetText()
    {
        // The index is saved here, which is what SetCurrentPartIndex reads back on the next
        // rebuild.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEyes[currentIndex].name, PlayerManager.PlayerBodyType.Eyes, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Eyes, currentIndex);
        // Deactivating the old eyes before activating the new ones keeps them on when the index is
        // the same.
        CurrentSelectedEyes.SetActive(false);
        allEyes[currentIndex].SetActive(true);

        CurrentSelectedEyes = allEyes[currentIndex];


    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // The int overload excludes the upper bound, so the pick lies in 0..Count-1.
        currentIndex = Random.Range(0, allEyes.Count);

        SetFromGeneration();

        return allEyes[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first name match wins; with no match, currentIndex is kept and reapplied.
        for (int i = 0; i < allEyes.Count; i++)
        {
            if (allEyes[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }

    #endregion
}
