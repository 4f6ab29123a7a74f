/*
 * Supplies the loot list for a lootable source. Ordinary assets return lootItems with disabled
 * entries filtered out. Treasure-hunter assets hand out numbered notes first: while the count
 * already looted is below nbOfLootItemTreasureHunter, they return one item whose scrollType is
 * parsed from lootItemName followed by the next number. Once the notes are used up, they fall back
 * to the same filtered list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "LootItems", menuName = "ScriptableObjects/LootItemsSO", order = 0)]
public class LootItemsSO : ScriptableObject
{
    public string lootDescription;
    public List<ResourcesEnum.LootableItems> lootItems;

    public List<ResourcesEnum.LootableItems> GetLootItems()
    {
        if (isLootItemTreasureHunter)
        {
            var nb = LockedItemManager.Instance.ReturnNbOfTreasureHunterLooted();
            List<ResourcesEnum.LootableItems> treasureHunterLoot = new List<ResourcesEnum.LootableItems>();

            // Only scrollType is set on this new item; its other fields keep their defaults.
            ResourcesEnum.LootableItems lootableItem = new ResourcesEnum.LootableItems();

            if (nb < nbOfLootItemTreasureHunter)
            {
                // With the default name "NoteTreasureHunter0" and nb equal to 2, the parsed name
                // is "NoteTreasureHunter03". Enum.Parse throws if no ScrollType member has that
                // name.
                lootableItem.scrollType = (ResourcesEnum.ScrollType)System.Enum.Parse(typeof(ResourcesEnum.ScrollType), lootItemName + (nb + 1).ToString());
                treasureHunterLoot.Add(lootableItem);
                return treasureHunterLoot;
            }
            else
                return lootItems.Where(x => !(x.isLootDisabled)).ToList();
        }
        else
        {
            // --- Don't spawn if we don't have physical reward because it needs a prefab attached to the doly using the physicalreward interface.
            // Only usefull for special events like chests or quests rewards.
            return lootItems.Where(x => !(x.isLootDisabled)).ToList();
        }
    }
    [Tooltip("The loot is automatically assigned if the item is a treasure hunter note")]
    public bool isLootItemTreasureHunter;

    [Tooltip("The number of loot items that can be found in the game, if the item is a treasure hunter, the number will be automatically assigned and incremented.")]
    [ConditionalHide("isLootItemTreasureHunter", true)]
    public int nbOfLootItemTreasureHunter = 5;

    [Tooltip("This is the name of the loot item, if it is a treasure hunter, the name will be automatically assigned and incremented.")]
    [ConditionalHide("isLootItemTreasureHunter", true)]
    public string lootItemName = "NoteTreasureHunter0";

    [Tooltip("If we stage the last part of the story, we can set this to true to spawn a custom prefab.")]
    [ConditionalHide("isLootItemTreasureHunter", true)]
    public bool isLootStoryEvent = false;


}
