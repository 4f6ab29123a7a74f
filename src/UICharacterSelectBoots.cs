/*
 * Browses paired boots the same way the other part selectors work. A right list and a left list
 * are built from two tagged objects, and both always share one index. The right list sets maxIndex
 * and names the selection. SetText stores the index for both sides and swaps the active child on
 * each. The lists are rebuilt at Start and on the race selector's ChangeItemReference event, and
 * when either tagged object is missing both lists stay empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICharacterSelectBoots : UISettingsSelect
{
    /* VARIABLES */
    #region VARIABLE
    List<GameObject> allBootsRight = new List<GameObject>();
    List<GameObject> allBootsLeft = new List<GameObject>();
    #endregion
    /* ACCESSORS */
    #region ACCESSORS
    public GameObject CurrentSelectedBootsRight { get; set; }
    public GameObject CurrentSelectedBootsLeft { get; set; }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    public string ReturnFromSelectedIndex(int index)
    {
        // Only the right list is consulted for names; an out-of-range index falls back to its
        // first entry.
        if (index < 0 || index > allBootsRight.Count - 1)
            return allBootsRight[0].name;

        return allBootsRight[index].name;
    }

    public override void Enable()
    {
        base.Enable();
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
    #region SMALL FUNCTIONS
    private void Start()
    {
        // Reset here, but SetCurrentPartIndex replaces it with the stored part index.
        currentIndex = 0;
        SetItemsOnStart();
    }

    void SetItemsOnStart()
    {
        GameObject bootsRight = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.BootsRight), this.gameObject.scene.name, isOnUIDebugTool);
        GameObject bootsLeft = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.BootsLeft), this.gameObject.scene.name, isOnUIDebugTool);

        allBootsRight.Clear();
        allBootsLeft.Clear();

        // Both lists are cleared before this check, so a missing side leaves no stale entries, and
        // the stored index is not read again.
        if (bootsRight == null || bootsLeft == null)
            return;

        for (int i = 0; i < bootsRight.transform.childCount; i++)
        {
            allBootsRight.Add(bootsRight.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < bootsLeft.transform.childCount; i++)
        {
            allBootsLeft.Add(bootsLeft.transform.GetChild(i).gameObject);
        }

        // The right list alone sets the browsing range.
        maxIndex = allBootsRight.Count - 1;

        SetCurrentPartIndex();
    }
    #endregion
    #region TEXT SETTINGS

    void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.BootsRight);

        // As with body paint, a stored index outside the list range falls back to the first item.
        if (currentIndex < 0 || currentIndex > allBootsRight.Count - 1 || currentIndex > allBootsLeft.Count - 1)
            currentIndex = 0;

        // Only the right side's name is shown and passed to the customization helper.
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBootsRight[currentIndex].name, PlayerManager.PlayerBodyType.BootsRight, currentIndex);

        CurrentSelectedBootsRight = allBootsRight[currentIndex];
        CurrentSelectedBootsLeft = allBootsLeft[currentIndex];
        UICharacterCustomization.Instance.UpdateMeshVisual(allBootsRight, CurrentSelectedBootsRight);
        UICharacterCustomization.Instance.UpdateMeshVisual(allBootsLeft, CurrentSelectedBootsLeft);
    }

    public override void SetText()
    {
        // Returns without changes when no boots were loaded.
        if (allBootsRight.Count < 1)
            return;

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBootsRight[currentIndex].name, PlayerManager.PlayerBodyType.BootsRight, currentIndex);

        // Both sides store the same index, which keeps the pair matched.
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.BootsRight, currentIndex);
        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.BootsLeft, currentIndex);

        // The previous pair is hidden before the new pair is shown, so when the index hasn't
        // changed the same pair ends up active again.
        CurrentSelectedBootsRight.SetActive(false);
        CurrentSelectedBootsLeft.SetActive(false);

        allBootsRight[currentIndex].SetActive(true);
        allBootsLeft[currentIndex].SetActive(true);

        CurrentSelectedBootsRight = allBootsRight[currentIndex];
        CurrentSelectedBootsLeft = allBootsLeft[currentIndex];
    }

    private void SetFromGeneration()
    {
        SetText();
    }
    #endregion
    #region GENERATION FUNCTIONS
    public string ReturnAndSetRandomElement()
    {
        // Draws from the right list's count; for example, 3 right boots give index 0, 1 or 2, and
        // the same index is applied to the left list.
        currentIndex = Random.Range(0, allBootsRight.Count);

        SetFromGeneration();

        return allBootsRight[currentIndex].name;
    }

    /// <summary>
    /// isPartRight chooses which list is searched by name, and the index found is then applied to
    /// both sides. Without a match, the previous index is kept.
    /// </summary>
    public void UpdatePartFromGeneration(string name, bool isPartRight = true)
    {
        List<GameObject> list = (isPartRight) ? allBootsRight : allBootsLeft;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
    #endregion
}
