/*
 * Defines the protobuf-serialized data record behind every inventory item: crafting, uncrafting,
 * combat, quest, torch and enchantment data. Most lists are stored as pairs of parallel arrays
 * that must match index by index. Small query methods classify an item either by enum fields or by
 * case-insensitive substrings of itemName. ReturnListOfUncraftedItems looks ingredients up through
 * ResourceManager.Instance and can recurse through their recipes. UpdateItemToEnchant rebuilds
 * bonusTypes, bonuses and myAttachedRunesAmount from a rune list, and the rune query methods later
 * read myAttachedRunesAmount.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ProtoBuf;
using HighlightPlus;
using System.Linq;
using UnityEngine.UI;
/// <summary>
/// Each subclass gets its own protobuf field number, and that number is part of the saved wire
/// format, so changing one makes existing data load as a different type. These numbers must also
/// stay clear of the ProtoMember numbers below, which currently skip the 1320 to 1800 range used
/// here.
/// </summary>
[System.Serializable][ProtoInclude(1320,typeof(Raw))][ProtoInclude(1330,typeof(Refined))][ProtoInclude(1350,typeof(Shield))][ProtoInclude(1360,typeof(Ring))][ProtoInclude(1370,typeof(Helmet))][ProtoInclude(1380,typeof(Gloves))][ProtoInclude(1390,typeof(Staff))][ProtoInclude(1400,typeof(Trousers))][ProtoInclude(1410,typeof(Chest))][ProtoInclude(1540,typeof(SpellRune))][ProtoInclude(1430,typeof(Key))][ProtoInclude(1420,typeof(Necklace))][ProtoInclude(1470,typeof(ThrowingWeapon))][ProtoInclude(1460,typeof(TwoHandWeapon))][ProtoInclude(1450,typeof(OneHandWeapon))][ProtoInclude(1440,typeof(Building))][ProtoInclude(1490,typeof(Potion))][ProtoInclude(1510,typeof(Boots))][ProtoInclude(1480,typeof(RangeWeapon))][ProtoInclude(1520,typeof(Book))][ProtoInclude(1530,typeof(Projectile))][ProtoInclude(1550,typeof(Bracers))][ProtoInclude(1560,typeof(Scroll))][ProtoInclude(1570,typeof(Spirits))][ProtoInclude(1600,typeof(EnchantedRune))][ProtoInclude(1580,typeof(TreasureMap))][ProtoInclude(1590,typeof(Quest))][ProtoInclude(1700,typeof(Pistol))][ProtoInclude(1800,typeof(Recipe))]
[ProtoBuf.ProtoContract]
public class ResourcesItem
{
    /// <summary>
    /// ProtoMember numbers are the keys written to saved data, so fields can be renamed or
    /// reordered but not renumbered. The gaps in the numbering are numbers that no field currently
    /// uses.
    /// </summary>
    [ProtoMember(1)]
    public string itemName;
    [ProtoMember(2)]
    public int id;
    [ProtoMember(3)]
    public int resellPrice;
    [ProtoMember(4)]
    public string description;
    [ProtoMember(5)]
    public bool stackable;
    /// <summary>
    /// Defaults to 1 so an item created without protobuf data still counts as a single unit.
    /// </summary>
    [ProtoMember(6)]
    public int maxStackable = 1;
    /// <summary>
    /// Besides being the stack size, this scales bonuses in ReturnStringBonusesInItem and becomes a
    /// rune's runeLevel during enchanting.
    /// </summary>
    [ProtoMember(7)]
    public int currentStackable = 1;
    [ProtoMember(8)]
    public float craftingTime;
    [ProtoMember(9)]
    public float remainingCraftingTime;
    [ProtoMember(10)]
    public bool isFound;
    [ProtoMember(11)]
    public int quantity = 1;
    [ProtoMember(12)]
    public ResourcesEnum.Class resourceClass;
    [ProtoMember(13)]
    public bool ignoreUncraftGeneration;
    [ProtoMember(15)]
    public bool canUncraft;
    [ProtoMember(16)]
    public bool canCraft;
    [ProtoMember(17)]
    public string itemType;
    [ProtoMember(18)]
    public ResourcesEnum.ItemType itemTypeEnum;
    [ProtoMember(19)]
    public int craftingTier;
    [ProtoMember(20)]
    public ResourcesEnum.CraftingTier craftingTierEnum;
    [ProtoMember(21)]
    public string craftingTool;
    [ProtoMember(22)]
    public ResourcesEnum.CraftingToolRequirement craftingToolEnum;
    [ProtoMember(23)]
    public int maxDurability;
    [ProtoMember(24)]
    public float weight;
    /// <summary>
    /// Parallel to nbOfItems: itemsToCraft[i] is needed nbOfItems[i] times, and both arrays are
    /// indexed together in ReturnListOfUncraftedItems.
    /// </summary>
    [ProtoMember(25)]
    public string[] itemsToCraft;
    [ProtoMember(26)]
    public int[] nbOfItems;
    /// <summary>
    /// Parallel to nbOfUncraftedItems; used only when canUncraft and useUncraftedItemList are both
    /// true.
    /// </summary>
    [ProtoMember(27)]
    public string[] uncraftedItemsResult;
    [ProtoMember(28)]
    public int[] nbOfUncraftedItems;
    [ProtoMember(29)]
    public int armorClass;
    /// <summary>
    /// Parallel to bonuses. UpdateItemToEnchant replaces both arrays wholesale, and the bonus
    /// readers return null when their lengths differ.
    /// </summary>
    [ProtoMember(30)]
    public string[] bonusTypes;
    [ProtoMember(31)]
    public float[] bonuses;
    [ProtoMember(32)]
    public ResourcesEnum.ArmorType armorTypeEnum;
    [ProtoMember(33)]
    public string armorType; //We use a string because we want this file to be remerged onto other version of our project such as Dravivan1 or Dravivan3
    [ProtoMember(36)]
    public string weaponType; //We use a string because we want this file to be remerged onto other version of our project such as Dravivan1 or Dravivan3
    [ProtoMember(37)]
    public ResourcesEnum.WeaponType weaponTypeEnum;
    [ProtoMember(38)]
    public bool isWeaponBroken;
    [ProtoMember(39)]
    public float currentDurability;
    [ProtoMember(40)]
    public int fireResistanceBonus;
    [ProtoMember(41)]
    public int iceResistanceBonus;
    [ProtoMember(42)]
    public int poisonResistanceBonus;
    [ProtoMember(43)]
    public int lightResistanceBonus;
    [ProtoMember(44)]
    public int strBonus;
    [ProtoMember(45)]
    public int dextBonus;
    [ProtoMember(46)]
    public int wisdomBonus;
    [ProtoMember(47)]
    public int constBonus;
    [ProtoMember(48)]
    public int luckBonus;
    /// <summary>
    /// Only tested here for a strictly positive entry in ReturnIfItemHasBonuses.
    /// </summary>
    [ProtoMember(49)]
    public int[] resistanceBonuses;
    [ProtoMember(50)]
    public string[] resistances;
    [ProtoMember(51)]
    public int[] abilityBonuses;
    [ProtoMember(52)]
    public string[] abilities;
    [ProtoMember(53)]
    public bool isConsumable;
    [ProtoMember(54)]
    public int bonusStat;
    [ProtoMember(55)]
    public string affectedStat;
    [ProtoMember(56)]
    public string spellUsed;
    [ProtoMember(57)]
    public int spellPowerIndex;
    [ProtoMember(58)]
    public string runeType;
    [ProtoMember(59)]
    public ResourcesEnum.RuneType runeTypeEnum;
    [ProtoMember(60)]
    public ResourcesEnum.EnchantedRuneType enchantedRuneTypeEnum;
    [ProtoMember(61)]
    public string itemCharacterRef;
    [ProtoMember(62)]
    public string itemCharacterIndex;
    [ProtoMember(63)]
    public bool isLeftRight;
    [ProtoMember(64)]
    public bool isSexBased;
    [ProtoMember(65)]
    public bool isLower;
    [ProtoMember(66)]
    public bool isFullSet;
    [ProtoMember(70)]
    public ResourcesEnum.TorchStatus torchStatus = ResourcesEnum.TorchStatus.Full;
    [ProtoMember(71)]
    public bool shouldRotate;
    [ProtoMember(80)]
    public int[] bonusStats;
    [ProtoMember(81)]
    public string[] affectedStats;
    [ProtoMember(82)]
    public string[] spellsUsed;
    [ProtoMember(83)]
    public int[] spellsPowerIndex;
    [ProtoMember(90)]
    public int minIntReq;
    [ProtoMember(91)]
    public string bookSpellRef;
    [ProtoMember(92)]
    public float coolDown;
    [ProtoMember(93)]
    public bool isQuestItem;
    [ProtoMember(94)]
    public bool isWhispering;
    [ProtoMember(95)]
    public bool isFloating;
    [ProtoMember(96)]
    public string questName;
    [ProtoMember(97)]
    public int questEntryState;
    [ProtoMember(98)]
    public bool isQuestReward;
    [ProtoMember(99), Tooltip("If TRUE, we force the localization in the item class, for example, a weapon will have the loc path in the weapon category")]
    public bool ignoreLocalizationPathForQuestItemClass;
    [ProtoMember(100)]
    public string textureName;
    [ProtoMember(105)]
    public bool isRemoveAllEffects;
    [ProtoMember(106)]
    public bool isAffectGroup;
    [ProtoMember(107)]
    public bool isRemoveAfflictionTrait;
    [ProtoMember(108)]
    public bool isAddPositiveTrait;
    [ProtoMember(109)]
    public bool isSecondChance;
    [ProtoMember(110)]
    public bool canParryProjectile;
    [ProtoMember(120)]
    public int xpBoost;
    [ProtoMember(130)]
    public bool isHarvestingTool;
    [ProtoMember(131)]
    public string harvestingToolType;
    [ProtoMember(132)]
    public ResourcesEnum.CraftingToolRequirement harvestingToolTypeEnum;
    [ProtoMember(140)]
    public bool isStory;
    [ProtoMember(141)]
    public int chapterIndex;
    [ProtoMember(142)]
    public string journalTitle;
    [ProtoMember(143)]
    public string journalContent;
    [ProtoMember(200)]
    public string[] ingredientsToRepairDurability;
    [ProtoMember(201)]
    public int[] nbOfIngredientsToRepairDurability;
    [ProtoMember(202)]
    public bool isWeaponDamaged;
    [ProtoMember(257)]
    public EnchantingTables.RunePrefixQuality prefixItemName;
    [ProtoMember(258)]
    public bool hasPrefixName;
    [ProtoMember(259)]
    public EnchantingTables.RuneSuffixQuality suffixItemName;
    [ProtoMember(260)]
    public bool hasSuffixName;
    [ProtoMember(300)]
    public bool isRecipeDisabled;
    [ProtoMember(301)]
    public int durabilityTierRequirement;
    [ProtoMember(302)]
    public ResourcesEnum.CraftingTier durabilityTierRequirementEnum;
    [ProtoMember(303)]
    public ResourcesEnum.CraftingToolRequirement durabilityToolRequirementEnum;
    [ProtoMember(304)]
    public string durabilityToolRequirement;
    [ProtoMember(305)]
    public int dismantleTierRequirement;
    [ProtoMember(306)]
    public ResourcesEnum.CraftingTier dismantleTierRequirementEnum;
    [ProtoMember(307)]
    public ResourcesEnum.CraftingToolRequirement dismantleToolRequirementEnum;
    [ProtoMember(308)]
    public string dismantleToolRequirement;
    /// <summary>
    /// Parallel to runeCompatibilityList; a value of exactly 1 allows the class or type at the same
    /// index.
    /// </summary>
    [ProtoMember(330)]
    public int[] runeCompatibilityValues;
    [ProtoMember(331)]
    public string[] runeCompatibilityList;
    [ProtoMember(332)]
    public int runeLevel;
    /// <summary>
    /// Has no ProtoMember, so it is not part of the protobuf data. It is a scratch flag that
    /// ClearRuneMergedInfo and UpdateAndMergeRunes set on the rune items passed in.
    /// </summary>
    public bool isMerged;
    /// <summary>
    /// Rebuilt from scratch on every UpdateItemToEnchant call, with one entry per distinct rune
    /// name.
    /// </summary>
    [ProtoMember(333)]
    public List<AttachedRunes> myAttachedRunesAmount; //For each runes inside, we need to know of the amount of runes inside of the items to know how much durability we should use to uncraft/recraft it
    [System.Serializable]
    [ProtoContract]
    public class AttachedRunes
    {
        /// <summary>
        /// The numbers belong to this nested contract's own field space, not to ResourcesItem's.
        /// </summary>
        [ProtoMember(334)]
        public string runeName;
        [ProtoMember(335)]
        public int runeAmount;
    }
    [ProtoMember(340)]
    public TitleTables.Titles playerTitle;
    [ProtoMember(341)]
    public string playerName;
    [ProtoMember(342)]
    public Classes.Class playerClass;
    /// <summary>
    /// Parallel to enemyBonusDmgValues; each entry is compared with a creature type's enum name.
    /// </summary>
    [ProtoMember(400)]
    public string[] enemyBonusDmgTypes;
    /// <summary>
    /// Percent values; 20 becomes a 1.2 damage multiplier in ReturnIfItemIncreasesCreatureDamages.
    /// </summary>
    [ProtoMember(401)]
    public int[] enemyBonusDmgValues;
    [ProtoMember(410)]
    public ResourcesEnum.WeaponAttackCategory weaponAttackCategoryEnum;
    [ProtoMember(411)]
    public string weaponAttackCategory;
    [ProtoMember(420)]
    public string projectileContainerType;
    [ProtoMember(421)]
    public string weaponSize;
    [ProtoMember(422)]
    public int nbOfBullets;
    [ProtoMember(423)]
    public int maxTravelDistanceTile;
    [ProtoMember(500)]
    public bool isCharacterDead;
    [ProtoMember(501)]
    public string deadCharacterGUID; //This is on deadcharacters
    [ProtoMember(600)]
    public bool isNPCToRessurect; //This is on dravivanSoul
    [ProtoMember(601)]
    public bool isResurrectionGroup; //This is on necromanticScroll
    [ProtoMember(700)]
    public bool hasMeshLootOverride;
    [ProtoMember(701)]
    public string meshLootOverrideType;
    [ProtoMember(750)]
    public bool isItemThrown;
    [ProtoMember(751)]
    public string thrownPlayerRefGuid; //We need to know which player has throw the item
    [ProtoMember(800)]
    public string visualItemName; //We use to display a different item visually than picking it up
    [ProtoMember(900)]
    public bool useUncraftedItemList;
    [ProtoMember(1000)]
    public bool hasAttachment;
    [ProtoMember(1001)]
    public string attachmentPrefixName; //This is the light prefix variation of the item, for example we will try to find in the data the light variant of the item if it exists
    [ProtoMember(1002)]
    public string attachmentIndex; //This is used to find the place in the list of the character's left and right hand, for example if we show the occultClub, we need to replace the whole list of attachment stored in the character in the list left hand item, at the Occult club's index
    [ProtoMember(1003)]
    public bool isAttachmentLeftRight;
    [ProtoMember(1004)]
    public bool isAttachmentSexBased;
    [ProtoMember(2000)] 
    public float useDelay; //Use this with partuicular items, for example cooking oysters in the field with a shovel
    [ProtoMember(2001)]
    public int[] dmgRange;
    /// <summary>
    /// IsSpellScroll counts a scroll as a spell scroll when this spell has a name or spellUsed is
    /// set.
    /// </summary>
    [ProtoMember(3000)]
    public Spells castedSpellOnScroll;
    /// <summary>
    /// Not a ProtoMember, so protobuf does not store it, and every loaded item starts at true.
    /// </summary>
    public bool canUseInCombat = true;
    /// <summary>
    /// If the UseUncraftedItemList is ticked (True)
    /// We use the list of the item itself when calling the recipe reveiw
    /// If it's not ticked (False)
    /// We use the list from the parent items to generate the list of items
    /// </summary>
    public Dictionary<string, int> ReturnListOfUncraftedItems(int amountOfResource = 1) //AmountOfResource can be used to uncraft multiple amount of the items
    {
        // Keys are resource names and values are summed counts; a name reached through several
        // ingredients accumulates into one entry.
        Dictionary<string, int> uncraftedItems = new Dictionary<string, int>();
        // Both flags must be true for the item's own uncraft list to be used; otherwise the result
        // is derived from the recipe ingredients.
        if (canUncraft == true && useUncraftedItemList == true) //This is for the parent item only, like ore, bones, plants, etc.
        {
            // Indexes nbOfUncraftedItems with the same i, so the two arrays must be the same
            // length. A repeated name is summed rather than added twice.
            for(int i = 0; i < uncraftedItemsResult.Length; i++)
            {
                if (uncraftedItems.ContainsKey(uncraftedItemsResult[i]))
                {
                    uncraftedItems[uncraftedItemsResult[i]] += nbOfUncraftedItems[i] * amountOfResource;
                }
                else
                {
                    uncraftedItems.Add(uncraftedItemsResult[i], nbOfUncraftedItems[i] * amountOfResource);
                }
            }
        }
        else
        {
            //Else we search it into every itemsToCraft to see if one of them needs to be uncrafted first before this item
            //Once we have found if we need a secondary item, we reiterate on that first item itemsToCraft, and so on until we have a list of parent resources
            for (int i = 0; i < itemsToCraft.Length; i++)
            {
                if (!string.IsNullOrEmpty(itemsToCraft[i]))
                {
                    // An ingredient the manager cannot resolve is skipped, contributing nothing.
                    ResourcesItem subResource = ResourceManager.Instance.ReturnItemInstance(itemsToCraft[i]);
                    if (subResource != null)
                    {
                        // Three cases follow. If the ingredient can't be uncrafted and has no
                        // list, half of it comes back as itself. If it has its own uncraft list,
                        // that list is used. Any other flag combination recurses through the
                        // ingredient's own recipe.
                        bool needsDivideByTwo = (subResource.canUncraft == false && subResource.useUncraftedItemList == false) ? true : false;
                        if (needsDivideByTwo == true) //Here we uncraft the secondary items, like put planks, we reduce by 50% the needed amound to uncraft the item
                        {
                            // Multiplication happens before integer division. For example, 3
                            // planks with amountOfResource 3 gives 9 / 2 = 4, while 1 plank with
                            // amount 1 gives 0 and is then dropped by the check below.
                            int value = nbOfItems[i] * amountOfResource / 2;
                            if(value > 0)
                            {
                                if (uncraftedItems.ContainsKey(subResource.itemName))
                                {
                                    uncraftedItems[subResource.itemName] += value;
                                }
                                else
                                {
                                    uncraftedItems.Add(subResource.itemName, value);
                                }
                            }
                        }
                        else if (subResource.canUncraft == true && subResource.useUncraftedItemList == true) //here we basically do the same, but we get the secondary items lists because they need to be uncraftd
                        {
                            // Scales the ingredient's yields by how many of it the recipe needs
                            // and by the amount uncrafted. For example, a recipe needing 2 Ore,
                            // where Ore yields 3 Dust, uncrafted twice gives 3 * 2 * 2 = 12 Dust.
                            for (int k = 0; k < subResource.uncraftedItemsResult.Length; k++)
                            {
                                if (uncraftedItems.ContainsKey(subResource.uncraftedItemsResult[k]))
                                {
                                    uncraftedItems[subResource.uncraftedItemsResult[k]] += subResource.nbOfUncraftedItems[k] * amountOfResource * nbOfItems[i];
                                }
                                else
                                {
                                    uncraftedItems.Add(subResource.uncraftedItemsResult[k], subResource.nbOfUncraftedItems[k] * amountOfResource * nbOfItems[i]);
                                }
                            }
                        }
                        else //here we basically do the same, but we get the three items lists because they need to be uncraftd first, so we get the uncrafted ITEMS of the thirdary item before doing any uncrafting
                        {
                            // Walks the ingredient's own recipe and recurses into each of its
                            // parts, so the recipe data must contain no cycle for the recursion to
                            // end. In this branch the results are scaled by amountOfResource but
                            // not by nbOfItems[i].
                            for (int x = 0; x < subResource.itemsToCraft.Length; x++)
                            {
                                ResourcesItem thirdaryResource = ResourceManager.Instance.ReturnItemInstance(subResource.itemsToCraft[x]);
                                // Passes the part's recipe count only when that part can itself be
                                // uncrafted, and 1 otherwise. The null-conditional makes an
                                // unresolved part give null, which the next check skips.
                                Dictionary<string, int> uncraftedItems2 = thirdaryResource?.ReturnListOfUncraftedItems(thirdaryResource.canUncraft ? subResource.nbOfItems[x] : 1);
                            
                                if (uncraftedItems2 != null && uncraftedItems2.Count > 0)
                                {
                                    foreach (KeyValuePair<string, int> item in uncraftedItems2)
                                    {
                                        if (uncraftedItems.ContainsKey(item.Key))
                                        {
                                            uncraftedItems[item.Key] += item.Value * amountOfResource;
                                        }
                                        else
                                        {
                                            uncraftedItems.Add(item.Key, item.Value * amountOfResource);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return uncraftedItems;
    }
    /// <summary>
    /// The out name is always the same fixed group, whether or not the override flag is set.
    /// </summary>
    public bool HasMeshLootOverride(out string meshGroupOverrideName)
    {
        meshGroupOverrideName = "InGameLootDrop"; //By default, this is automacially applied to items that are on the floor, this is basically when the players uncraft an item
        return hasMeshLootOverride;
    }
    /// <summary>
    /// All three results are case-insensitive substring tests on itemName. For example, a name
    /// containing both "Purified" and "Soul" sets isPurified and returns true.
    /// </summary>
    public bool IsSoulType(out bool isSoulCorrupted, out bool isPurified)
    {
        isSoulCorrupted = itemName.Contains("corrupted", StringComparison.InvariantCultureIgnoreCase);
        isPurified = itemName.Contains("purified", StringComparison.InvariantCultureIgnoreCase);
        return itemName.Contains("soul", StringComparison.InvariantCultureIgnoreCase);
    }
    /// <summary>
    /// Matches any name containing one of these words anywhere, in any letter case.
    /// </summary>
    public bool IsRawPlantType()
    {
        return itemName.Contains("flower", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("leaf", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("petal", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("plant", StringComparison.InvariantCultureIgnoreCase);
    }
    public bool IsRawSolidType()
    {
        return itemName.Contains("mushroom", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("scales", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("stinger", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("gland", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("coral", StringComparison.InvariantCultureIgnoreCase) ||
            itemName.Contains("pearl", StringComparison.InvariantCultureIgnoreCase);
    }
    public bool IsSpellRunes()
    {
        return this.resourceClass == ResourcesEnum.Class.SpellRune;
    }
    public bool IsSpirit()
    {
        return this.resourceClass == ResourcesEnum.Class.Spirits;
    }
    public bool IsStory()
    {
        return this.isStory;
    }
    public bool IsKey()
    {
        return this.resourceClass == ResourcesEnum.Class.Key;
    }
    /// <summary>
    /// Checks the item type enum, not the name, so the name-based helpers below assume recipe names
    /// contain "Recipe".
    /// </summary>
    public bool IsRecipe()
    {
        return this.itemTypeEnum == ResourcesEnum.ItemType.Recipe;
    }
    /// <summary>
    /// Replace is case-sensitive and removes every occurrence, so "RecipeIronSword" becomes
    /// "IronSword".
    /// </summary>
    public string ReturnItemNameFromRecipeName()
    {
        //We remove the "Recipe" word to get result name item
        return this.itemName.Replace("Recipe", "");
    }
    /// <summary>
    /// Builds a key from the whole lowered name, "Recipe" included, so "RecipeIronSword" gives
    /// "recipeironsword_descrecipe".
    /// </summary>
    public string ReturnItemRecipeEffectDescription()
    {
        //For the description we need the recipe name
        return this.itemName.ToLower() + "_descrecipe";
    }
    /// <summary>
    /// Also true for an item named PoisonExtract whatever its class, whereas IsPotionWithEffect
    /// checks only the class.
    /// </summary>
    public bool IsPotion()
    {
        return this.resourceClass == ResourcesEnum.Class.Potion || itemName == ResourcesEnum.RefinedType.PoisonExtract.ToString();
    }
    /// <summary>
    /// potionWater is always set to the PotionWater name, even when the method returns false.
    /// </summary>
    public bool IsPotionEmpty(out string potionWater)
    {
        potionWater = ResourcesEnum.RefinedType.PotionWater.ToString();
        return this.resourceClass == ResourcesEnum.Class.Refined && this.itemName == ResourcesEnum.RefinedType.PotionEmpty.ToString();
    }
    public bool IsPotionWater()
    {
        return this.resourceClass == ResourcesEnum.Class.Refined && this.itemName == ResourcesEnum.RefinedType.PotionWater.ToString();
    }
    public bool IsPotionWithEffect()
    {
        return this.resourceClass == ResourcesEnum.Class.Potion;
    }
    
    public bool IsQuestItem()
    {
       return this.isQuestItem;
    }
    public bool IsLocalizationIgnoredForQuestItem()
    {
        return this.ignoreLocalizationPathForQuestItemClass;
    }
    /// <summary>
    /// The out flags are copied unconditionally. The return is true only for a reward item that is
    /// not also a quest item.
    /// </summary>
    public bool IsQuestItemReward(out bool isItemConsumable, out bool isRemoveTrait, out bool isAddTrait, out bool removeSecondaryEffects, out bool isAffectingGroup)
    {
        isItemConsumable = this.isConsumable;
        isRemoveTrait = this.isRemoveAfflictionTrait;
        isAddTrait = this.isAddPositiveTrait;
        removeSecondaryEffects = this.isRemoveAllEffects;
        isAffectingGroup = this.isAffectGroup;
        return this.isQuestItem == false && this.isQuestReward == true;
    }
    public bool IsSecondChance()
    {
        return this.isSecondChance;
    }
    public bool IsRope()
    {
        return this.itemName.Contains("rope", StringComparison.InvariantCultureIgnoreCase);
    }
    public bool IsFireCamp()
    {
        return this.itemName.Contains("firecamp", StringComparison.InvariantCultureIgnoreCase);
    }
    public bool IsShovel()
    {
        return this.itemName.Contains("shovel", StringComparison.InvariantCultureIgnoreCase);
    }
    public bool IsArrow()
    {
        return this.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow;
    }
    public bool IsBolt()
    {
        return this.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt;
    }
    public bool IsScroll()
    {
        return this.itemTypeEnum == ResourcesEnum.ItemType.Scroll;
    }
    public bool IsSpellScroll()
    {
        return this.itemTypeEnum == ResourcesEnum.ItemType.Scroll && (!string.IsNullOrEmpty(this.castedSpellOnScroll.spellName) || !string.IsNullOrEmpty(this.spellUsed));
    }

    /// <summary>
    /// Matches on the item type enum and the exact, case-sensitive name "ScrollEmpty".
    /// </summary>
    public bool IsScrollEmpty()
    {
        return this.itemTypeEnum == ResourcesEnum.ItemType.Refined && this.itemName == "ScrollEmpty";
    }

    public bool IsRawWoodType()
    {
        return this.itemName.Contains("wood", StringComparison.InvariantCultureIgnoreCase);
    }
    /// <summary>
    /// A corpse needs a dead-character GUID, plus either the manager reporting that character dead
    /// or the resurrect flag. npcName then comes from the player record the manager returned.
    /// </summary>
    public bool IsCharacterCorpse(out string npcName)
    {
        npcName = string.Empty;
        if (!string.IsNullOrEmpty(this.deadCharacterGUID))
        {
            PlayerManager.Player npc;
            if (PlayerManager.Instance.ReturnIfNPCIsDeadFromGUID(this.deadCharacterGUID, out npc) || this.isNPCToRessurect)
            {
                npcName = npc.attributes.name;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Compares the stored string with the enum member's name exactly, letter case included.
    /// </summary>
    public bool ReturnWeaponSize(ResourcesEnum.WeaponSize requiredWeaponSize)
    {
        return this.weaponSize == requiredWeaponSize.ToString();
    }
    public bool ReturnIfExtraBonusBow()
    {
        return this.weaponTypeEnum == ResourcesEnum.WeaponType.Bow || this.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow;
    }
    public bool ReturnIfExtraBonusCrossbow()
    {
        return this.weaponTypeEnum == ResourcesEnum.WeaponType.CrossBow || this.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt;
    }
    /// <summary>
    /// dmgModifierIncrease stays 0 whenever the method returns false. The guards reject the arrays
    /// when the helper checks flag them or when their lengths differ.
    /// </summary>
    public bool ReturnIfItemIncreasesCreatureDamages(Creatures creature, out float dmgModifierIncrease)
    {
        dmgModifierIncrease = 0;
        if (enemyBonusDmgTypes.HasNullOrEmpty())
            return false;
        if (enemyBonusDmgValues.IsEmptyOrNull())
            return false;
        if (enemyBonusDmgValues.Length != enemyBonusDmgTypes.Length)
            return false;

        string creatureType = creature.creatureType.ToString();
        // The first matching type wins and later entries are never read.
        for (int i = 0; i < enemyBonusDmgTypes.Length; i++)
        {
            if (creatureType == enemyBonusDmgTypes[i])
            {
                // Float division, so a value of 5 gives a multiplier of 1.05 rather than 1.
                dmgModifierIncrease = (1 + enemyBonusDmgValues[i] / 100f);
                return true;
            }
        }
        return false;
    }

    public bool IsHarvestingTool(ResourcesEnum.CraftingToolRequirement requirement)
    {
        return requirement == this.harvestingToolTypeEnum && this.isHarvestingTool;
    }
    /// <summary>
    /// maxDurability / 2 is integer division. With maxDurability 9 the threshold is 4: durability
    /// 4.0 gives "_Full", 3.5 gives "_Half", and 0 gives the bare name. ReturnTorchStatus uses the
    /// same thresholds and must be kept in step with this.
    /// </summary>
    public string ReturnTorchSpriteName()
    {
        if (currentDurability >= (maxDurability / 2))
        {
            return this.itemName + "_Full";
        }
        else if (currentDurability < (maxDurability / 2) && currentDurability > 0)
        {
            return this.itemName + "_Half";
        }
        return this.itemName;
    }
    /// <summary>
    /// Durability at or below 0 leaves both flags false, matching the bare-name case of
    /// ReturnTorchSpriteName.
    /// </summary>
    public void ReturnTorchStatus(out bool isFull, out bool isHalf)
    {
        if (currentDurability >= (maxDurability / 2))
        {
            isFull = true;
            isHalf = false;
        }
        else if (currentDurability < (maxDurability / 2) && currentDurability > 0)
        {
            isFull = false;
            isHalf = true;
        }
        else
        {
            isFull = false;
            isHalf = false;
        }
    }
    /// <summary>
    /// The cutoff here is 1 rather than 0, so a torch at 0.5 is empty even though
    /// ReturnTorchSpriteName still shows "_Half".
    /// </summary>
    public bool IsTorchEmpty()
    {
        if (this.ReturnIfTorchItem() && currentDurability < 1f)
        {
            return true;
        }
        return false;
    }
    public bool ReturnIfTorchItem()
    {
        // A case-sensitive test, unlike the item-name checks above that ignore case.
        if (itemName.Contains("Torch"))
        {
            return true;
        }
        return false;
    }
    public int ReturnUICurrentDurability() //We superior by 0.1f to make sure that int round will not return a decimal value <5
    {
        // Mathf.RoundToInt rounds halves to the even number, so 2.5 alone would give 2. With the
        // offset, 2.6 rounds to 3.
        return Mathf.RoundToInt(currentDurability + 0.1f);
    }

    public bool ReturnIfItemHasDurability()
    {
        // Throwing weapons are excluded even when their item type is Weapon.
        return this.weaponTypeEnum != ResourcesEnum.WeaponType.Throw && (this.itemTypeEnum == ResourcesEnum.ItemType.Armor || this.itemTypeEnum == ResourcesEnum.ItemType.Weapon || this.itemTypeEnum == ResourcesEnum.ItemType.Necklace || this.itemTypeEnum == ResourcesEnum.ItemType.Ring || this.itemTypeEnum == ResourcesEnum.ItemType.Shield);
    }
    public bool ReturnIfFloatingItem()
    {
        return this.isFloating;
    }
    /// <summary>
    /// Only strictly positive entries count, so an item whose bonuses are all zero or negative
    /// returns false.
    /// </summary>
    public bool ReturnIfItemHasBonuses()
    {
        if (!this.abilityBonuses.IsEmptyOrNull())
        {
            if (this.abilityBonuses.Any(x => x > 0))
            {
                return true;
            }
        }
        if (!this.resistanceBonuses.IsEmptyOrNull())
        {
            if (this.resistanceBonuses.Any(x => x > 0))
            {
                return true;
            }
        }
        if (!this.bonuses.IsEmptyOrNull())
        {
            if (this.bonuses.Any(x => x > 0))
            {
                return true;
            }
        }
        return false;
    }
    public Dictionary<ResourcesEnum.EffectBonusType, float> ReturnEnumBonusesInItem() //We give our itemName, and it will return the bonusTypes in a dictionary
    {
        Dictionary<ResourcesEnum.EffectBonusType, float> returnedBonuses = new Dictionary<ResourcesEnum.EffectBonusType, float>();
        // Returns null rather than an empty dictionary when either array is empty or their lengths
        // differ.
        if (bonusTypes.Length < 1)
            return null;

        if (bonuses.Length < 1)
            return null;

        if (this.bonusTypes.Length != this.bonuses.Length)
            return null;

        for (int i = 0; i < this.bonusTypes.Length; i++)
        {
            if (!string.IsNullOrEmpty(this.bonusTypes[i]))
            {
                ResourcesEnum.EffectBonusType bonusType;
                // Entries whose string doesn't parse as an EffectBonusType are dropped. A bonus
                // type listed twice makes Add throw.
                if (Enum.TryParse(this.bonusTypes[i], out bonusType))
                {
                    returnedBonuses.Add(bonusType, this.bonuses[i]);
                }
            }
        }
        return returnedBonuses;
    }
    public Dictionary<string, float> ReturnStringBonusesInItem() //We give our itemName, and it will return the bonusTypes in a dictionary
    {
        Dictionary<string, float> returnedBonuses = new Dictionary<string, float>();
        if (bonusTypes.Length < 1)
            return null;

        if (bonuses.Length < 1)
            return null;

        if (this.bonusTypes.Length != this.bonuses.Length)
            return null;

        for (int i = 0; i < this.bonusTypes.Length; i++)
        {
            if (!string.IsNullOrEmpty(this.bonusTypes[i]))
            {
                // Unlike the enum version, unparsed names are kept, and each value is scaled by
                // the stack. For example, a +2 bonus on a stack of 3 gives 6.
                returnedBonuses.Add(this.bonusTypes[i], this.bonuses[i] * this.currentStackable);
            }
        }
        return returnedBonuses;
    }
    /// <summary>
    /// The item's previous bonuses, name qualities and attached-rune list are all replaced by
    /// values derived from myAddedRunes, not added to. The passed rune objects themselves are
    /// modified too (runeLevel and isMerged).
    /// </summary>
    public void UpdateItemToEnchant(List<ResourcesItem> myAddedRunes) //When we add a new rune, we need to re-update our bonuses, we merge runes between them and add bonuses
    {
        Dictionary<string, float> updatedBonuses = new Dictionary<string, float>();
        Dictionary<string, int> updatedRunesAmount = new Dictionary<string, int>(); //Temp list to save our attached runes to our item
        myAttachedRunesAmount = new List<AttachedRunes>();
        for (int i = 0; i < myAddedRunes.Count; i++)
        {
            if (!updatedRunesAmount.ContainsKey(myAddedRunes[i].itemName))
            {
                // Counts stack sizes per rune name; this becomes myAttachedRunesAmount at the end.
                updatedRunesAmount.Add(myAddedRunes[i].itemName, myAddedRunes[i].currentStackable);
            }
            else
            {
                updatedRunesAmount[myAddedRunes[i].itemName] += myAddedRunes[i].currentStackable;
            }
            // UpdateAndMergeRunes sums runeLevel, so it must be set here, before that call runs.
            myAddedRunes[i].runeLevel = myAddedRunes[i].currentStackable;
            // Adds up the stack-scaled bonuses across runes. For example, two fire runes of +5
            // with stacks 1 and 2 give 5 + 10 = 15.
            foreach (KeyValuePair<string, float> item in myAddedRunes[i].ReturnStringBonusesInItem())
            {
                if (updatedBonuses.ContainsKey(item.Key))
                {
                    updatedBonuses[item.Key] += item.Value;
                }
                else
                {
                    updatedBonuses.Add(item.Key, item.Value);
                } 
            }
        }
        // The arrays are rebuilt in the dictionary's enumeration order, so bonusTypes and bonuses
        // stay index-aligned.
        this.bonusTypes = new string[updatedBonuses.Count];
        this.bonuses = new float[updatedBonuses.Count];
        int j = 0;
        foreach (KeyValuePair<string, float> item in updatedBonuses)
        {
            this.bonusTypes[j] = item.Key;
            this.bonuses[j] = item.Value;
            j++;
        }
        List<ResourcesItem> mergedMyAddedRunes = UpdateAndMergeRunes(myAddedRunes);
        this.prefixItemName = EnchantingTables.ReturnItemQualityPrefix(mergedMyAddedRunes);
        this.suffixItemName = EnchantingTables.ReturnItemQualitySuffix(mergedMyAddedRunes);
        // Both flags are set true whatever the quality tables return.
        this.hasPrefixName = true;
        this.hasSuffixName = true;
        //Temp list to save our attached runes to our item
        foreach (KeyValuePair<string, int> item in updatedRunesAmount)
        {
            myAttachedRunesAmount.Add(new AttachedRunes() { runeAmount = item.Value, runeName = item.Key });
        }
    }
    /// <summary>
    /// Setting playerName is what makes IsEnchanted return true for this item. The short name is
    /// used when present, and the full name otherwise.
    /// </summary>
    public void UpdatePlayerProfession(PlayerManager.Player player, List<Classes.Class> playerRequiredClasses)
    {
        this.playerTitle = TitleTables.ReturnTitleFromPlayerSkillsLevel(player, playerRequiredClasses);
        this.playerName = string.IsNullOrEmpty(player.attributes.nameShort) ? player.attributes.name : player.attributes.nameShort;
        this.playerClass = player.attributes.playerClass;
    }

    /// <summary>
    /// Folds runes with the same name into the first one seen by adding runeLevel into that object.
    /// For example, [A level 1, B level 2, A level 3] becomes [A level 4, B level 2], and the first
    /// A's runeLevel is now 4.
    /// </summary>
    List<ResourcesItem> UpdateAndMergeRunes(List<ResourcesItem> myAddedRunes)
    {
        List<ResourcesItem> mergedRunes = new List<ResourcesItem>();
        // Resets flags left by an earlier call so that every rune takes part in this merge.
        ClearRuneMergedInfo(myAddedRunes);
        for (int i = 0; i < myAddedRunes.Count; i++)
        {
            if (mergedRunes.Count < 1)
            {
                mergedRunes.Add(myAddedRunes[i]);
            }
            else 
            {
                for (int j = 0; j < mergedRunes.Count; j++)
                {

                    // A rune already flagged is not added again, so it merges into at most one
                    // entry.
                    if (mergedRunes[j].itemName == myAddedRunes[i].itemName && myAddedRunes[i].isMerged == false)
                    {
                        mergedRunes[j].runeLevel += myAddedRunes[i].runeLevel;
                        myAddedRunes[i].isMerged = true;
                    }
                }
                if (myAddedRunes[i].isMerged == false)
                {
                    mergedRunes.Add(myAddedRunes[i]);
                    myAddedRunes[i].isMerged = true;
                }
            }
        }
        return mergedRunes;
    }
    void ClearRuneMergedInfo(List<ResourcesItem> myAddedRunes)
    {
        for ( int i= 0; i < myAddedRunes.Count; i++)
        {
            myAddedRunes[i].isMerged = false;
        }
    }
    /// <summary>
    /// Returns null, not an empty dictionary, when no runes are attached. Names are unique because
    /// UpdateItemToEnchant builds the list from dictionary keys.
    /// </summary>
    public Dictionary<string, int> ReturnEnchantedRunesFromItem()
    {
        Dictionary<string, int> returnRunes = new Dictionary<string, int>();
        if (this.myAttachedRunesAmount == null || this.myAttachedRunesAmount.Count < 1)
        {
            return null;
        }
        for( int i = 0; i < myAttachedRunesAmount.Count; i++)
        {
            returnRunes.Add(myAttachedRunesAmount[i].runeName, myAttachedRunesAmount[i].runeAmount);
        }
        return returnRunes;
    }
    public void ReturnEnchantedRuneInItem(out bool isFire, out bool isIce, out bool isPoison, out bool isLight)
    {
        // Each flag is true when an attached rune's name equals that enchanted rune type's enum
        // name exactly.
        isFire = false; isIce = false; isPoison = false; isLight = false;
        //Linq to check if any attached rune matches
        isFire = myAttachedRunesAmount.Any(x => x.runeName == ResourcesEnum.EnchantedRuneType.RuneOfFire.ToString());
        isIce = myAttachedRunesAmount.Any(x => x.runeName == ResourcesEnum.EnchantedRuneType.RuneOfIce.ToString());
        isPoison = myAttachedRunesAmount.Any(x => x.runeName == ResourcesEnum.EnchantedRuneType.RuneOfPoison.ToString());
        isLight = myAttachedRunesAmount.Any(x => x.runeName == ResourcesEnum.EnchantedRuneType.RuneOfLight.ToString());
    }
    public bool HasRunesAttached()
    {
        if (this.myAttachedRunesAmount == null || this.myAttachedRunesAmount.Count < 1)
        {
            return false;
        }
        return true;
    }
    public bool IsEnchanted()
    {
        // Tests the stamped player name, not the attached runes, so an item can have runes without
        // counting as enchanted, and the reverse.
        return !string.IsNullOrEmpty(this.playerName);
    }
    public bool ReturnIfItemIsRune()
    {
        return itemTypeEnum == ResourcesEnum.ItemType.EnchantedRune;
    }
    /// <summary>
    /// The first entry matching either the item's class name or its itemType string decides the
    /// result. For example, with ["Staff","Weapon"] and values [1,0], an item of class Staff
    /// returns true.
    /// </summary>
    public bool ReturnIfRuneCanEnchantItem(ResourcesItem item)
    {
        //We need to check our array to see what's inside
        for (int i = 0; i < runeCompatibilityList.Length; i++)
        {
            //We check for the Item Class Compatibility or the Item Type
            if (item.resourceClass.ToString() == runeCompatibilityList[i] ||
               item.itemType == runeCompatibilityList[i])
            {
                return runeCompatibilityValues[i] == 1; //We return true if the class/item has a value of 1
            }
        }
        return false;
    }
    public Dictionary<string, int> ReturnEnchantableItemClass()
    {
        Dictionary<string, int> enchantableClasses = new Dictionary<string, int>();
        // Both arrays must be the same length. A repeated name makes Add throw.
        for (int i = 0; i < runeCompatibilityList.Length; i++)
        {
            enchantableClasses.Add(runeCompatibilityList[i], runeCompatibilityValues[i]);
        }
        return enchantableClasses;
    }
    public int ReturnRuneAmountInItem()
    {
        // The total number of runes across all names, for example 2 fire plus 1 ice gives 3.
        int value = 0;
        for (int i = 0; i < myAttachedRunesAmount.Count; i++)
        {
            value += myAttachedRunesAmount[i].runeAmount;
        }
        return value;
    }
    public bool ReturnIfRunesCanBeExtracted()
    {
        // Extraction requires the player's RuneExtracting skill level to reach that total. For
        // example, an item holding 3 runes needs level 3 or higher.
        return PlayerManager.Instance.ReturnCurrentPlayerSkill(null, ResourcesEnum.EffectBonusType.RuneExtracting).currentLevel >= this.ReturnRuneAmountInItem();
    }
}
