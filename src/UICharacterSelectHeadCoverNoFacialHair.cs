using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selector for head-cover parts without facial hair. A missing group yields an empty list.
/// </summary>
public class UICharacterSelectHeadCoverNoFacialHair : UISettingsSelect
{
    // This is all body Parts
    private List<GameObject> allHeadNoFacialHairs = new List<GameObject>();

    /// <summary>
    /// Current body part that player selected
    /// </summary>
    public GameObject CurrentSelectedHeadNoFacialHair { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allHeadNoFacialHairs.Count - 1)
        {
            return allHeadNoFacialHairs.Count > 0 ? allHeadNoFacialHairs[0].name : string.Empty;
        }

        return allHeadNoFacialHairs[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Guarantees one handler however often Enable runs.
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
        // Reload on race change because the part group differs per race.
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
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeadCoverNoFacialHair), gameObject.scene.name, isOnUIDebugTool);

        // Clear first so a race with no group leaves nothing stale behind.
        allHeadNoFacialHairs.Clear();

        // No group means nothing to select, so the rest of setup is skipped.
        if (bodyParts == null)
        {
            return;
        }

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allHeadNoFacialHairs.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        // maxIndex is -1 when the group has no children.
        maxIndex = allHeadNoFacialHairs.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set body parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A negative stored index defaults to the first part.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.HeadCoverNoFacialHair);

        if (currentIndex < 0 || currentIndex > allHeadNoFacialHairs.Count - 1)
        {
            currentIndex = 0;
        }

        // A saved index beyond the list also defaults to the first part.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeadNoFacialHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, currentIndex);

        CurrentSelectedHeadNoFacialHair = allHeadNoFacialHairs[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allHeadNoFacialHairs, CurrentSelectedHeadNoFacialHair);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        // Skips everything when the current race has none of these parts.
        if (allHeadNoFacialHairs.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeadNoFacialHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, currentIndex);

        // Disable current one
        CurrentSelectedHeadNoFacialHair.SetActive(false);
        // Enable prefered
        allHeadNoFacialHairs[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHeadNoFacialHair = allHeadNoFacialHairs[currentIndex];
    }

    /// <summary>
    /// Set the body parts based on generation process
    /// </summary>
    private void SetFromGeneration()
    {
        SetText();
    }

    /// <summary>
    /// Return a body part and set it as active
    /// </summary>
    /// <returns></returns>
    public string ReturnAndSetRandomElement()
    {
        // The exclusive upper bound means count 3 gives indexes 0 to 2.
        currentIndex = Random.Range(0, allHeadNoFacialHairs.Count);

        SetFromGeneration();

        return allHeadNoFacialHairs.Count > 0 ? allHeadNoFacialHairs[currentIndex].name : string.Empty;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // A name that is not found leaves currentIndex as it was.
        for (int i = 0; i < allHeadNoFacialHairs.Count; i++)
        {
            if (allHeadNoFacialHairs[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
