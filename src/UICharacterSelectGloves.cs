/*
 * Lets the player step through glove variants, treating the children of a right container and a
 * left container as parallel option lists indexed together. Start, and ChangeItemReference from
 * UICharacterSelectRace while enabled, rebuild both lists and restore the saved right-glove index
 * from UICharacterCustomization. SetText then applies currentIndex to both sides: it writes the
 * label, saves the index for both body types and swaps the active children. The generation methods
 * set the index, either at random or by name, and then reuse SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectGloves : UISettingsSelect
{
    #region

    /// <summary>
    /// Set by SetCurrentPartIndex and replaced by SetText, which turns this object off before
    /// turning the new choice on.
    /// </summary>
    public GameObject CurrentSelectedGlovesRight { get; set; }

    public GameObject CurrentSelectedGlovesLeft { get; set; }

    #endregion

    #region

    /// <summary>
    /// Children of the right container in hierarchy order; index i also selects the left list's
    /// child i.
    /// </summary>
    private List<GameObject> allGlovesRight = new List<GameObject>();

    private List<GameObject> allGlovesLeft = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// The name is taken from the right list; an index outside 0..Count-1, such as 5 with 2
    /// entries, gives the first entry's name.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allGlovesRight.Count - 1)
        {      
            return allGlovesRight[0].name;
        }

        return allGlovesRight[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Removing before adding keeps one subscription if Enable runs more than once.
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
        // The index stays 0 if either container lookup fails and SetItemsOnStart returns early.
        currentIndex = 0;

        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject allGlovesRightObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.GlovesRight), gameObject.scene.name, isOnUIDebugTool);

        GameObject allGlovesLeftObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.GlovesLeft), gameObject.scene.name, isOnUIDebugTool);

        allGlovesRight.Clear();

        allGlovesLeft.Clear();

        // Both lists are already empty at this point, so a missing side leaves no options on
        // either side.
        if (allGlovesRightObject == null || allGlovesLeftObject == null)
        {
            return;

        }

        for (int i = 0; i < allGlovesRightObject.transform.childCount; i++)
        {
            allGlovesRight.Add(allGlovesRightObject.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < allGlovesLeftObject.transform.childCount; i++)
        {
            allGlovesLeft.Add(allGlovesLeftObject.transform.GetChild(i).gameObject);
        }

        // The bound is taken from the right list only.
        maxIndex = allGlovesRight.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.GlovesRight);

        // The saved index must fit both lists or it resets to 0; for example, a saved 3 with 4
        // right gloves and 3 left gloves gives 0.
        if (currentIndex < 0 || currentIndex > allGlovesRight.Count - 1 || currentIndex > allGlovesLeft.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allGlovesRight[currentIndex].name, PlayerManager.PlayerBodyType.GlovesRight, currentIndex);
        CurrentSelectedGlovesRight = allGlovesRight[currentIndex];
        CurrentSelectedGlovesLeft = allGlovesLeft[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allGlovesRight, CurrentSelectedGlovesRight);

        UICharacterCustomization.Instance.UpdateMeshVisual(allGlovesLeft, CurrentSelectedGlovesLeft);
    }


    public override void SetText()
    {
        if (allGlovesRight.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allGlovesRight[currentIndex].name, PlayerManager.PlayerBodyType.GlovesRight, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.GlovesRight, currentIndex);
        // The same index is saved for both sides, so the two gloves stay matched.
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.GlovesLeft, currentIndex);

        // Both old gloves are hidden before the new ones are shown, so an unchanged index keeps
        // them visible.
        CurrentSelectedGlovesRight.SetActive(false);
        CurrentSelectedGlovesLeft.SetActive(false);

        allGlovesRight[currentIndex].SetActive(true);
        allGlovesLeft[currentIndex].SetActive(true);

        CurrentSelectedGlovesRight = allGlovesRight[currentIndex];
        CurrentSelectedGlovesLeft = allGlovesLeft[currentIndex];

    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // The range uses the right list's count and excludes the upper bound.
        currentIndex = Random.Range(0, allGlovesRight.Count);

        SetFromGeneration();

        return allGlovesRight[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name, bool isRightPart = true)
    {
        // Only the selected side is searched, but the found index drives both sides in SetText.
        // With no match, the current pair is reapplied.
        List<GameObject> objList = isRightPart ? allGlovesRight : allGlovesLeft;

        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }


    #endregion
}
