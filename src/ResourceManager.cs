/*
 * Loads item definitions from ScriptableObject assets into a runtime dictionary keyed by item
 * class, then answers lookup, classification, recipe and sprite queries against it. Start sets the
 * order of work. UpdateDatabase fills the enum string tables, resolves each database row's type
 * name, and BuildDictionary clones each asset's item, converts its text fields into enums and
 * drops unnamed entries; only after that are the per-tool tier table built and
 * IsDictOfResourcesBuilt raised. Crafting and uncrafting requirements are read from protobuf-net
 * round-trip copies of dictionary items, while discovery state lives on the dictionary items
 * themselves and in resourcesItemsFoundRecipe. Most lookups scan every list in the dictionary by
 * item name and take the first match, and the validation methods read the built dictionary,
 * reporting through log calls except for one enum-count check that throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set by OnEnable from the first instance to be enabled; later instances leave it pointing at
    /// the first, and nothing in this class clears it.
    /// </summary>
    public static ResourceManager Instance;

    /// <summary>
    /// Raised at the end of Start, after both the item dictionary and the per-tool tier table
    /// exist, so other code can wait on it rather than on IsBuildDictionaryCompleted alone.
    /// </summary>
    public bool IsDictOfResourcesBuilt { get; set; }
    /// <summary>
    /// Cleared at the start of BuildDictionary and set at its end; Start polls it before building
    /// the tier table.
    /// </summary>
    public bool IsBuildDictionaryCompleted { get; set; }

    /// <summary>
    /// One inspector row per item class: itemCategory holds the class name as text, itemType is
    /// filled from it at runtime by CreateTypeInDatabase, and myScriptableObjects holds the assets
    /// whose myItem fields supply that class's items.
    /// </summary>
    [Serializable]
    public class myItemDatabase
    {
        public Type itemType;
        public string itemCategory;
        public List<ScriptableObject> myScriptableObjects = new List<ScriptableObject>();
    }

    /// <summary>
    /// Rows are matched to types by ReturnResourceItemListIndexFromType, which takes the first row
    /// whose resolved itemType equals the requested type.
    /// </summary>
    public List<myItemDatabase> myItemsDatabase = new List<myItemDatabase>();

    /// <summary>
    /// Runtime item lists keyed by each class that derives directly from ResourcesItem;
    /// BuildDictionary replaces the whole dictionary, and ReturnItemsDataBaseFromClass hands out
    /// the list objects themselves.
    /// </summary>
    public Dictionary<Type, List<ResourcesItem>> DictOfResourcesItemRef { get; set; } = new Dictionary<Type, List<ResourcesItem>>();
    /// <summary>
    /// Items whose runeType parses as a RuneType, keyed by itemName; filled in
    /// UpdateResourceClassInDict, where the first item of a name wins, and BuildDictionary does not
    /// clear it before a rebuild.
    /// </summary>
    public Dictionary<string, ResourcesItem> DictOfRunesRef { get; set; } = new Dictionary<string, ResourcesItem>();

    /// <summary>
    /// Recipes the player has discovered; UpdateFoundRecipes and UnlockAllRecipes guard against
    /// adding an item twice, and MatchFoundRecipeOnReload restores isFound from it by name.
    /// </summary>
    public List<ResourcesItem> resourcesItemsFoundRecipe = new List<ResourcesItem>();
    
    [Serializable]
    public class JsonDebugClass
    {
        public bool isLoaded;
        public ResourcesEnum.Class Class;
    }

    /// <summary>
    /// One crafting tier under a crafting tool; GenerateRecipeListPerTier only creates entries with
    /// areRecipesAvailable true, so IsRecipeAvailableAtTier tests for the entry's presence rather
    /// than the flag.
    /// </summary>
    [Serializable]
    public class TierAvailability
    {
        public bool areRecipesAvailable;
        public ResourcesEnum.CraftingTier craftingTier;
    }
    
    /// <summary>
    /// Maps each crafting tool to the distinct tiers at which at least one craftable, enabled item
    /// uses that tool; filled by GenerateRecipeListPerTier.
    /// </summary>
    public GenericDictionary<ResourcesEnum.CraftingToolRequirement, List<TierAvailability>> dictOfAvailableRecipePerTier = new GenericDictionary<ResourcesEnum.CraftingToolRequirement, List<TierAvailability>>();
    /// <summary>
    /// Scratch result for ReturnCombatStats, replaced with a fresh object on every call so
    /// attributes handed out earlier are not altered by later calls.
    /// </summary>
    private CombatAttributes currentCombatAttributes = new CombatAttributes();

    [Space(8)]
    public string fizzleName = "Fizzle";
    
    void OnEnable()
    {
        // Keeps the first enabled instance as the shared one.
        if (Instance == null) Instance = this;
    }

    /// <summary>
    /// Runs as a coroutine so it can yield frames until IsBuildDictionaryCompleted is true;
    /// BuildDictionary runs synchronously inside UpdateDatabase, so the flag is normally already
    /// set when the loop is reached.
    /// </summary>
    private IEnumerator Start()
    {
        UpdateDatabase();
        
        // wait before recipe list per tier generation
        while (!IsBuildDictionaryCompleted)
            yield return null;
        
        // The tier table reads craftingToolEnum and craftingTierEnum, which exist only after
        // UpdateResourceClassInDict has converted the text fields, so it must follow the build.
        GenerateRecipeListPerTier();
        IsDictOfResourcesBuilt = true;
    }

    /// <summary>
    /// Order matters: the enum string tables are set before BuildDictionary, whose resistance and
    /// ability mapping uses EnumToString lookups, and CreateTypeInDatabase must fill itemType first
    /// or no database row can be matched to a type.
    /// </summary>
    public void UpdateDatabase()
    {
        EnumToString.SetResistanceEnumString();
        EnumToString.SetAbilityEnumString();
        CreateTypeInDatabase();
        BuildDictionary();
    }

    /// <summary>
    /// Needs a built dictionary. The first two checks report through Utils.DebugCustomDisplay,
    /// while ValidateEnumCountForBasicResources throws; since it runs last, the other two have
    /// already reported by the time it can stop the call.
    /// </summary>
    public void ValidateAllRecipesAuthenticity()
    {
        ValidateRecipesComposition();
        ValidateRecipeAuthenticity();
        ValidateEnumCountForBasicResources();
    }

    /// <summary>
    /// Compares the total count of Raw and Refined items in the dictionary with the total number of
    /// names in the RawType and RefinedType enums, each less one. Only the sums are compared, so 10
    /// raw and 5 refined items pass against enums of 12 and 5 names, because 11 + 4 = 15.
    /// </summary>
    private void ValidateEnumCountForBasicResources()
    {
        // ReturnItemsDataBaseFromClass indexes the dictionary directly, so this throws
        // KeyNotFoundException if no Raw or Refined list was built.
        var rawItems = ReturnItemsDataBaseFromClass(typeof(Raw)).Count;
        var refinedItems = ReturnItemsDataBaseFromClass(typeof(Refined)).Count;

        var instantiatedRawItems = Enum.GetNames(typeof(ResourcesEnum.RawType)).Length -1;
        var instantiatedRefinedItems = Enum.GetNames(typeof(ResourcesEnum.RefinedType)).Length -1;
        
        if (rawItems + refinedItems != instantiatedRawItems + instantiatedRefinedItems)
        {
            throw new MissingComponentException("The number of RAW items differ between the Harvesting Type and the Json File : Raw: " 
                                                + rawItems + "/" + instantiatedRawItems + 
                                                " Refined" + refinedItems + "/" + instantiatedRefinedItems);
        }
    }

    /// <summary>
    /// Checks that each craftable, enabled recipe outside the ignored types and outside Refined has
    /// at least two ingredients, logging a recipe with no usable ingredient list separately from
    /// one with a single ingredient.
    /// </summary>
    private void ValidateRecipesComposition()
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                // The ignore test depends only on the dictionary key, so for an ignored type every
                // item of its list is skipped here.
                if (IgnoreSpecificRecipeType(kvp))
                    continue;

                if (kvp.Key == typeof(Refined))
                    continue;
          
                if (IgnoreCantCraftItemsForRecipe(kvp.Value[i]))
                    continue;

                // The `is var` pattern always matches, even for null, so this block only names the
                // result; the null case is handled inside it.
                if (ReturnRequirementForCrafting(kvp.Value[i].itemName) is var r) 
                {
                    // ReturnRequirementForCrafting gives null when ingredient names or amounts are
                    // missing and an empty dictionary when their lengths differ; both cases land
                    // here.
                    if (r == null || r.Count < 1)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Recipe,  "r is null or Empty! Required Recipe: " + kvp.Value[i].itemName);
                    }
                    else if (r.Count < 2)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Recipe, "The " + kvp.Value[i].itemName + " recipe doesn't have enought ingredient for his crafting recipe. Minimum is 2 ingredients. You current value is: " + r.Count);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With CraftingTier.All, any recorded tier for the tool counts; otherwise the exact tier must
    /// have an entry, and a tool with no entry returns false. Example: a tool with entries for
    /// tiers 1 and 3 gives true for 3 and for All, and false for 2.
    /// </summary>
    public bool IsRecipeAvailableAtTier(ResourcesEnum.CraftingToolRequirement craftingReq, ResourcesEnum.CraftingTier craftingTier)
    {
        if (dictOfAvailableRecipePerTier.TryGetValue(craftingReq, out var value))
        {
            if (craftingTier == ResourcesEnum.CraftingTier.All)
                return value.Count > 0;
            
            if(value.Find(x => x.craftingTier == craftingTier) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks every item, including those in types IgnoreSpecificRecipeType would skip, and records
    /// each distinct pair of craftingToolEnum and craftingTierEnum once. Items with an empty
    /// craftingTool were set to CraftingToolRequirement.None, so they are recorded under None.
    /// Example: three enabled recipes using one tool at tiers 1, 1 and 2 leave two entries under
    /// that tool, tier 1 and tier 2.
    /// </summary>
    private void GenerateRecipeListPerTier()
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            // for all myResourcesItem
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                // ignore list
                if (IgnoreCantCraftItemsForRecipe(kvp.Value[i]))
                    continue;

                // which Crafting Tool
                if (dictOfAvailableRecipePerTier.ContainsKey(kvp.Value[i].craftingToolEnum))
                {
                    // ensure its not already contained
                    if(dictOfAvailableRecipePerTier[kvp.Value[i].craftingToolEnum].Find(a => a.craftingTier == kvp.Value[i].craftingTierEnum) == null)
                    {
                        dictOfAvailableRecipePerTier[kvp.Value[i].craftingToolEnum].Add(new TierAvailability() { craftingTier = kvp.Value[i].craftingTierEnum, areRecipesAvailable = true });    
                    }
                }
                else
                {
                    // The first item seen for a tool creates that tool's list and seeds it with
                    // the item's tier.
                    dictOfAvailableRecipePerTier.Add(kvp.Value[i].craftingToolEnum, new List<TierAvailability>());
                    dictOfAvailableRecipePerTier[kvp.Value[i].craftingToolEnum].Add(new TierAvailability() { areRecipesAvailable = true, craftingTier = kvp.Value[i].craftingTierEnum });
                }
            }
        }
    }

    /// <summary>
    /// Collects, by item name, every craftable and enabled item whose itemsToCraft array contains
    /// the given ingredient name. The match is exact string equality, and when two items share a
    /// name only the first one reached is kept. Returns an empty dictionary, not null, when nothing
    /// matches.
    /// </summary>
    public Dictionary<string, ResourcesItem> ReturnRecipeFromIngredient(string ingredient)
    {
        Dictionary<string, ResourcesItem> recipesContainingIngredient = new Dictionary<string, ResourcesItem>();
        
        foreach (var kvp in DictOfResourcesItemRef)
        {
            for (int i = 0; i < kvp.Value.Count; i++) // for all myResourcesItem
            {
                if(kvp.Value[i].canCraft && !kvp.Value[i].isRecipeDisabled && kvp.Value[i].itemsToCraft.Contains(ingredient) && !recipesContainingIngredient.ContainsKey(kvp.Value[i].itemName)){
                    recipesContainingIngredient.Add(kvp.Value[i].itemName, kvp.Value[i]);
                }
            }
        }

        return recipesContainingIngredient;
    }

    /// <summary>
    /// Reports every pair of distinct craftable recipes whose ingredient dictionaries are identical
    /// in both names and amounts. Each recipe is compared with every other one, so the work grows
    /// with the square of the item count, and each matching pair is logged twice, once from each
    /// side.
    /// </summary>
    private void ValidateRecipeAuthenticity()
    {
        foreach (var kvp in DictOfResourcesItemRef) // For each Type in DICT
        {
            for (int i = 0; i < kvp.Value.Count; i++) // for all myResourcesItem
            {
                if (IgnoreSpecificRecipeType(kvp))
                    continue;

                if(IgnoreCantCraftItemsForRecipe(kvp.Value[i]))
                    continue;
                
                // try to get the dictionary of ingredient for required recipe
                if (ReturnRequirementForCrafting(kvp.Value[i].itemName) is var requiredIngredientsForCraft)
                {
                    foreach (var v in DictOfResourcesItemRef) // For each Type in DICT
                    {
                        for (int j = 0; j < v.Value.Count; j++) // for all myResourcesItem
                        {
                            if(IgnoreSpecificRecipeType(v))
                                continue;

                            if (IgnoreCantCraftItemsForRecipe(v.Value[j]))
                                continue;
                            
                            // Skips comparing a recipe with itself, and also with any other item
                            // of the same name.
                            if (kvp.Value[i].itemName == v.Value[j].itemName)
                                continue;
                            
                            // try to get the dictionary of ingredient for required recipe
                            if (ReturnRequirementForCrafting(v.Value[j].itemName) is var requiredIngredientsForCraft2)
                            {
                                
                                // A recipe with no ingredient list cannot be compared, so the pair
                                // is skipped.
                                if(requiredIngredientsForCraft == null || requiredIngredientsForCraft2 == null)
                                    continue;

                                // Dictionary keys are unique, so equal counts plus every key of
                                // one matching the other with the same amount means the two
                                // ingredient sets are equal.
                                if (requiredIngredientsForCraft.Count != requiredIngredientsForCraft2.Count)
                                    continue;

                                // Counts ingredients of the second recipe that appear in the first
                                // with the same amount, and tempArray keeps their names for the
                                // log in matching order. Example: {Wood:2, Nail:4} against
                                // {Nail:4, Wood:2} reaches a count of 2, equal to the size, so a
                                // duplicate is reported; {Wood:2, Nail:3} stops at 1.
                                int succesOrderCounter = 0;
                                var tempArray = new string[requiredIngredientsForCraft2.Count];
                                foreach (var item in requiredIngredientsForCraft2)
                                {
                                    if (requiredIngredientsForCraft.ContainsKey(item.Key))
                                    {
                                        if (requiredIngredientsForCraft[item.Key] == requiredIngredientsForCraft2[item.Key])
                                        {
                                            tempArray[succesOrderCounter] = item.Key;
                                            succesOrderCounter += 1;
                                        }
                                    }
                                }

                                if (succesOrderCounter == requiredIngredientsForCraft2.Count) // raise warning if false
                                {
                                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.RecipeDuplicate, "Multiple recipes have the same ingredients: " + kvp.Value[i].itemName + " " + v.Value[j].itemName + " similar ingredients and values:" + string.Join("\n", tempArray));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Indexes the dictionary and list directly, so an unknown type throws KeyNotFoundException and
    /// a bad index throws ArgumentOutOfRangeException.
    /// </summary>
    public bool IsRecipeFound(Type type, int itemIndex)
    {
        return DictOfResourcesItemRef[type][itemIndex].isFound;
    }
    /// <summary>
    /// Returns the flag of the first item with this name in dictionary order, or false when no item
    /// has the name.
    /// </summary>
    public bool IsRecipeFound(string itemName)
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            foreach (var item in kvp.Value)
            {
                if (item.itemName == itemName)
                {
                    return item.isFound;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Returns the class of the first item with this name, or Class.None when no item matches.
    /// </summary>
    public ResourcesEnum.Class ReturnRecipeClass(string recipeName)
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            foreach (var item in kvp.Value)
            {
                if (item.itemName == recipeName)
                {
                    return item.resourceClass;
                }
            }
        }

        return ResourcesEnum.Class.None;
    }

    /// <summary>
    /// Marks the first craftable, enabled item with this name, outside the ignored types, as found
    /// and records it in resourcesItemsFoundRecipe. isFound reports the state before the call:
    /// false the first time a recipe is found and true on later calls. It is also false when no
    /// eligible item has the name, and then nothing changes.
    /// </summary>
    public void UpdateFoundRecipes(string itemName, out bool isFound)
    {
        isFound = false;
        foreach (var kvp in DictOfResourcesItemRef)
        {
            if (IgnoreSpecificRecipeType(kvp))
                continue;

            foreach (var item in kvp.Value)
            {
                if (IgnoreCantCraftItemsForRecipe(item))
                    continue;

                if (item.itemName == itemName)
                {
                    // Read before the flag is set, so the caller can tell a new discovery from a
                    // repeat.
                    isFound = item.isFound; 

                    if (!item.isFound)
                    {
                        item.isFound = true;
                    }

                    // Guarded by Contains so repeated calls for one item do not add it to the list
                    // again.
                    if(!resourcesItemsFoundRecipe.Contains(item))
                        resourcesItemsFoundRecipe.Add(item);
                    
                    return;
                }
            }
        }
    }

    /// <summary>
    /// True once at least one recipe has been discovered or unlocked.
    /// </summary>
    public bool ReturnIfRecipeUnlocked()
    {
        return resourcesItemsFoundRecipe.Count > 0;
    }

    /// <summary>
    /// Sets isFound on every craftable, enabled item in the non-ignored types and adds each item to
    /// resourcesItemsFoundRecipe once.
    /// </summary>
    public void UnlockAllRecipes()
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            if(IgnoreSpecificRecipeType(kvp))
                continue;
            
                foreach (var item in kvp.Value)
                {
                    if(IgnoreCantCraftItemsForRecipe(item))
                        continue;
                    
                    item.isFound = true;

                    if( !resourcesItemsFoundRecipe.Contains(item))
                        resourcesItemsFoundRecipe.Add(item);
                }
        }
    }

    /// <summary>
    /// Rebuilds isFound from resourcesItemsFoundRecipe by matching item names, so entries that are
    /// different objects from the dictionary's items still count. Every item in a non-ignored type
    /// is cleared first; items of ignored types keep their flag untouched.
    /// </summary>
    public void MatchFoundRecipeOnReload()
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            if (IgnoreSpecificRecipeType(kvp))
                continue;

            foreach (var item in kvp.Value)
            {
                item.isFound = false;
                 
                for (int i = 0; i < resourcesItemsFoundRecipe.Count; i++)
                {
                    // Because this check sits inside the loop, every pass is skipped for a
                    // non-craftable or disabled item, so such an item stays false.
                    if (IgnoreCantCraftItemsForRecipe(item))
                        continue;

                    if (item.itemName == resourcesItemsFoundRecipe[i].itemName)
                    {
                        item.isFound = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raw, Key, Building, SpellRune and Book lists are left out of recipe validation and
    /// discovery; GenerateRecipeListPerTier and ReturnRecipeFromIngredient do not consult this
    /// test.
    /// </summary>
    public bool IgnoreSpecificRecipeType(KeyValuePair<Type, List<ResourcesItem>> v)
    {
        if (v.Key == typeof(Raw) || v.Key == typeof(Key) ||
            v.Key == typeof(Building) || v.Key == typeof(SpellRune) || v.Key == typeof(Book))
            return true;

        return false;
    }
    
    /// <summary>
    /// requirements is filled for every item, weapon or not. The type comes from a name lookup, and
    /// when that lookup gives null, ReturnCombatStats sets only itemClass. The result is true only
    /// for the OneHandWeapon, Staff, TwoHandWeapon and Weapon classes, so ranged, throwing and
    /// pistol classes return false.
    /// </summary>
    public bool ReturnIfMeleeWeaponWithRequirement(ResourcesItem item, out Type type, out CombatAttributes requirements)
    {
        type = ReturnItemType(item.itemName);
        requirements = ReturnCombatStats(type, item);

        if(item.resourceClass == ResourcesEnum.Class.OneHandWeapon || item.resourceClass == ResourcesEnum.Class.Staff ||
           item.resourceClass == ResourcesEnum.Class.TwoHandWeapon || item.resourceClass == ResourcesEnum.Class.Weapon)
            return true;

        return false;
    }

    /// <summary>
    /// Fills requirements whatever the class; returns true only for the ThrowingWeapon class.
    /// </summary>
    public bool ReturnThrowWeaponWithRequirement(ResourcesItem item, out CombatAttributes requirements)
    {
        var type = ReturnItemType(item.itemName);
        requirements = ReturnCombatStats(type, item);

        if (item.resourceClass == ResourcesEnum.Class.ThrowingWeapon)
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Works like ReturnThrowWeaponWithRequirement but returns true only for the Projectile class.
    /// </summary>
    public bool ReturnProjectileWithRequirement(ResourcesItem item, out CombatAttributes requirements)
    {
        var type = ReturnItemType(item.itemName);
        requirements = ReturnCombatStats(type, item);

        if (item.resourceClass == ResourcesEnum.Class.Projectile)
            return true;

        return false;
    }

    public bool ReturnIsProjectile(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        if (item.resourceClass == ResourcesEnum.Class.Projectile)
            return true;

        return false;
    }
    
    public bool ReturnIsThrowable(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        if (item.resourceClass == ResourcesEnum.Class.ThrowingWeapon)
            return true;

        return false;
    }

    
    /// <summary>
    /// True for the Shield class, or for any item flagged canParryProjectile whatever its class;
    /// requirements is filled in either case.
    /// </summary>
    public bool ReturnParryingWithRequirement(ResourcesItem item, out CombatAttributes requirements)
    {
        var type = ReturnItemType(item.itemName);
        requirements = ReturnCombatStats(type, item);

        if (item.resourceClass == ResourcesEnum.Class.Shield || item.canParryProjectile)
            return true;

        return false;
    }

    /// <summary>
    /// Requires isConsumable first, then decides by the item's dictionary type. Book, SpellRune,
    /// Potion, Spirits and Recipe qualify outright, and Quest items qualify because isConsumable is
    /// already true. A Scroll qualifies only as a quest item with a questName, or as a story with
    /// both journal content and title. Any other type, or a name with no dictionary entry, returns
    /// false.
    /// </summary>
    public bool ReturnIfItemCanBeConsumed(ResourcesItem item)
    {
        if (item == null)
            return false;

        if (!item.isConsumable)
            return false;
        
        var type = ReturnItemType(item.itemName);

        if (type == typeof(Book) || type == typeof(SpellRune) || type == typeof(Potion) || type == typeof(Spirits) || type == typeof(Recipe))
        {
            return true;
        }
        else if (type == typeof(Quest))
        {
            if (item.isResurrectionGroup || item.isConsumable)
                return true;
        }
        else if (type == typeof(Scroll))
        {
            if ((item.isQuestItem && !string.IsNullOrEmpty(item.questName)) || (item.isStory && !string.IsNullOrEmpty(item.journalContent) && !string.IsNullOrEmpty(item.journalTitle)))
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// True for armor or shield types, for weapons other than throwing weapons, and for necklaces
    /// and rings; each helper returns false for null, so a null item gives false.
    /// </summary>
    public bool ReturnIfItemCanBeEnchanted(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        var isArmor = ReturnIfClassIsArmorOrShield(item);
        var isMeleeWeapon = ReturnIsWeaponExceptThrow(item);
        var isJewel = ReturnIfClassIsJewel(item);
        
        if (isArmor || isMeleeWeapon || isJewel)
            return true;

        return false;
    }
    
    /// <summary>
    /// Staff counts as two-handed alongside TwoHandWeapon.
    /// </summary>
    public bool ReturnIfWeaponIsTwohanded(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        if (item.resourceClass == ResourcesEnum.Class.TwoHandWeapon)
            return true;
        if (item.resourceClass == ResourcesEnum.Class.Staff)
            return true;

        return false;
    }

    
    /// <summary>
    /// Unlike the single-argument overload, this one has no null check and also fills requirements;
    /// ThrowingWeapon counts as a weapon here.
    /// </summary>
    public bool ReturnIsWeapon(ResourcesItem item, out CombatAttributes requirements)
    {
        var type = ReturnItemType(item.itemName);
        requirements = ReturnCombatStats(type, item);

        if (item.resourceClass == ResourcesEnum.Class.OneHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.RangeWeapon ||
            item.resourceClass == ResourcesEnum.Class.Staff ||
            item.resourceClass == ResourcesEnum.Class.ThrowingWeapon ||
            item.resourceClass == ResourcesEnum.Class.TwoHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.Weapon ||
            item.resourceClass == ResourcesEnum.Class.Pistol)
            return true;

        return false;
    }
    
    /// <summary>
    /// Covers the same classes as ReturnIfWeaponIsTwohanded, but with no null check.
    /// </summary>
    public bool ReturnIsWeaponLarge(ResourcesItem item)
    {
        if (item.resourceClass == ResourcesEnum.Class.Staff ||
            item.resourceClass == ResourcesEnum.Class.TwoHandWeapon)
            return true;

        return false;
    }
    
    /// <summary>
    /// Covers every weapon class except ThrowingWeapon; ReturnIfItemCanBeEnchanted relies on this.
    /// </summary>
    public bool ReturnIsWeaponExceptThrow(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        if (item.resourceClass == ResourcesEnum.Class.OneHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.RangeWeapon ||
            item.resourceClass == ResourcesEnum.Class.Staff ||
            item.resourceClass == ResourcesEnum.Class.TwoHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.Weapon ||
            item.resourceClass == ResourcesEnum.Class.Pistol)
            return true;

        return false;
    }
    
    public bool ReturnIsWeapon(ResourcesItem item)
    {
        if (item == null)
            return false;       
        
        if (item.resourceClass == ResourcesEnum.Class.OneHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.RangeWeapon ||
            item.resourceClass == ResourcesEnum.Class.Staff ||
            item.resourceClass == ResourcesEnum.Class.TwoHandWeapon || 
            item.resourceClass == ResourcesEnum.Class.Weapon ||
            item.resourceClass == ResourcesEnum.Class.ThrowingWeapon || 
            item.resourceClass == ResourcesEnum.Class.Pistol)
            return true;

        return false;
    }

    /// <summary>
    /// Looks the name up first, so a name with no dictionary item returns false.
    /// </summary>
    public bool ReturnIsWeapon(string itemName)
    {
        var modItem = ReturnItemInstance(itemName);
        
        if (modItem == null)
            return false;
        
        if (modItem.resourceClass == ResourcesEnum.Class.OneHandWeapon || 
            modItem.resourceClass == ResourcesEnum.Class.RangeWeapon ||
            modItem.resourceClass == ResourcesEnum.Class.Staff ||
            modItem.resourceClass == ResourcesEnum.Class.ThrowingWeapon ||
            modItem.resourceClass == ResourcesEnum.Class.TwoHandWeapon || 
            modItem.resourceClass == ResourcesEnum.Class.Weapon ||
            modItem.resourceClass == ResourcesEnum.Class.Pistol)
            return true;

        return false;
    }

    /// <summary>
    /// Projectiles and throwing weapons never report durability, whatever maxDurability holds; any
    /// other item does when maxDurability is above zero.
    /// </summary>
    public bool ReturnIfItemHasDurability(ResourcesItem item)
    {
        if (item == null)
            return false;

        if (ReturnIsProjectile(item) || ReturnIsThrowable(item))
            return false;

        if (item.maxDurability > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Tests the dictionary type, not the resource class; ReturnIfClassIsArmor checks the same list
    /// without Shield.
    /// </summary>
    public bool ReturnIfClassIsArmorOrShield(Type type)
    {
        if (type == typeof(Chest) ||
            type == typeof(Boots) ||
            type == typeof(Trousers) ||
            type == typeof(Gloves) ||
            type == typeof(Helmet) ||
            type == typeof(Shield) ||
            type == typeof(Bracers))
                return true;

        return false;
    }
    
    public bool ReturnIfClassIsShield(Type type)
    {
        if (type == typeof(Shield))
            return true;

        return false;
    }
    
    /// <summary>
    /// Resolves the item's type by name, so an item whose name is not in the dictionary gets a null
    /// type and returns false.
    /// </summary>
    public bool ReturnIfClassIsArmorOrShield(ResourcesItem item)
    {
        if (item == null)
            return false;

        if (ReturnIfClassIsArmorOrShield(ReturnItemType(item.itemName)))
            return true;

        return false;
    }
    public bool ReturnIfClassIsShield(ResourcesItem item)
    {
        if (item == null)
            return false;

        if (ReturnIfClassIsShield(ReturnItemType(item.itemName)))
            return true;

        return false;
    }

    public bool ReturnIfClassIsJewel(ResourcesItem item)
    {
        if (item == null)
            return false;

        if (ReturnIfJewel(item.resourceClass))
            return true;

        return false;
    }

    /// <summary>
    /// Comparable items are armor or shields by type, or one-handed, two-handed, staff, necklace,
    /// ring, projectile, ranged, potion or pistol by class. The Weapon and ThrowingWeapon classes
    /// are not in the list.
    /// </summary>
    public bool ReturnIfItemCanBeCompared(ResourcesItem item)
    {
        if (item == null)
            return false;
        
        if (ReturnIfClassIsArmorOrShield(ReturnItemType(item.itemName)) 
            || ReturnIfClassIsMeleeWeapon(item.resourceClass)
            || ReturnIfJewel(item.resourceClass) 
            || ReturnIfProjectile(item.resourceClass) 
            || ReturnIfWeaponIsRanged(item.resourceClass) ||  
            ReturnIfPotion(item.resourceClass) ||
            ReturnIfPistol(item.resourceClass))
            return true;

        return false;
    }

    private bool ReturnIfPistol(ResourcesEnum.Class itemClass)
    {
        if (itemClass == ResourcesEnum.Class.Pistol)
            return true;

        return false;
    }
    
    private bool ReturnIfPotion(ResourcesEnum.Class itemClass)
    {
        if (itemClass == ResourcesEnum.Class.Potion)
            return true;

        return false;
    }

    private bool ReturnIfJewel(ResourcesEnum.Class itemClass)
    {
        if (itemClass == ResourcesEnum.Class.Necklace || 
            itemClass == ResourcesEnum.Class.Ring)
            return true;

        return false;
    }

    public bool ReturnIfProjectile(ResourcesEnum.Class itemClass)
    {
        if (itemClass == ResourcesEnum.Class.Projectile)
            return true;

        return false;
    }

    private bool ReturnIfWeaponIsRanged(ResourcesEnum.Class itemClass)
    {
        if (itemClass == ResourcesEnum.Class.RangeWeapon)
            return true;

        return false;
    }

    /// <summary>
    /// Decided by armorTypeEnum rather than by type or class, so any item with a light or heavy
    /// armor material counts and ArmorType.None does not.
    /// </summary>
    public bool ReturnIfIsArmor(ResourcesItem item)
    {
        if (item == null)
            return false;
        return ReturnIfArmorIsLight(item.armorTypeEnum) || ReturnIfArmorIsHeavy(item.armorTypeEnum);
    }
    
    public bool ReturnIfClassIsArmor(Type type)
    {
        if (type == typeof(Chest) ||
            type == typeof(Boots) ||
            type == typeof(Trousers) ||
            type == typeof(Gloves) ||
            type == typeof(Helmet) ||
            type == typeof(Bracers))
                return true;

        return false;
    }
    
    public bool ReturnIfClassIsMeleeWeapon(ResourcesEnum.Class itemClass)
    {
        if(itemClass == ResourcesEnum.Class.OneHandWeapon ||
           itemClass == ResourcesEnum.Class.TwoHandWeapon ||
           itemClass == ResourcesEnum.Class.Staff)
            return true;

        return false;
    }
    
    public bool ReturnIfClassIsMeleeWeapon(Type type)
    {
        if (type == typeof(OneHandWeapon) ||
            type == typeof(TwoHandWeapon) ||
            type == typeof(Staff))
                return true;

        return false;
    }

    /// <summary>
    /// Lists the light materials; a material outside both this list and the list in
    /// ReturnIfArmorIsHeavy is neither light nor heavy.
    /// </summary>
    public bool ReturnIfArmorIsLight(ResourcesEnum.ArmorType armorType)
    {
        if (armorType == ResourcesEnum.ArmorType.Fur ||
            armorType == ResourcesEnum.ArmorType.Linen ||
            armorType == ResourcesEnum.ArmorType.Leather || 
            armorType == ResourcesEnum.ArmorType.Worn ||
            armorType == ResourcesEnum.ArmorType.Padded ||
            armorType == ResourcesEnum.ArmorType.Hide ||
            armorType == ResourcesEnum.ArmorType.Studded) 
            return true;

        return false;
    }

    public bool ReturnIfArmorIsHeavy(ResourcesEnum.ArmorType armorType)
    {
        return armorType == ResourcesEnum.ArmorType.Chain ||
               armorType == ResourcesEnum.ArmorType.Iron ||
               armorType == ResourcesEnum.ArmorType.Plated ||
               armorType == ResourcesEnum.ArmorType.Scaled ||
               armorType == ResourcesEnum.ArmorType.Steel;
    }

    /// <summary>
    /// Copies timing and damage range for the weapon and projectile types, and timing plus spell
    /// blocking for Shield; any other type, including null, yields only itemClass. Damage is read
    /// from dmgRange[0] and dmgRange[1], so those types need at least two entries. Example:
    /// dmgRange {4, 9} gives minAtkDmg 4 and maxAtkDmg 9.
    /// </summary>
    private CombatAttributes ReturnCombatStats(Type t, ResourcesItem item)
    {
        currentCombatAttributes = new CombatAttributes();
        currentCombatAttributes.itemClass = item.resourceClass;

        if (t == typeof(OneHandWeapon))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(TwoHandWeapon))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(ThrowingWeapon))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(RangeWeapon))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(Pistol))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(Staff))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(Projectile))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.minAtkDmg = item.dmgRange[0];
            currentCombatAttributes.maxAtkDmg = item.dmgRange[1];
        }
        else if (t == typeof(Shield))
        {
            currentCombatAttributes.useDelay = item.useDelay;
            currentCombatAttributes.canBlockSpells = true;
        }

        return currentCombatAttributes;
    }

    /// <summary>
    /// True when an item takes no part in recipe logic because it cannot be crafted or its recipe
    /// is disabled.
    /// </summary>
    public bool IgnoreCantCraftItemsForRecipe(ResourcesItem item)
    {
        return !item.canCraft || item.isRecipeDisabled;
    }

    /// <summary>
    /// Type.GetType returns null for a name it cannot resolve, and such a row then matches no type
    /// in ReturnResourceItemListIndexFromType.
    /// </summary>
    public void CreateTypeInDatabase() // Automatically add the Type to the ItemsDatabase, so we don't have to do it manually
    {
        for (int i = 0; i < myItemsDatabase.Count; i++)
        {
            Type myType = Type.GetType(myItemsDatabase[i].itemCategory);
            myItemsDatabase[i].itemType = myType;
        }
    }

    /// <summary>
    /// Replaces the dictionary with a new one. For each direct subclass of ResourcesItem, it reads
    /// the asset list only to learn the item names, then stores for each name the item from an
    /// Instantiate clone of the matching asset. Enum conversion and removal of unnamed entries run
    /// afterwards over the whole dictionary.
    /// </summary>
    public void BuildDictionary() // After all items in the enum have been added to the dictionary, this value will be referenced to create the items
    {
        IsBuildDictionaryCompleted = false;
        DictOfResourcesItemRef = new Dictionary<Type, List<ResourcesItem>>();

        // Reflection decides which types get a list. Each type must also have a database row and a
        // branch in both ReturnResourceItemsFromDatabase and ReturnScriptableObjectInstance for
        // this loop to complete.
        foreach (Type t in ReturnResourcesItemChildrenClass())
        {
            List<ResourcesItem> rawItemsDatabaseList = ReturnResourceItemsFromDatabase(t);
            List<ResourcesItem> ddTemp = new List<ResourcesItem>();

            for (int i = 0; i < rawItemsDatabaseList.Count; i++)
            {
                // Looked up by name, so duplicate names within one type both resolve to a clone of
                // the first matching asset.
                ResourcesItem val = ReturnScriptableObjectInstance(t, rawItemsDatabaseList[i].itemName);
                ddTemp.Add(val);
            }

            DictOfResourcesItemRef.Add(t, ddTemp);
        }

        // Only the item lists change inside this loop, not the dictionary's keys, so editing the
        // lists while enumerating the dictionary is allowed.
        foreach (var kvp in DictOfResourcesItemRef)
        {
            UpdateResourceClassInDict(DictOfResourcesItemRef, kvp.Key);
            RemoveEmptyDictValue(kvp.Key);
        }

        IsBuildDictionaryCompleted = true;
    }

    /// <summary>
    /// Returns only classes whose immediate base is ResourcesItem; a class deriving from one of
    /// those gets no list of its own.
    /// </summary>
    public IEnumerable<Type> ReturnResourcesItemChildrenClass()
    {
        Assembly callingAssembly = Assembly.GetExecutingAssembly();
        Type parentType = typeof(ResourcesItem);

        var childrenClasses = callingAssembly.GetTypes().Where(t => t.BaseType == parentType);

        return childrenClasses;
    }

    /// <summary>
    /// resourceClass is set by parsing the type's name as a Class member, so every dictionary type
    /// needs a Class member with the same name. Tier integers are cast straight to CraftingTier.
    /// Each non-empty tool, item type, armor or weapon string goes through Enum.Parse, which throws
    /// on text that names no member; an empty string yields the None member instead, except
    /// harvestingToolType, which is then left as stored.
    /// </summary>
    private void UpdateResourceClassInDict(Dictionary<Type, List<ResourcesItem>> dict, Type t) // After the values of the dictionary have been instantiated from the database, we need to ensure some of the saved values on the asset are updated.
    {
        foreach (var item in dict[t])
        {
            item.resourceClass = (ResourcesEnum.Class)Enum.Parse(typeof(ResourcesEnum.Class), t.Name);

            // This is a plain cast, so an integer with no matching CraftingTier member still
            // becomes that numeric value.
            item.craftingTierEnum = (ResourcesEnum.CraftingTier)item.craftingTier;
            item.durabilityTierRequirementEnum = (ResourcesEnum.CraftingTier)item.durabilityTierRequirement;
            item.dismantleTierRequirementEnum = (ResourcesEnum.CraftingTier)item.dismantleTierRequirement;

            if (!string.IsNullOrEmpty(item.craftingTool))
            {
                item.craftingToolEnum = (ResourcesEnum.CraftingToolRequirement)Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), item.craftingTool);
            }
            else
            {
                item.craftingToolEnum = ResourcesEnum.CraftingToolRequirement.None;
            }

            if (!string.IsNullOrEmpty(item.durabilityToolRequirement))
            {
                item.durabilityToolRequirementEnum = (ResourcesEnum.CraftingToolRequirement)Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), item.durabilityToolRequirement);
            }
            else
            {
                item.durabilityToolRequirementEnum = ResourcesEnum.CraftingToolRequirement.None;
            }

            if (!string.IsNullOrEmpty(item.dismantleToolRequirement))
            {
                item.dismantleToolRequirementEnum = (ResourcesEnum.CraftingToolRequirement)Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), item.dismantleToolRequirement);
            }
            else
            {
                item.dismantleToolRequirementEnum = ResourcesEnum.CraftingToolRequirement.None;
            }

            if (!string.IsNullOrEmpty(item.harvestingToolType))
            {
                item.harvestingToolTypeEnum = (ResourcesEnum.CraftingToolRequirement)Enum.Parse(typeof(ResourcesEnum.CraftingToolRequirement), item.harvestingToolType);
            }
            
            if (string.IsNullOrEmpty(item.itemType))
            {
                item.itemTypeEnum = ResourcesEnum.ItemType.None;
            }
            else
            {
                item.itemTypeEnum = (ResourcesEnum.ItemType)Enum.Parse(typeof(ResourcesEnum.ItemType), item.itemType);
            }
            
            if (!string.IsNullOrEmpty(item.armorType))
            {
                item.armorTypeEnum = (ResourcesEnum.ArmorType)Enum.Parse(typeof(ResourcesEnum.ArmorType), item.armorType);
            }
            else
            {
                item.armorTypeEnum = ResourcesEnum.ArmorType.None;
            }
            
            if (!string.IsNullOrEmpty(item.weaponType))
            {
                item.weaponTypeEnum = (ResourcesEnum.WeaponType)Enum.Parse(typeof(ResourcesEnum.WeaponType), item.weaponType);
            }
            else
            {
                item.weaponTypeEnum = ResourcesEnum.WeaponType.None;
            }

            // A runeType is tried as RuneType first and, if it parses, registered in
            // DictOfRunesRef. Only text that is not a RuneType is tried as EnchantedRuneType, and
            // text matching neither leaves both enum fields as stored.
            if (!string.IsNullOrEmpty(item.runeType))
            {
                if (Enum.TryParse(item.runeType, out ResourcesEnum.RuneType _rt))
                {
                    item.runeTypeEnum = _rt;

                    if (!DictOfRunesRef.ContainsKey(item.itemName))
                    {
                        DictOfRunesRef.Add(item.itemName, item);
                    }
                }
                else
                {
                    if (Enum.TryParse(item.runeType, out ResourcesEnum.EnchantedRuneType _ert))
                    {
                        item.enchantedRuneTypeEnum = _ert;
                    }
                }
            }
            
            // Every build starts each item at full durability.
            item.currentDurability = item.maxDurability;

            // resistances and resistanceBonuses are parallel arrays read by the same index. Fire,
            // Ice, Poison and Light are copied into their own fields, other types are ignored, and
            // a repeated type keeps the last bonus. Example: resistances {Fire, Ice} with bonuses
            // {5, 3} set fireResistanceBonus to 5 and iceResistanceBonus to 3.
            if (item.resistances != null)
            {
                for (int i = 0; i < item.resistances.Length; i++)
                {
                    if (EnumToString.ReturnResistanceTypeEnumsFromString(item.resistances[i]) == ResourcesEnum.ResistanceType.Fire)
                    {
                        item.fireResistanceBonus = item.resistanceBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnResistanceTypeEnumsFromString(item.resistances[i]) == ResourcesEnum.ResistanceType.Ice)
                    {
                        item.iceResistanceBonus = item.resistanceBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnResistanceTypeEnumsFromString(item.resistances[i]) == ResourcesEnum.ResistanceType.Poison)
                    {
                        item.poisonResistanceBonus = item.resistanceBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnResistanceTypeEnumsFromString(item.resistances[i]) == ResourcesEnum.ResistanceType.Light)
                    {
                        item.lightResistanceBonus = item.resistanceBonuses[i];
                    }
                }
            }

            // The same index pairing maps Strength, Dexterity, Wisdom, Constitution and Luck from
            // abilities onto their bonus fields through abilityBonuses.
            if (item.abilities != null)
            {
                for (int i = 0; i < item.abilities.Length; i++)
                {
                    if (EnumToString.ReturnAbilityTypeEnumsFromString(item.abilities[i]) == ResourcesEnum.AbilityType.Strength)
                    {
                        item.strBonus = item.abilityBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnAbilityTypeEnumsFromString(item.abilities[i]) == ResourcesEnum.AbilityType.Dexterity)
                    {
                        item.dextBonus = item.abilityBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnAbilityTypeEnumsFromString(item.abilities[i]) == ResourcesEnum.AbilityType.Wisdom)
                    {
                        item.wisdomBonus = item.abilityBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnAbilityTypeEnumsFromString(item.abilities[i]) == ResourcesEnum.AbilityType.Constitution)
                    {
                        item.constBonus = item.abilityBonuses[i];
                        continue;
                    }

                    if (EnumToString.ReturnAbilityTypeEnumsFromString(item.abilities[i]) == ResourcesEnum.AbilityType.Luck)
                    {
                        item.luckBonus = item.abilityBonuses[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes items whose itemName is exactly the empty string; a null name is kept. Indices are
    /// collected in ascending order, and each earlier removal shifts later items left by one, hence
    /// the subtraction: marked indices 1 and 3 are removed at 1 and then at 3 - 1 = 2.
    /// </summary>
    private void RemoveEmptyDictValue(Type t)
    {
        List<int> intTemp = new List<int>();

        var index = 0;
        foreach (ResourcesItem m in DictOfResourcesItemRef[t])
        {
            if (m.itemName == "")
                intTemp.Add(index);
            index++;
        }

        for (int i = 0; i < intTemp.Count; i++)
        {
            DictOfResourcesItemRef[t].RemoveAt(intTemp[i] - i);
        }
    }

    /// <summary>
    /// Returns -1 when no row's itemType equals t.
    /// </summary>
    private int ReturnResourceItemListIndexFromType(Type t)
    {
        for (int i = 0; i < myItemsDatabase.Count; i++)
        {
            if (t == myItemsDatabase[i].itemType)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Casts every asset in the type's row to that type's ScriptableObject class and collects their
    /// myItem fields; an asset of another class in the row makes Cast throw InvalidCastException. A
    /// type with no branch below returns null.
    /// </summary>
    public List<ResourcesItem> ReturnResourceItemsFromDatabase(Type t) // Used to return a list from the items database using a specific type
    {
        List<ResourcesItem> val = null;
        var index = ReturnResourceItemListIndexFromType(t);

        if (t == typeof(Raw))
            val = myItemsDatabase[index].myScriptableObjects.Cast<RawSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Refined))
            val = myItemsDatabase[index].myScriptableObjects.Cast<RefinedSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Shield))
            val = myItemsDatabase[index].myScriptableObjects.Cast<ShieldSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Ring))
            val = myItemsDatabase[index].myScriptableObjects.Cast<RingSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Helmet))
            val = myItemsDatabase[index].myScriptableObjects.Cast<HelmetSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Gloves))
            val = myItemsDatabase[index].myScriptableObjects.Cast<GlovesSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Staff))
            val = myItemsDatabase[index].myScriptableObjects.Cast<StaffSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Trousers))
            val = myItemsDatabase[index].myScriptableObjects.Cast<TrousersSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Chest))
            val = myItemsDatabase[index].myScriptableObjects.Cast<ChestSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Necklace))
            val = myItemsDatabase[index].myScriptableObjects.Cast<NecklaceSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Key))
            val = myItemsDatabase[index].myScriptableObjects.Cast<KeySO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(OneHandWeapon))
            val = myItemsDatabase[index].myScriptableObjects.Cast<OneHandWeaponSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(TwoHandWeapon))
            val = myItemsDatabase[index].myScriptableObjects.Cast<TwoHandWeaponSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(ThrowingWeapon))
            val = myItemsDatabase[index].myScriptableObjects.Cast<ThrowingWeaponSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(RangeWeapon))
            val = myItemsDatabase[index].myScriptableObjects.Cast<RangeWeaponSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Potion))
            val = myItemsDatabase[index].myScriptableObjects.Cast<PotionSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Building))
            val = myItemsDatabase[index].myScriptableObjects.Cast<BuildingSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Boots))
            val = myItemsDatabase[index].myScriptableObjects.Cast<BootsSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Projectile))
            val = myItemsDatabase[index].myScriptableObjects.Cast<ProjectileSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(SpellRune))
            val = myItemsDatabase[index].myScriptableObjects.Cast<SpellRuneSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(EnchantedRune))
            val = myItemsDatabase[index].myScriptableObjects.Cast<EnchantedRuneSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Book))
            val = myItemsDatabase[index].myScriptableObjects.Cast<BookSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Bracers))
            val = myItemsDatabase[index].myScriptableObjects.Cast<BracersSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Scroll))
            val = myItemsDatabase[index].myScriptableObjects.Cast<ScrollSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Spirits))
            val = myItemsDatabase[index].myScriptableObjects.Cast<SpiritsSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(TreasureMap))
            val = myItemsDatabase[index].myScriptableObjects.Cast<TreasureMapSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Quest))
            val = myItemsDatabase[index].myScriptableObjects.Cast<QuestSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Pistol))
            val = myItemsDatabase[index].myScriptableObjects.Cast<PistolSO>().Select(x => x.myItem).ToList<ResourcesItem>();
        else if (t == typeof(Recipe))
            val = myItemsDatabase[index].myScriptableObjects.Cast<RecipeSO>().Select(x => x.myItem).ToList<ResourcesItem>();

        return val;
    }

    /// <summary>
    /// Searches every list in turn; the first item with this name decides, and null means no item
    /// has the name.
    /// </summary>
    public Type ReturnItemType(string itemName)
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            foreach (var item in kvp.Value)
            {
                if (item.itemName == itemName)
                {
                    return kvp.Key;
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Type.ToString gives the namespace-qualified name, so this finds a type only when that full
    /// name equals the Class member's name, and returns null otherwise.
    /// </summary>
    public Type ReturnItemTypeFromTypeString(ResourcesEnum.Class itemClass)
    {
        var _string = itemClass.ToString();

        foreach (var kvp in DictOfResourcesItemRef)
        {
            if (kvp.Key.ToString() == _string)
            {
                return kvp.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the dictionary's own item rather than a copy, so changes made through it stay in the
    /// dictionary.
    /// </summary>
    public ResourcesItem ReturnItemInstance(string itemName)
    {
        foreach (var kvp in DictOfResourcesItemRef)
        {
            foreach (var item in kvp.Value)
            {
                if (item.itemName == itemName)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the first asset in the type's row whose item has this name, clones that asset with
    /// Instantiate and returns the myItem of the clone rather than of the stored asset.
    /// </summary>
    private ResourcesItem ReturnScriptableObjectInstance(Type t, string itemName) // Creates a new instance of an item.
    {
        var index = ReturnResourceItemListIndexFromType(t);
        ResourcesItem returnValue = null;

        if (t == typeof(Raw))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<RawSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Refined))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<RefinedSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Shield))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<ShieldSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Ring))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<RingSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Helmet))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<HelmetSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Gloves))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<GlovesSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Staff))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<StaffSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Trousers))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<TrousersSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Chest))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<ChestSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Necklace))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<NecklaceSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Key))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<KeySO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(OneHandWeapon))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<OneHandWeaponSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(TwoHandWeapon))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<TwoHandWeaponSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(ThrowingWeapon))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<ThrowingWeaponSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(RangeWeapon))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<RangeWeaponSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Potion))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<PotionSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Building))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<BuildingSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Boots))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<BootsSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Projectile))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<ProjectileSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(SpellRune))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<SpellRuneSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(EnchantedRune))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<EnchantedRuneSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Book))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<BookSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Bracers))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<BracersSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Scroll))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<ScrollSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Spirits))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<SpiritsSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(TreasureMap))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<TreasureMapSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Quest))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<QuestSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Pistol))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<PistolSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;
        else if (t == typeof(Recipe))
            returnValue = Instantiate(myItemsDatabase[index].myScriptableObjects.Cast<RecipeSO>().Where( x => x.myItem.itemName == itemName).FirstOrDefault()).myItem;

        return returnValue;
    }

    // Used to return a serialized instance of an item using it's item name
    public object ReturnResourcesItemNewSerialized(string itemName)
    {
        // Finds the dictionary item, then uses its runtime type as the key to find it again and
        // round-trips it through protobuf-net, giving a separate ResourcesItem built from the
        // serialized members. An unknown name returns null.
        ResourcesItem resourcesInstance = ReturnItemInstance(itemName);
        
        if (resourcesInstance == null)
        {
            return null;
        }
        
        Type type = resourcesInstance.GetType();
        byte[] serializedSO = Serialize(DictOfResourcesItemRef[type].FirstOrDefault(x => x.itemName == itemName));

        return Deserialize(serializedSO);
    }
    
    // Used to return a serialized instance of an item using the item itself
    public ResourcesItem ReturnResourcesItemNewSerialized(ResourcesItem item)
    {
        // Copies any item, including one that is not in the dictionary, by serializing and
        // deserializing it; a null item gives null.
        if (item == null)
            return null;

        byte[] serializedSO = Serialize(item);
        
        return Deserialize(serializedSO);
    }

    /// <summary>
    /// Writes the item with protobuf-net into memory; only members protobuf-net is set up to
    /// serialize end up in the bytes.
    /// </summary>
    private byte[] Serialize(ResourcesItem item)
    {
        byte[] serialized;
        using (var stream = new MemoryStream())
        {
            Serializer.Serialize(stream, item);
            serialized = stream.ToArray();
        }

        return serialized;
    }

    /// <summary>
    /// Reads the bytes back as a ResourcesItem; paired with Serialize, this yields a new object
    /// separate from the source.
    /// </summary>
    private ResourcesItem Deserialize(byte[] item)
    {
        ResourcesItem deserialized;
        using (var stream = new MemoryStream(item))
        {
            deserialized = Serializer.Deserialize<ResourcesItem>(stream);
        }

        return deserialized;
    }

    // Used to return a NEW INSTANCE (not serialized) of an item using it's type
    public object ReturnResourcesItemNewSerialized(Type t, string itemName)
    {
        return ReturnScriptableObjectInstance(t, itemName);
    }

    /// <summary>
    /// Returns the live list for the type, so callers that add or remove items change the
    /// dictionary; an unknown type throws KeyNotFoundException.
    /// </summary>
    public List<ResourcesItem> ReturnItemsDataBaseFromClass(Type t)
    {
        return DictOfResourcesItemRef[t];
    }

    /// <summary>
    /// Returns the first item whose crafting recipe uses exactly the given ingredients. The recipe
    /// must have as many entries as there are requirements, and each entry must match some
    /// requirement by name and by currentStackable amount. Example: requirements Wood x2 and Nail
    /// x4 match a recipe {Wood:2, Nail:4} but not {Wood:2, Nail:3}. Every candidate is logged, and
    /// null means none matched.
    /// </summary>
    public ResourcesItem ReturnBlindItemFromResources(List<InventoryManager.Item> requirements) //Used to return an item blindly from a Recipe reference
    {
        List<InventoryManager.Item> dd = new List<InventoryManager.Item>();

        foreach (var kvp in DictOfResourcesItemRef)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                // Runs for every dictionary item, including ones that cannot be crafted, and each
                // call makes a protobuf copy of the item.
                if (ReturnRequirementForCrafting(kvp.Value[i].itemName) is var dictItem)
                {
                    if (dictItem != null && dictItem.Count == requirements.Count)
                    {
                        var index = 0;

                        foreach (var od in dictItem)
                        {
                            for (int x = 0; x < requirements.Count; x++)
                            {
                                if (od.Key == requirements[x].resourcesItem.itemName &&
                                    od.Value == requirements[x].resourcesItem.currentStackable)
                                {
                                    // break stops at the first matching requirement, so each
                                    // recipe entry is counted at most once.
                                    index++;
                                    break;
                                }
                            }
                        }

                        if (index == dictItem.Count)
                            dd.Add(new InventoryManager.Item {resourcesItem = kvp.Value[i]});
                    }
                }
            }
        }

        for (int i = 0; i < dd.Count; i++)
        {
            Debug.Log(dd[i].resourcesItem.itemName + " PlayerManager.PlayerLocation: " + PlayerManager.CraftingToolRequiredForPlayer);
        }

        if (dd.Count > 0)
        {
            return dd[0].resourcesItem;
        }

        return null;
    }

    /// <summary>
    /// Builds a map from ingredient name to amount using itemsToCraft and nbOfItems, read from a
    /// protobuf copy of the dictionary item. Returns null when ExtensionMethods.HasNullOrEmpty
    /// flags the name array or the amount array is null or empty. Returns an empty dictionary, with
    /// a warning, when the two lengths differ. Example: names {Wood, Rope} and amounts {3, 1} give
    /// {Wood: 3, Rope: 1}.
    /// </summary>
    public Dictionary<string, int> ReturnRequirementForCrafting(string itemName)
    {
        Dictionary<string, int> d = new Dictionary<string, int>();

        // Expects itemName to exist in the dictionary, since the copy is used without a null
        // check.
        ResourcesItem item = (ResourcesItem)ReturnResourcesItemNewSerialized(itemName);
        string[] i = item.itemsToCraft;
        int[] n = item.nbOfItems;

        if (ExtensionMethods.HasNullOrEmpty(i) || n == null || n.Length < 1)
    {
            return null;
    }

        if (i.Length != n.Length)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "mismatch items nb:" + item.GetType() + " itemName: " + itemName);
            return d;
        }

        if (!ExtensionMethods.IsEmpty(i) && !ExtensionMethods.IsEmptyOrNull(n))
        {
            for (int y = 0; y < i.Length; y++)
            {
                // Dictionary.Add throws ArgumentException if an ingredient name appears twice in
                // itemsToCraft.
                d.Add(i[y], n[y]);
            }
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "mismatch items nb:" + item.GetType() + " itemName: " + itemName);
        }

        return d;
    }

    /// <summary>
    /// Pairs uncraftedItemsResult with nbOfUncraftedItems by index and returns null when either
    /// array is null. Amounts are read at each name's index, so nbOfUncraftedItems needs at least
    /// as many entries as there are names, and a repeated name makes Add throw.
    /// </summary>
    public Dictionary<string, int> ReturnRequirementForUncrafting(string itemName)
    {
        Dictionary<string, int> d = new Dictionary<string, int>();

        ResourcesItem item = (ResourcesItem)ReturnResourcesItemNewSerialized(itemName);

        string[] i = item.uncraftedItemsResult;
        int[] n = item.nbOfUncraftedItems;

        if (i == null || n == null)
        {
            return null;
        }

        for (int y = 0; y < i.Length; y++)
        {
            d.Add(i[y], n[y]);
        }

        return d;
    }
    
    /// <summary>
    /// Reads the repair ingredients from the given inventory item rather than from the dictionary;
    /// itemName only labels the warning. A length mismatch is logged, but the loop still runs over
    /// the whole name array.
    /// </summary>
    public Dictionary<string, int> ReturnRequirementForRepair(string itemName, InventoryManager.Item myItem)
    {
        Dictionary<string, int> d = new Dictionary<string, int>();
        
            string[] i = myItem.resourcesItem.ingredientsToRepairDurability;
            int[] n = myItem.resourcesItem.nbOfIngredientsToRepairDurability;

            if (i == null || n == null)
            {
                return null;
            }

            if (i.Length != n.Length)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "mismatch items nb: " + myItem.GetType() + " itemName: " + itemName);
            }

            for (int y = 0; y < i.Length; y++)
            {
                d.Add(i[y], n[y]);
            }
        

        return d;
    }

    /// <summary>
    /// Combat numbers produced by ReturnCombatStats; for item types without combat data, the unset
    /// fields keep their default values.
    /// </summary>
    public class CombatAttributes
    {
        public float useDelay;
        public float minAtkDmg;
        public float maxAtkDmg;
        public ResourcesEnum.Class itemClass;
        public bool canBlockSpells;
    }
    
    /// <summary>
    /// Resolves the item's type by name and asks AssetsManager for the sprite by item name and type
    /// name. An unknown item logs an error and falls back to the placeholder icon; a missing sprite
    /// falls back to it silently.
    /// </summary>
    public void SetSprite(Image icon, string iconName) 
    {
        var itemType = ReturnItemType(iconName);
        
        if (itemType == null)
        {
            icon.sprite = AssetsManager.Instance.placeHolderIcon;
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "itemType is null");
            return;
        }
        
        Sprite result = AssetsManager.Instance.ReturnSelectedSprite(iconName, itemType.ToString());
        if (result == null)
        {
            icon.sprite = AssetsManager.Instance.placeHolderIcon;
            return;
        }

        icon.sprite = result;
    }
    
    /// <summary>
    /// The item name selects the type, but torchStatus, not the item name, is the sprite name
    /// looked up, so one torch item can show a different sprite for each status.
    /// </summary>
    public void SetTorchSprite(Image icon, string iconName, string torchStatus) 
    {
        var output = ReturnItemType(iconName)?.ToString();

        if (output == null)
        {
            icon.sprite = AssetsManager.Instance.placeHolderIcon;
            return;
        }

        Sprite result = AssetsManager.Instance.ReturnSelectedSprite(torchStatus, output);
        
        if (result == null)
        {
            icon.sprite = AssetsManager.Instance.placeHolderIcon;
            return;
        }

        icon.sprite = result;
    }
    
    /// <summary>
    /// Uses the same lookup as SetSprite but returns the sprite, giving the placeholder instead of
    /// null and no error log for an unknown item.
    /// </summary>
    public Sprite GetSprite(string iconName) 
    {
        var output = ReturnItemType(iconName)?.ToString();

        if (output == null)
        {
            return AssetsManager.Instance.placeHolderIcon;
        }

        Sprite result = AssetsManager.Instance.ReturnSelectedSprite(iconName, output);

        if (result == null)
        {
            return AssetsManager.Instance.placeHolderIcon;
        }

        return result;
    }
}
