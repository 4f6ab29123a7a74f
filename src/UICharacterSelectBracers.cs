/*
 * Lets the player step through bracer variants, treating the children of a right container and a
 * left container as two parallel option lists that share one index. On Start, and whenever
 * UICharacterSelectRace raises ChangeItemReference while this selector is enabled, SetItemsOnStart
 * rebuilds both lists and SetCurrentPartIndex restores the saved index from
 * UICharacterCustomization. SetText then applies currentIndex to both sides: it updates the label,
 * saves the index for both body types and swaps which children are active. The generation methods
 * set currentIndex, either at random or by name, and then reuse SetText.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Dravivan;

public class UICharacterSelectBracers : UISettingsSelect
{
    #region

    /// <summary>
    /// Set by SetCurrentPartIndex and replaced by SetText, which deactivates this object before
    /// activating the new choice.
    /// </summary>
    public GameObject CurrentSelectedBracersRight { get; set; }

    public GameObject CurrentSelectedBracersLeft { get; set; }

    #endregion

    #region

    /// <summary>
    /// Children of the right container in hierarchy order, so position i is option i; the same i
    /// also selects the matching piece in the left list.
    /// </summary>
    private List<GameObject> allBracersRight = new List<GameObject>();

    private List<GameObject> allBracersLeft = new List<GameObject>();

    #endregion

    #region

    #region
    /// <summary>
    /// Names come from the right list only; an index outside 0..Count-1, such as 7 with 4 entries,
    /// yields the first entry's name.
    /// </summary>
    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allBracersRight.Count - 1)
        {      
            return allBracersRight[0].name;
        }

        return allBracersRight[index].name;
    }

    #endregion

    #endregion

    #region

    #region


    public override void Enable()
    {
        base.Enable();

        // Removing before adding keeps a single subscription even if Enable runs twice without a
        // Disable in between.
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
        // The index stays 0 when either container is missing and SetItemsOnStart returns early.
        currentIndex = 0;

        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject allBracersRightObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.BracersRight), gameObject.scene.name, isOnUIDebugTool);

        GameObject allBracersLeftObject = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.BracersLeft), gameObject.scene.name, isOnUIDebugTool);

        // Both lists are emptied before the null check, so a missing container leaves no options
        // rather than stale ones from an earlier lookup.
        allBracersLeft.Clear();

        allBracersRight.Clear();

        if (allBracersRightObject == null || allBracersLeftObject == null)
        {
            return;

        }

        for (int i = 0; i < allBracersRightObject.transform.childCount; i++)
        {
            allBracersRight.Add(allBracersRightObject.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < allBracersLeftObject.transform.childCount; i++)
        {
            allBracersLeft.Add(allBracersLeftObject.transform.GetChild(i).gameObject);
        }

        // The bound comes from the right list, while the left list is read with the same index.
        maxIndex = allBracersRight.Count - 1;

        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.BracersRight);

        // Example: a saved index of 5 with 3 right bracers gives maxIndex 2, so currentIndex
        // becomes 2.
        if (currentIndex > maxIndex)
        {
            currentIndex = maxIndex;
        }

        if (currentIndex < 0)
        {
            currentIndex = 0;
        }

        // An index saved for a longer list is brought down to this list's last piece above.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBracersRight[currentIndex].name, PlayerManager.PlayerBodyType.BracersRight, currentIndex);
        CurrentSelectedBracersRight = allBracersRight[currentIndex];
        CurrentSelectedBracersLeft = allBracersLeft[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allBracersRight, CurrentSelectedBracersRight);

        UICharacterCustomization.Instance.UpdateMeshVisual(allBracersLeft, CurrentSelectedBracersLeft);
    }


    public override void SetText()
    {
        if (allBracersRight.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBracersRight[currentIndex].name, PlayerManager.PlayerBodyType.BracersRight, currentIndex);
        // One index is saved for both body types, which keeps the left and right bracers paired.
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.BracersRight, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.BracersLeft, currentIndex);

        // The old pieces are switched off before the new ones are switched on, so when the index
        // is unchanged the same objects end up active.
        CurrentSelectedBracersRight.SetActive(false);
        CurrentSelectedBracersLeft.SetActive(false);

        allBracersRight[currentIndex].SetActive(true);
        allBracersLeft[currentIndex].SetActive(true);

        CurrentSelectedBracersRight = allBracersRight[currentIndex];
        CurrentSelectedBracersLeft = allBracersLeft[currentIndex];

    }

    #endregion

    #region Excalibur Methods

    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnAndSetRandomElement()
    {
        // Random.Range with int arguments excludes the upper bound, so the pick falls in
        // 0..Count-1 of the right list.
        currentIndex = Random.Range(0, allBracersRight.Count);

        SetFromGeneration();

        return allBracersRight[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name, bool isRightPart = true)
    {
        // Only the chosen side is searched, but SetText applies the found index to both sides.
        // With no match, currentIndex keeps its value and the current choice is reapplied.
        List<GameObject> objList = isRightPart ? allBracersRight : allBracersLeft;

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
