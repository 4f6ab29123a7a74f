/*
 * Holds localization key prefixes and picks the prefix for an item.
 * ReturnLocalizationPathForResourceItem swaps a recipe for the item it produces, then tries potion
 * and equipment categories through ReturnLocForRegularItems before falling back to quest or
 * general resource prefixes.
 */
using UnityEngine;

public class LocalizationPathsList
{
    public const string npcsPath = "Npcs/";
    public const string spellsPath = "Spells/";
    public const string traitsPath = "Traits/";

    public const string resourcesPath = "Resources/";
    public const string skillsPath = "Skills/";
    public const string classesPath = "Classes/";

    public const string questsPath = "Quests/";
    public const string questsItemNamePath = "Quests/QuestItem";

    public const string dialogueManagerPath = "DialogueManager/";
    public const string ShortcutKeysPath = "ShortcutKeys/";
    public const string areasPath = "Areas/";
    public const string storyPath = "Story/";
    public const string cinematicPath = "Cinematics/";
    public const string scriptPath = "Script/";
    public const string tutorialPath = "Tutorials/";
    public const string msgPath = "Messages/";
    public const string custoPath = "Customization/";
    public const string journalPath = "Journal/";
    public const string enchantmentPath = "Enchantment/";
    public const string titlesPath = "Titles/";
    public const string nightmarePath = "Nightmare/";

    public const string armorPath = "Armor/";
    public const string weaponPath = "Weapon/";
    public const string potionPath = "Potion/";
    public const string shieldPath = "Shield/";

    public static string ReturnLocalizationPathForResourceItem(ResourcesItem item, bool isQuestItemNameLocalized = false)
    {
        ResourceManager resManager = ResourceManager.Instance;
        // Falls back to searching the scene when the singleton is not yet set.
        if (resManager == null)
        {
            resManager = Object.FindAnyObjectByType<ResourceManager>();
        }

        if (item == null)
        {
            // A null item gets the general resources prefix.
            return resourcesPath;
        }

        ResourcesItem tempItem = item;

        if (tempItem.IsRecipe())
        {
            // A recipe is localized under the path of the item it produces; if that item is not
            // found, the recipe item itself is used.
            ResourcesItem producedItem = resManager.ReturnItemInstance(tempItem.ReturnItemNameFromRecipeName());
            if (producedItem != null)
            {
                tempItem = producedItem;
            }
        }

        // A category match wins over every quest check below, e.g. a recipe producing a potion
        // returns "Potion/".
        string locPath = ReturnLocForRegularItems(tempItem, resManager);
        if (!string.IsNullOrEmpty(locPath))
        {
            return locPath;
        }

        // Uses the non-short-circuit &, so IsQuestItem is evaluated even when the flag is false;
        // the quest item name prefix is returned only when both are true.
        if (tempItem.IsQuestItem() & isQuestItemNameLocalized)
        {
            return questsItemNamePath;
        }

        if (tempItem.IsQuestItem() && tempItem.IsLocalizationIgnoredForQuestItem())
        {
            return ReturnLocForRegularItems(tempItem, resManager);
        }

        bool sentence1, sentence2, sentence3, sentence4, sentence5;
        // Only the boolean result of IsQuestItemReward is used; the five out values are discarded.
        if (tempItem.IsQuestItem() || tempItem.IsQuestItemReward(out sentence1, out sentence2, out sentence3, out sentence4, out sentence5))
        {
            return questsPath;
        }

        return resourcesPath;     
    }

    private static string ReturnLocForRegularItems(ResourcesItem resourcesItem, ResourceManager resManager)
    {
        // Checks run in order, so an item that counts as both shield and armor gets "Shield/";
        // shield and armor are each tested on the item and then on its type.
        if (resourcesItem.IsPotion())
        {
            return potionPath;
        }
        else if (resManager.ReturnIfClassIsShield(resourcesItem))
        {
            return shieldPath;
        }
        else if (resManager.ReturnIfClassIsShield(resourcesItem.GetType()))
        {
            return shieldPath;
        }
        else if (resManager.ReturnIfIsArmor(resourcesItem))
        {
            return armorPath;
        }
        else if (resManager.ReturnIfClassIsArmor(resourcesItem.GetType()))
        {
            return armorPath;
        }
        else if (resManager.ReturnIsWeapon(resourcesItem))
        {
            return weaponPath;
        }
        else if (resManager.ReturnIfProjectile(resourcesItem.resourceClass))
        {
            return weaponPath;
        }

        // An empty result means no category matched, and the caller then moves on to the quest
        // checks.
        return string.Empty;
    }
}
