/*
 * Lets the player step through eyebrow variants, taking the children of one container object as
 * the options. Start, and each ChangeItemReference raised by UICharacterSelectRace while enabled,
 * rebuild the list and then read the saved index back from UICharacterCustomization. SetText
 * applies currentIndex: it writes the label, saves the index and activates the chosen child after
 * deactivating the previous one. Generation methods choose the index at random or by name and then
 * reuse SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectEyeBrows : UISettingsSelect
{
    #region

    public GameObject CurrentSelectedEyeBrows { get; set; }

    #endregion

    #region

    private List<GameObject> allEyebrows = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// For an index below 0 or past the end, for example 8 with 3 entries, the first eyebrow's name
    /// is returned.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allEyebrows.Count - 1)
        {      
            return allEyebrows[0].name;
        }

        return allEyebrows[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Removing the handler first prevents a double subscription when Enable repeats.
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
        GameObject allEyebrowsObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.EyeBrows), gameObject.scene.name, isOnUIDebugTool);

        // Emptied before refilling, so each rebuild reflects only the current container's
        // children.
        allEyebrows.Clear();

        // The hierarchy order of the children becomes the option order.
        for (int i = 0; i < allEyebrowsObject.transform.childCount; i++)
        {
            allEyebrows.Add(allEyebrowsObject.transform.GetChild(i).gameObject);
        }

        maxIndex = allEyebrows.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {

        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.EyeBrows);

        // A saved index that does not fit resets to 0; for example, a saved -2 or a saved 4 with 4
        // eyebrows both give 0.
        if (currentIndex < 0 || currentIndex > allEyebrows.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEyebrows[currentIndex].name, PlayerManager.PlayerBodyType.EyeBrows, currentIndex);
        CurrentSelectedEyeBrows = allEyebrows[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allEyebrows, CurrentSelectedEyeBrows);
    }


    public override void SetText()
    {
        // The index is stored through UICharacterCustomization so that SetCurrentPartIndex can
        // restore it after a rebuild.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allEyebrows[currentIndex].name, PlayerManager.PlayerBodyType.EyeBrows, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.EyeBrows, currentIndex);
        // The previous eyebrows are deactivated before the new ones are activated, so an unchanged
        // index keeps them visible.
        CurrentSelectedEyeBrows.SetActive(false);
        allEyebrows[currentIndex].SetActive(true);

        CurrentSelectedEyeBrows = allEyebrows[currentIndex];


    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // Int Random.Range excludes the maximum, so the pick is in 0..Count-1.
        currentIndex = Random.Range(0, allEyebrows.Count);

        SetFromGeneration();

        return allEyebrows[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first match by name wins; if nothing matches, the previous index is reapplied.
        for (int i = 0; i < allEyebrows.Count; i++)
        {
            if (allEyebrows[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }


    #endregion
}
