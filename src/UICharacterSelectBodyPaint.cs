/*
 * Cycles through the body paint variants, which are the children of a tagged body-part object
 * found in this scene. The list is rebuilt at Start and whenever the race selector raises
 * ChangeItemReference. The part index stored in the customization singleton picks which child is
 * shown. The base selector's currentIndex and maxIndex drive browsing, and SetText applies the
 * current index by naming, storing and activating that child and hiding the previous one. Random
 * and name-based generation set the index and go through the same SetText path.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UICharacterSelectBodyPaint : UISettingsSelect
{
    /* VARIABLES */
    #region VARIABLE
    List<GameObject> allBodyPaints = new List<GameObject>();
    #endregion
    /* ACCESSORS */
    #region ACCESSORS
    public GameObject CurrentSelectedBodyPaint { get; set; }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    public string ReturnFromSelectedIndex(int index)
    {
        // An out-of-range index gives the first variant's name instead of throwing.
        if (index < 0 || index > allBodyPaints.Count - 1)
            return allBodyPaints[0].name;

        return allBodyPaints[index].name;
    }

    public override void Enable()
    {
        base.Enable();
        // Removing and then adding leaves a single subscription however often Enable runs.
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
        SetItemsOnStart();
    }

    void SetItemsOnStart()
    {
        GameObject bodyPaints = UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.BodyPaint), this.gameObject.scene.name, isOnUIDebugTool);

        // Clearing first keeps variants of the previous race out of the list.
        allBodyPaints.Clear();

        for (int i = 0; i < bodyPaints.transform.childCount; i++)
        {
            allBodyPaints.Add(bodyPaints.transform.GetChild(i).gameObject);
        }

        // maxIndex is the last valid position, so four children give 3.
        maxIndex = allBodyPaints.Count - 1;

        SetCurrentPartIndex();
    }
    #endregion
    #region TEXT SETTINGS

    void SetCurrentPartIndex()
    {
        currentIndex = UICharacterCustomization.Instance.ReturnPartIndex(PlayerManager.PlayerBodyType.BodyPaint);

        if (currentIndex < 0 || currentIndex > allBodyPaints.Count - 1)
            currentIndex = 0;

        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBodyPaints[currentIndex].name, PlayerManager.PlayerBodyType.BodyPaint, currentIndex);

        CurrentSelectedBodyPaint = allBodyPaints[currentIndex];
        // Here the customization helper sets the visibility of every variant, whereas SetText
        // toggles only the old and new objects.
        UICharacterCustomization.Instance.UpdateMeshVisual(allBodyPaints, CurrentSelectedBodyPaint);
    }

    public override void SetText()
    {
        text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allBodyPaints[currentIndex].name, PlayerManager.PlayerBodyType.BodyPaint, currentIndex);

        UICharacterCustomization.Instance.SetPartIndex(PlayerManager.PlayerBodyType.BodyPaint, currentIndex);
        CurrentSelectedBodyPaint.SetActive(false);
        allBodyPaints[currentIndex].SetActive(true);
        CurrentSelectedBodyPaint = allBodyPaints[currentIndex];
    }

    private void SetFromGeneration()
    {
        SetText();
    }
    #endregion
    #region GENERATION FUNCTIONS
    public string ReturnAndSetRandomElement()
    {
        // The int overload excludes the upper bound, so any variant can be picked.
        currentIndex = Random.Range(0, allBodyPaints.Count);

        SetFromGeneration();

        return allBodyPaints[currentIndex].name;
    }

    public void UpdatePartFromGeneration(string name)
    {
        // If no name matches, currentIndex stays as it was and that variant is applied again.
        for (int i = 0; i < allBodyPaints.Count; i++)
        {
            if (allBodyPaints[i].name == name)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
    #endregion
}
