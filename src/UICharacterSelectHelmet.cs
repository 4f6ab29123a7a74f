using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selector for helmets. A race without a helmet group yields an empty list.
/// </summary>
public class UICharacterSelectHelmet : UISettingsSelect
{
    // This is all body Parts
    private List<GameObject> allHelmets = new List<GameObject>();

    /// <summary>
    /// Current body part that player selected
    /// </summary>
    public GameObject CurrentSelectedHelmet { get; set; }

    public string ReturnFromSelectedIndex(int index)
    {
        if (allHelmets.Count < 1)
        {
            return string.Empty;
        }

        if (index < 0 || index > allHelmets.Count - 1)
        {
            return allHelmets[0].name;
        }

        return allHelmets[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Remove-then-add prevents double subscription.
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
        // Helmets change with race, so the list is rebuilt.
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
        GameObject bodyParts = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.Helmet), gameObject.scene.name, isOnUIDebugTool);

        // Cleared before the null check so old helmets do not survive.
        allHelmets.Clear();

        // Missing group: setup stops and maxIndex keeps its earlier value.
        if (bodyParts == null)
        {
            return;
        }

        for (int i = 0; i < bodyParts.transform.childCount; i++)
        {
            allHelmets.Add(bodyParts.transform.GetChild(i).gameObject);
        }

        maxIndex = allHelmets.Count - 1;
        SetCurrentPartIndex();
    }

    /// <summary>
    /// Set body parts based on a existing index value from a character save
    /// </summary>
    private void SetCurrentPartIndex()
    {
        // A negative saved index maps to the first helmet.
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.Helmet);

        if (currentIndex < 0 || currentIndex > allHelmets.Count - 1)
        {
            currentIndex = 0;
        }

        // A stored index past the end of the list also maps to the first helmet.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHelmets[currentIndex].name, PlayerManager.PlayerBodyType.Helmet, currentIndex);

        CurrentSelectedHelmet = allHelmets[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allHelmets, CurrentSelectedHelmet);
    }

    /// <summary>
    /// Update mesh body part based on current selected index
    /// </summary>
    public override void SetText()
    {
        // The guard returns when there are no helmets to show.
        if (allHelmets.Count < 1)
        {
            return;
        }

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allHelmets[currentIndex].name, PlayerManager.PlayerBodyType.Helmet, currentIndex);

        //// Save this index for desired part model
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.Helmet, currentIndex);

        // Disable current one
        CurrentSelectedHelmet.SetActive(false);
        // Enable prefered
        allHelmets[currentIndex].SetActive(true);
        // Save prefered for refrence
        CurrentSelectedHelmet = allHelmets[currentIndex];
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
        if (allHelmets.Count < 1)
        {
            return string.Empty;
        }

        // Range max is exclusive, so four helmets give indexes 0 to 3.
        currentIndex = Random.Range(0, allHelmets.Count);

        SetFromGeneration();

        return allHelmets[currentIndex].name;
    }

    /// <summary>
    /// Update body parts based on character save file
    /// </summary>
    public void UpdatePartFromGeneration(string name)
    {
        // No match keeps the current helmet selected.
        for (int i = 0; i < allHelmets.Count; i++)
        {
            if (allHelmets[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
