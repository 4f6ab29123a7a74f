using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selector for head-cover helmets. The part group may be missing, which leaves the list empty.
/// </summary>
public class UICharacterSelectHeadCoverHelmet : UISettingsSelect
{
    // This is all body Parts
    private List<GameObject> allFacialHeadCoverHelmets = new List<GameObject>();

    /// <summary>
    /// Current body part that player selected
    /// </summary>
    public GameObject CurrentSelectedHeadCoverHelmet { get; set; }

    public override void Enable()
    {
        base.Enable();
        // Unsubscribing before subscribing avoids duplicate handlers on repeated Enable.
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
        // A race change means a different set of helmets, so the list is rebuilt.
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
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeadCoverHelmet), gameObject.scene.name, isOnUIDebugTool);

        // Cleared before the null check so no helmets from the previous race remain.
        allFacialHeadCoverHelmets.Clear();

        // With no group, maxIndex and the current selection keep their earlier values.
        if (bodyParts == null)
        {
            return;
        }

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allFacialHeadCoverHelmets.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        // With five helmets the indexes run 0 to 4.
        maxIndex = allFacialHeadCoverHelmets.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set body parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A negative value marks no saved choice and becomes 0.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.HeadCoverHelmet);

        if (currentIndex < 0 || currentIndex > allFacialHeadCoverHelmets.Count - 1)
        {
            currentIndex = 0;
        }

        // A saved index beyond the rebuilt list also becomes 0.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHeadCoverHelmets[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverHelmet, currentIndex);

        CurrentSelectedHeadCoverHelmet = allFacialHeadCoverHelmets[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allFacialHeadCoverHelmets, CurrentSelectedHeadCoverHelmet);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        // The guard avoids indexing into an empty list when the race has no helmets.
        if (allFacialHeadCoverHelmets.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allFacialHeadCoverHelmets[currentIndex].name, PlayerManager.PlayerBodyType.HeadCoverHelmet, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.HeadCoverHelmet, currentIndex);

        // Disable current one
        CurrentSelectedHeadCoverHelmet.SetActive(false);
        // Enable prefered
        allFacialHeadCoverHelmets[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHeadCoverHelmet = allFacialHeadCoverHelmets[currentIndex];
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
        // Range(0, count) is exclusive of count. An empty list yields an empty name.
        if (allFacialHeadCoverHelmets.Count < 1)
        {
            return string.Empty;
        }

        currentIndex = Random.Range(0, allFacialHeadCoverHelmets.Count);

        SetFromGeneration();

        return allFacialHeadCoverHelmets[currentIndex].name;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // Matching by GameObject name. A missing name keeps the current index.
        for (int i = 0; i < allFacialHeadCoverHelmets.Count; i++)
        {
            if (allFacialHeadCoverHelmets[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }
        SetFromGeneration();
    }
}
