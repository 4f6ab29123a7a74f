/*
 * Lets the player step through race/body models, showing only the selected one and labelling it
 * male or female by whether its name contains "female". In the debug tool, Enable rebuilds the
 * list from a tagged body and its siblings of the other sex, keeping male first. Start then
 * selects index 0. Each later SetText swaps the active model, stores the index in
 * UICharacterCustomization and raises ChangeItemReference, so subscribed part selectors rebuild
 * their lists for the new body.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class UICharacterSelectRace : UISettingsSelect
{
    [SerializeField] private System.Collections.Generic.List<GameObject> allRaces = new System.Collections.Generic.List<GameObject>();

    private GameObject CurrentSelectedRace { get; set; }

    public delegate void OnRaceChange();
    /// <summary>
    /// Static, so subscribers need no reference to this selector; SetText raises it after every
    /// race switch.
    /// </summary>
    public static event OnRaceChange ChangeItemReference;

    public override void Enable()
    {
        base.Enable();
        if (isOnUIDebugTool)
        {
            allRaces.Clear();
            allRaces.Add(UICharacterBodyPartSelect.ReturnBodyPart(TagsList.ReturnSelectedTag(TagsList.TagsLists.MaleCharacter), this.gameObject.scene.name, true, TagsList.ReturnSelectedTag(TagsList.TagsLists.FemaleCharacter)));
            // Sex to look for among the siblings: a first entry whose name holds "female" makes it
            // "male", anything else makes it "female".
            var secondGenderName = allRaces[0].name.Contains("female", System.StringComparison.InvariantCultureIgnoreCase) ? "male" : "female";

            //Add 2nd gender race
            for (int i = 0; i < allRaces[0].transform.parent.childCount; i++)
            {
                // A sibling qualifies if its name holds the other sex, is not a "female" name when
                // searching for "male" (since "female" contains "male"), and is not the first
                // entry itself.
                if(allRaces[0].transform.parent.GetChild(i).name.Contains(secondGenderName, System.StringComparison.InvariantCultureIgnoreCase)
                    && !(secondGenderName == "male" && allRaces[0].transform.parent.GetChild(i).name.Contains("female", System.StringComparison.InvariantCultureIgnoreCase))
                    && allRaces[0].name != allRaces[0].transform.parent.GetChild(i).name)
                {
                    if(secondGenderName == "male")
                    {
                        //To always have male as default
                        allRaces.Insert(0, allRaces[0].transform.parent.GetChild(i).gameObject);
                    }
                    else
                    {
                        allRaces.Add(allRaces[0].transform.parent.GetChild(i).gameObject);
                    }
                }
            }
        }

        // Last valid index, e.g. 1 when two races were collected.
        maxIndex = allRaces.Count - 1;
        //After updating the UICharacterCustomization, we only need 1 active race
        if(UICharacterCustomization.Instance != null && UICharacterCustomization.Instance.MaxRaceCount < 1) 
        { 
            UICharacterCustomization.Instance.MaxRaceCount = allRaces.Count;
            UICharacterCustomization.Instance.PopulateRaceDict();
        }
    }
    
    private void Start()
    {
        SetCurrentPartIndex();
    }

    private void SetCurrentPartIndex()
    {
        currentIndex = 0;
        CheckTextSex(0);
        UICharacterCustomization.Instance.CurrentSelectedRaceIndex = 0;
        CurrentSelectedRace = allRaces[0];
    }

    public override void SetText()
    {
        CheckTextSex(currentIndex);
        UICharacterCustomization.Instance.CurrentSelectedRaceIndex = currentIndex;
        // Relies on CurrentSelectedRace having been set by Start; the old model is hidden before
        // the new one is shown, so re-picking the same index leaves it active.
        CurrentSelectedRace.SetActive(false);
        allRaces[currentIndex].SetActive(true);
        CurrentSelectedRace = allRaces[currentIndex];
        //On switch race, need to switch character parts visual too
        ChangeItemReference?.Invoke();
    }

    private void CheckTextSex(int index)
    {
        if(!allRaces[index].name.Contains("female", System.StringComparison.InvariantCultureIgnoreCase))
        {
            // Any name without "female" is labelled with the Male body type; -1 is passed as the
            // part index.
            text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allRaces[index].name, PlayerManager.PlayerBodyType.Male, -1);
        }
        else
        {
            text.text = UICharacterCustomization.Instance.UpdateMeshPartName(allRaces[index].name, PlayerManager.PlayerBodyType.Female, -1);
        }
    }

    public bool ReturnIfMaleCharacter()
    {
        // False for an empty list, a null entry, or a name containing "female".
        if (allRaces != null && allRaces.Count > 0
            && allRaces[currentIndex] != null
            && !allRaces[currentIndex].name.Contains("female", System.StringComparison.InvariantCultureIgnoreCase))
        {
            return true;
        }
        else
            return false;
    }

    #region On Load Game
    private void SetFromGeneration()
    {
        SetText();
    }

    public string ReturnRandomBodyType()
    {
        // Integer Random.Range excludes the upper bound, so with 2 races the index is 0 or 1.
        currentIndex = Random.Range(0, allRaces.Count);
        SetFromGeneration();
        return allRaces[currentIndex].name;
    }

    public void SetBodyType(bool isMale)
    {
        // Assumes male at index 0 and female at index 1, the order Enable builds in the debug
        // tool.
        currentIndex = isMale ? 0 : 1;
        SetFromGeneration();
    }
    #endregion
}
