using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Selector for hair parts, built from the children of the hair group returned for this scene. The
/// list order is the index order saved through SetPartIndex.
/// </summary>
public class UICharacterSelectHair : UISettingsSelect
{
    private List<GameObject> allHairs = new List<GameObject>();

    /// <summary>
    /// Current hair that player selected
    /// </summary>
    public GameObject CurrentSelectedHair { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        // An out-of-range index falls back to the first hair instead of throwing. With an empty
        // list this fallback still throws.
        if (index < 0 || index > allHairs.Count - 1)
        {
            return allHairs[0].name;
        }

        return allHairs[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Removing before adding keeps a single subscription when Enable runs more than once.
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
        // A race change swaps the part group, so the list is rebuilt and the selection reapplied.
        SetItemsOnStart();
    }

    private void Start()
    {
        currentIndex = 0;
        SetItemsOnStart();
    }

    private void SetItemsOnStart()
    {
        GameObject hairs = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Hairs), gameObject.scene.name, isOnUIDebugTool);

        // Clearing first keeps a rebuild from appending to the previous race's hairs.
        allHairs.Clear();

        for (int i = 0; i < hairs.transform.childCount; i++)
        {
            allHairs.Add(hairs.transform.GetChild(i).gameObject);
        }

        // With three hairs maxIndex is 2. With no children it is -1, and the index read below then
        // throws.
        maxIndex = allHairs.Count - 1;
        SetCurrentSelectedHair();
    }

    private void SetCurrentSelectedHair()
    {
        // A negative stored index means none was saved and is treated as the first hair.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Hair);

        if (currentIndex < 0 || currentIndex > allHairs.Count - 1)
        {
            currentIndex = 0;
        }

        // A saved index past the end of the list also becomes the first hair.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHairs[currentIndex].name,PlayerManager.PlayerBodyType.Hair, currentIndex);

        CurrentSelectedHair = allHairs[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allHairs, CurrentSelectedHair);
    }

    public override void SetText()
    {
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHairs[currentIndex].name,PlayerManager.PlayerBodyType.Hair, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Hair, currentIndex);

        // Disable current one
        CurrentSelectedHair.SetActive(false);
        // Enable prefered
        allHairs[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHair = allHairs[currentIndex];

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
        // The int overload of Random.Range excludes the max, so with four hairs the index is 0 to
        // 3.
        currentIndex = Random.Range(0, allHairs.Count);

        SetFromGeneration();

        return allHairs[currentIndex].name;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // An unmatched name leaves currentIndex unchanged, so the previous hair stays selected.
        for (int i = 0; i < allHairs.Count; i++)
        {
            if (allHairs[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
