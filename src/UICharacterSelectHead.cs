using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Selector for heads. It mirrors the hair selector but has no null check on the part group.
/// </summary>
public class UICharacterSelectHead : UISettingsSelect
{
    // This is all body Parts
    private List<GameObject> allHeads = new List<GameObject>();

    /// <summary>
    /// Current body part that player selected
    /// </summary>
    public GameObject CurrentSelectedHead { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        if (index < 0 || index > allHeads.Count - 1)
        {
            return allHeads[0].name;
        }

        return allHeads[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Unsubscribing first prevents a double handler when Enable is called again.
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
        // A race change supplies new head models, so the list is rebuilt.
        SetItemsOnStart();
    }

    /// <summary>
    /// Initial Start
    /// </summary>
    private void Start()
    {
        // Unlike the other selectors, currentIndex is not reset here. It is overwritten from the
        // stored index anyway.
        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Heads), gameObject.scene.name, isOnUIDebugTool);

        // Clearing is needed because race changes call this again.
        allHeads.Clear();

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allHeads.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        // maxIndex is count minus one, so one head gives 0 and no heads gives -1.
        maxIndex = allHeads.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set body parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A negative result is read as no saved head and mapped to 0 below.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Head);

        if (currentIndex < 0 || currentIndex > allHeads.Count - 1)
        {
            currentIndex = 0;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeads[currentIndex].name,PlayerManager.PlayerBodyType.Head, currentIndex);

        CurrentSelectedHead = allHeads[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allHeads, CurrentSelectedHead);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHeads[currentIndex].name,PlayerManager.PlayerBodyType.Head, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Head, currentIndex);

        // Disable current one
        CurrentSelectedHead.SetActive(false);
        // Enable prefered
        allHeads[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHead = allHeads[currentIndex];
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
        // The max is exclusive, so every head from 0 to count-1 can be picked.
        currentIndex = Random.Range(0, allHeads.Count);

        SetFromGeneration();

        return allHeads[currentIndex].name;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // The first head whose name matches wins. With no match the old index is kept.
        for (int i = 0; i < allHeads.Count; i++)
        {
            if (allHeads[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
