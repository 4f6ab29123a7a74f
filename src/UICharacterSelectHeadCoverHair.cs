using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selector for head-cover hair parts. The part group may be absent, which leaves the list empty.
/// </summary>
public class UICharacterSelectHeadCoverHair : UISettingsSelect
{
    private List<GameObject> allFacialHeadCoverHairs = new List<GameObject>();

    /// <summary>
    /// Current , facial, or head cover hair that player selected
    /// </summary>
    public GameObject CurrentSelectedHeadCoverHair { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allFacialHeadCoverHairs.Count - 1)
        {
            return allFacialHeadCoverHairs.Count > 0 ? allFacialHeadCoverHairs[0].name : string.Empty;
        }

        return allFacialHeadCoverHairs[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Remove-then-add keeps exactly one subscription.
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
        // Rebuilds the list when the race changes its item references.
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
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeadCoverHair), gameObject.scene.name, isOnUIDebugTool);

        // The list is cleared even when no group is found, so parts from the previous race never
        // linger.
        allFacialHeadCoverHairs.Clear();

        // With no group the method returns before maxIndex and the selection are touched, so both
        // keep their old values.
        if (bodyParts == null)
        {
            return;
        }

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allFacialHeadCoverHairs.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        maxIndex = allFacialHeadCoverHairs.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set body parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A saved negative index is clamped to the first part.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.HeadCoverHair);

        if (currentIndex < 0 || currentIndex > allFacialHeadCoverHairs.Count - 1)
        {
            currentIndex = 0;
        }

        // A stored index larger than the new list also becomes the first part.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHeadCoverHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverHair, currentIndex);

        CurrentSelectedHeadCoverHair = allFacialHeadCoverHairs[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allFacialHeadCoverHairs, CurrentSelectedHeadCoverHair);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        // An empty list means this race has no such parts, so there is nothing to show or save.
        if (allFacialHeadCoverHairs.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHeadCoverHairs[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverHair, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.HeadCoverHair, currentIndex);

        // Disable current one
        CurrentSelectedHeadCoverHair.SetActive(false);
        // Enable prefered
        allFacialHeadCoverHairs[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHeadCoverHair = allFacialHeadCoverHairs[currentIndex];

    }

    /// <summary>
    /// Set the body parts based on generation process
    /// </summary>
    private void SetFromGeneration()
    {
        SetText();
    }

    /// <summary>
    /// Return a hair and set it as active
    /// </summary>
    /// <returns></returns>
    public string ReturnAndSetRandomElement()
    {
        // With an empty list Range(0, 0) returns 0. SetText returns early, and the return
        // below then yields an empty name.
        currentIndex = Random.Range(0, allFacialHeadCoverHairs.Count);

        SetFromGeneration();

        return allFacialHeadCoverHairs.Count > 0 ? allFacialHeadCoverHairs[currentIndex].name : string.Empty;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // An unmatched name keeps the prior index before reapplying it.
        for (int i = 0; i < allFacialHeadCoverHairs.Count; i++)
        {
            if (allFacialHeadCoverHairs[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }
        SetFromGeneration();
    }
}
