using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selector for head covers without hair. The group can be absent for a race.
/// </summary>
public class UICharacterSelectHeadCoverNoHair : UISettingsSelect
{
    // This is all cover no hair Parts
    private List<GameObject> allHeadCoverNoHairs = new List<GameObject>();

    /// <summary>
    /// Cover No hair that player selected
    /// </summary>
    public GameObject CurrentSelectedHeadCoverNoHair { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        if (allHeadCoverNoHairs.Count < 1)
        {
            return string.Empty;
        }

        if (index < 0 || index > allHeadCoverNoHairs.Count - 1)
        {
            return allHeadCoverNoHairs[0].name;
        }

        return allHeadCoverNoHairs[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Removal before addition makes repeated Enable calls harmless.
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
        // A race change brings new covers, so the list is rebuilt.
        SetItemsOnStart();
    }

    /// <summary>
    /// Initial Start
    /// </summary>
    private void Start()
    {
        currentIndex = 0;
        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeadCoverNoHair), gameObject.scene.name, isOnUIDebugTool);

        // Cleared first so a missing group results in an empty list.
        allHeadCoverNoHairs.Clear();

        // Returning early keeps maxIndex and the selection from the previous race.
        if (bodyParts == null)
        {
            return;
        }

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allHeadCoverNoHairs.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        // Two covers give maxIndex 1.
        maxIndex = allHeadCoverNoHairs.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set cover no hair parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A negative index, meaning none was saved, or one beyond the list becomes 0.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.HeadCoverNoHair);

        if (currentIndex < 0 || currentIndex > allHeadCoverNoHairs.Count - 1)
        {
            currentIndex = 0;
        }

        // The index now fits the list for the current race.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeadCoverNoHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverNoHair, currentIndex);

        CurrentSelectedHeadCoverNoHair = allHeadCoverNoHairs[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allHeadCoverNoHairs, CurrentSelectedHeadCoverNoHair);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        // An empty list leaves the text, the saved index and the visible parts untouched.
        if (allHeadCoverNoHairs.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeadCoverNoHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverNoHair, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.HeadCoverNoHair, currentIndex);

        // Disable current one
        CurrentSelectedHeadCoverNoHair.SetActive(false);
        // Enable prefered
        allHeadCoverNoHairs[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHeadCoverNoHair = allHeadCoverNoHairs[currentIndex];
    }

    /// <summary>
    /// Set the body parts based on generation process
    /// </summary>
    private void SetFromGeneration()
    {
        SetText();
    }

    /// <summary>
    /// Return a cover no hair and set it as active
    /// </summary>
    /// <returns></returns>
    public string ReturnAndSetRandomElement()
    {
        // The int Range excludes the max. An empty list returns an empty name.
        if (allHeadCoverNoHairs.Count < 1)
        {
            return string.Empty;
        }

        currentIndex = Random.Range(0, allHeadCoverNoHairs.Count);

        SetFromGeneration();

        return allHeadCoverNoHairs[currentIndex].name;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // The first name match is taken. If there is none the old index stays.
        for (int i = 0; i < allHeadCoverNoHairs.Count; i++)
        {
            if (allHeadCoverNoHairs[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
