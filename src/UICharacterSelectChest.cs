/*
 * Lets the player step through chest variants, using the children of one container object as the
 * option list. Start, and each ChangeItemReference event from UICharacterSelectRace while enabled,
 * rebuild the list and restore the saved index from UICharacterCustomization. SetText applies
 * currentIndex: it updates the label, saves the index and makes the new child active in place of
 * the old one. The generation methods pick an index at random or by name and then reuse SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectChest : UISettingsSelect
{
    #region

    public GameObject CurrentSelectedChest { get; set; }

    #endregion

    #region

    private List<GameObject> allChests = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// An out-of-range index, for example -1, falls back to the first chest's name.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allChests.Count - 1)
        {      
            return allChests[0].name;
        }

        return allChests[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Unsubscribing first avoids a second subscription if Enable is called again.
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
        currentIndex = 0;

        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject allChestObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Chest), gameObject.scene.name, isOnUIDebugTool);

        // Cleared before the null check, so a missing container leaves an empty list instead of
        // old entries.
        allChests.Clear();

        if (allChestObject == null)
        {
            return;

        }

        for (int i = 0; i < allChestObject.transform.childCount; i++)
        {
            // Child order sets option order: child i becomes chest option i.
            allChests.Add(allChestObject.transform.GetChild(i).gameObject);
        }

        maxIndex = allChests.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {

        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Chest);

        // Any out-of-range saved index resets to the first chest rather than being clamped; for
        // example, a saved 5 with 3 chests gives 0.
        if (currentIndex < 0 || currentIndex > allChests.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allChests[currentIndex].name, PlayerManager.PlayerBodyType.Chest, currentIndex);
        CurrentSelectedChest = allChests[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allChests, CurrentSelectedChest);
    }


    public override void SetText()
    {
        // With no chests there is nothing to show, so the label and the saved index are left as
        // they were.
        if (allChests.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allChests[currentIndex].name, PlayerManager.PlayerBodyType.Chest, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Chest, currentIndex);
        // Hiding the old chest before showing the new one keeps it visible when the index has not
        // changed.
        CurrentSelectedChest.SetActive(false);
        allChests[currentIndex].SetActive(true);

        CurrentSelectedChest = allChests[currentIndex];


    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // The upper bound is exclusive for ints, so the result lies in 0..Count-1.
        currentIndex = Random.Range(0, allChests.Count);

        SetFromGeneration();

        return allChests[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // The first name match wins; if none matches, currentIndex is unchanged and SetText
        // reapplies the current chest.
        for (int i = 0; i < allChests.Count; i++)
        {
            if (allChests[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }


    #endregion
}
