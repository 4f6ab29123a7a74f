/*
 * Builds a lookup of character classes from a list of ClassesSO assets, keyed by class name. It
 * answers queries about one class: minimum ability values, starting gear, and the list of
 * available classes. Each query resolves the class through ReturnCharacterClass, which reads the
 * dictionary directly. Because the dictionary is filled in Awake, queries depend on Awake having
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClassesManager : MonoBehaviour
{
    public static ClassesManager Instance;
    [SerializeField]
    public List<ClassesSO> myClassesSO = new List<ClassesSO>();
    [Tooltip("if TRUE, we include the disabled class in the dict reference.")]
    [SerializeField]
    private bool includeDisabledClassInDict;
    public Dictionary<string, Classes> DictOfClassesRef {get; set;} = new Dictionary<string, Classes>();

    private void OnEnable() 
    {
        // A second instance destroys its whole GameObject, leaving the first as Instance.
        if (Instance == null) 
        {
            Instance = this;
        }
        else if (Instance != this) Destroy(this.gameObject);   
    }

    private void Awake()
    {
        BuildDict(includeDisabledClassInDict);
    }

    /// <summary>
    /// Only classes with isAvailable are added unless the flag is set. A repeated className keeps
    /// the first entry, and calling again adds missing classes without removing any.
    /// </summary>
    public void BuildDict(bool shouldIncludeDisabledClassInDict)
    {
        for (int i = 0; i < myClassesSO.Count; i++)
        {
            Classes classItem = myClassesSO[i].myItem;
            if (myClassesSO[i].myItem.isAvailable || shouldIncludeDisabledClassInDict){
                if (!DictOfClassesRef.ContainsKey(myClassesSO[i].myItem.className)){
                    DictOfClassesRef.Add(classItem.className, classItem);
                }
            }
        }
    }

    public Classes ReturnCharacterClass(Classes.Class playerClass)
    {
        // The indexer throws if the class is missing, for example a disabled class when disabled
        // classes were left out of the dictionary.
        return DictOfClassesRef[Classes.ReturnPlayerClassString(playerClass)];
    }

    public Classes ReturnCharacterClass(string className)
    {
        return DictOfClassesRef[className];
    }

    public int? ReturnMinStatsValueForClass(string className, ResourcesEnum.AbilityType abilityType)
    {
        Classes myClass = ReturnCharacterClass(className);

        // abilities and minAbilitiesReqs are parallel arrays: the requirement at index i belongs
        // to the ability named at index i.
        for (int i = 0; i < myClass.abilities.Length; i++)
        {
            ResourcesEnum.AbilityType res;

            // Names that do not parse as AbilityType are skipped. The first matching ability wins,
            // and null means the class sets no requirement for that ability.
            if (Enum.TryParse(myClass.abilities[i], out res)) {
                if (res == abilityType){
                    return myClass.minAbilitiesReqs[i];
                }
            }
        }   
        return null;
    }

    public void ReturnMinStatsRequirementForClass(string className, out int strength, out int dexterity, out int constitution, out int wisdom, out int luck)
    {
        Classes myClass = ReturnCharacterClass(className);
        strength = 0;
        dexterity = 0;
        constitution = 0;
        wisdom = 0;
        luck = 0;

        // On a length mismatch the error is logged and all five values stay 0.
        if (myClass.abilities.Length != myClass.minAbilitiesReqs.Length)
        {
            Utils.DebugCustomDisplay (true, null, Utils.DebugCode.Error, "myClass.abilities.Length != myClass.minAbilitiesReqs.Length", Utils.DebugCode.Informative);
            return;
        }

        for (int i = 0; i < myClass.abilities.Length; i++)
        {
            ResourcesEnum.AbilityType res;

            if (Enum.TryParse(myClass.abilities[i], out res)) {
                // For example, abilities {"Strength", "Luck"} with requirements {12, 5} give
                // strength 12, luck 5 and 0 for the rest. A repeated ability keeps the later
                // value.
                switch (res)
                {
                    case ResourcesEnum.AbilityType.Strength:
                        strength = myClass.minAbilitiesReqs[i];
                        break;
                    case ResourcesEnum.AbilityType.Dexterity:
                        dexterity = myClass.minAbilitiesReqs[i];
                        break;
                    case ResourcesEnum.AbilityType.Constitution:
                        constitution = myClass.minAbilitiesReqs[i];
                        break;
                    case ResourcesEnum.AbilityType.Wisdom:
                        wisdom = myClass.minAbilitiesReqs[i];
                        break;
                    case ResourcesEnum.AbilityType.Luck:
                        luck = myClass.minAbilitiesReqs[i];
                        break;
                    default:
                        break;
                }
            }
        }   
    }

    public List<ResourcesItem> ReturnStartingGearForClass(string className)
    {
        Classes myClass = ReturnCharacterClass(className);
        List<ResourcesItem> startingItems = new List<ResourcesItem>();

        // A length mismatch returns null, not an empty list.
        if (myClass.startingGear.Length != myClass.gearAmount.Length)
        {
            Utils.DebugCustomDisplay (true, null, Utils.DebugCode.Error, "myClass.startingGear.Length != myClass.startingGearAmount.Length", Utils.DebugCode.Informative);
            return null;
        }

        for (int i = 0; i < myClass.startingGear.Length; i++)
        {
            // Empty names and items the ResourceManager does not return are skipped, so the result
            // may be shorter than startingGear.
            if (!string.IsNullOrEmpty(myClass.startingGear[i]))
            {
                ResourcesItem myResourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(myClass.startingGear[i]) as ResourcesItem;
                if (myResourcesItem != null)
                {
                    // The stack size comes from gearAmount at the same index.
                    myResourcesItem.currentStackable = myClass.gearAmount[i];
                    startingItems.Add(myResourcesItem);
                }
            }
        }   
        return startingItems;
    }

    public List<Classes.Class> ReturnAllAvailableCharacterClasses()
    {
        List<Classes.Class> allAvailableCharacters = new List<Classes.Class>();

        foreach(KeyValuePair<string, Classes> dictEntry in DictOfClassesRef)
        {
            // This check matters when the dictionary was built with disabled classes included.
            if (dictEntry.Value.isAvailable)
            {
                allAvailableCharacters.Add(dictEntry.Value.characterClass);
            }
        }

        return allAvailableCharacters;
    }

}
