/*
 * Loads skill definitions from SkillsSO assets into a name-keyed dictionary and answers gameplay
 * and shop questions from it. It finds the skill for a name or bonus type, checks whether a
 * player's skills and stats meet a spell's, scroll's or pistol's requirement, gives a skill's cost
 * for a class, and lists the skills in a shop category. Each skill stores its costs in two
 * parallel arrays: skillCostClass names a class and skillCost holds the cost in the same column.
 * Most shop methods find a class's column and compare the cost there. The static instance field
 * holds one manager, set in OnEnable, and lookups through DictOfSkillsRef only see what BuildDict
 * has added.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SkillsManager : MonoBehaviour
{
    /// <summary>
    /// Source assets for every skill; BuildDict reads them, and ReturnSerializedSkill clones them.
    /// </summary>
    [SerializeField] public List<SkillsSO> mySkillsSO = new List<SkillsSO>();
    /// <summary>
    /// Skill name to skill item, filled by BuildDict; the values are the assets' own myItem
    /// objects, so a sprite set here is also visible through mySkillsSO.
    /// </summary>
    public Dictionary<string, Skills> DictOfSkillsRef { get; set; } = new Dictionary<string, Skills>();

    // SHOP VARIABLES 
    // quest profession change / Shop 
    static public string CurrentSelectedProfession { get; set; } = "Ranger";

    /// <summary>
    /// A later copy destroys its own GameObject, so the static instance keeps pointing at the first
    /// manager that was enabled.
    /// </summary>
    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void Awake()
    {
        // The bonus-effect enum strings are set up before the dictionary is built, in both this
        // path and BuildDictOnSOCreation.
        EnumToString.SetBonusEffectTypeEnumString();
        BuildDict();
    }

    /// <summary>
    /// Lets code that creates skill assets at runtime rebuild the dictionary; BuildDict skips names
    /// it already holds, so only newly added assets gain an entry and a sprite.
    /// </summary>
    public void BuildDictOnSOCreation()
    {
        EnumToString.SetBonusEffectTypeEnumString();
        BuildDict();
    }

    #region People Gets

    public Skills ReturnSelectedSkillReference(string skillName)
    {
        // Scans the whole dictionary for a key equal to skillName and returns null when none
        // matches, giving the same result as a direct key lookup.
        foreach (var thisSkill in DictOfSkillsRef)
        {
            if (thisSkill.Key == skillName)
            {
                return thisSkill.Value;
            }
        }
        return null;
    }

    //this returns a skill based on the fact that some mechanics need to have this skill 
    public Skills ReturnSkillBasedOnBonusType(string bonusType)
    {
        // Only the first entry of each skill's bonusTypes is compared, and the first match in
        // dictionary enumeration order wins; null when no skill matches.
        foreach (var skill in DictOfSkillsRef)
        {
            if (skill.Value.bonusTypes[0] == bonusType)
            {
                return skill.Value;
            }
        }
        return null;
    }

    public Skills ReturnSerializedSkill(string skillName)
    {
        // Instantiate clones the asset, so the returned item belongs to a fresh copy rather than
        // to the shared entry in DictOfSkillsRef; null when no asset has that name.
        for (int i = 0; i < mySkillsSO.Count; i++)
        {
            if (mySkillsSO[i].myItem.skillName == skillName)
            {
                return Instantiate(mySkillsSO[i]).myItem;
            }
        }

        return null;
    }

    #endregion

    #region Builds Dict

    /// <summary>
    /// A skill whose name is already a key is skipped, so with duplicate names only the first asset
    /// in list order is kept.
    /// </summary>
    private void BuildDict()
    {
        for (int i = 0; i < mySkillsSO.Count; i++)
        {
            Skills thisSkill = mySkillsSO[i].myItem;
            if (!DictOfSkillsRef.ContainsKey(mySkillsSO[i].myItem.skillName))
            {
                DictOfSkillsRef.Add(thisSkill.skillName, thisSkill);

                //Gather Sprite 
                Sprite mySprite = AssetsManager.Instance.ReturnSelectedSprite(DictOfSkillsRef[thisSkill.skillName].spriteName, DictOfSkillsRef[thisSkill.skillName].skillClass, AssetsManager.Instance.mySkillsSpritesAssets);
                DictOfSkillsRef[thisSkill.skillName].sprite = mySprite;
            }
        }
    }

    //used for inscribing on scroll 
    public bool ReturnIfPlayerReachedMinimumSkillForSpell(PlayerManager.Player currentPlayer, Spells mySpell)
    {
        // skillsReq and skillsReqLevel are parallel arrays: the requirement at index i is skill
        // skillsReq[i] at level skillsReqLevel[i] or higher.
        int requiredCount = mySpell.skillsReq.Length;
        int fulfilledCount = 0;

        // For example, requirements ["A","B"] with levels [2,1] and a player with A at 3 and B at
        // 0 give fulfilledCount 1, which differs from 2, so the result is false; a spell with no
        // requirements gives 0 == 0 and returns true.
        for (int i = 0; i < mySpell.skillsReq.Length; i++)
        {
            for (int j = 0; j < currentPlayer.playerSkills.Count; j++)
            {
                if (currentPlayer.playerSkills[j].skillName == mySpell.skillsReq[i] && currentPlayer.playerSkills[j].currentLevel >= mySpell.skillsReqLevel[i])
                {
                    fulfilledCount++;
                }
            }
        }

        if (requiredCount != fulfilledCount)
        {
            return false;
        }
        return true;
    }

    // Used when upgrading a spell on scroll
    public bool ReturnIfScrollCanBeInscribed(PlayerManager.Player currentPlayer, Spells mySpell)
    {
        // Sums the player's bonus for the base and "Improve" scroll bonus types that match the
        // spell's utility category; any other category adds nothing and leaves the total at 0.
        int currentTotalScrollBonus = 0;

        //first check for the spell type 
        ResourcesEnum.SpellUtilityType spellUtilityType = mySpell.ReturnSpellUtilityEnumType(out ResourcesEnum.EffectBonusType effectBonusType);
        switch (spellUtilityType)
        {
            case ResourcesEnum.SpellUtilityType.Offensive:
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellOffensive);
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellOffensiveImprove);
                break;
            case ResourcesEnum.SpellUtilityType.Defensive:
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellDefensive);
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellDefensiveImprove);
                break;
            case ResourcesEnum.SpellUtilityType.Utility:
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellUtility);
                currentTotalScrollBonus += ReturnAllSkillPoints(currentPlayer, ResourcesEnum.EffectBonusType.ScrollSpellUtilityImprove);
                break;
        }
        // For example, a level 3 offensive spell with 2 points from ScrollSpellOffensive and 1
        // from ScrollSpellOffensiveImprove gives 3 >= 3, so the scroll can be inscribed.
        return currentTotalScrollBonus >= mySpell.level;
    }

    private int ReturnAllSkillPoints(PlayerManager.Player currentPlayer, ResourcesEnum.EffectBonusType effectBonusType)
    {
        int totalCount = 0;
        // A skill counts only if it has this bonus type, lists at least one required stat, and the
        // player's value in its first required stat reaches the first required level.
        for (int i = 0; i < currentPlayer.playerSkills.Count; i++)
        {
            if (currentPlayer.playerSkills[i].effectBonusTypeEnum == effectBonusType && !currentPlayer.playerSkills[i].requiredStats.IsEmpty() && currentPlayer.attributes.ReturnStatValue(currentPlayer.playerSkills[i].requiredStats[0]) >= currentPlayer.playerSkills[i].requireStatsLevel[0])
            {
                // The added amount comes from the bonus type and the player alone, so it is added
                // once for each qualifying skill and is truncated to an int.
                totalCount += (int)PlayerFormulas.ReturnPlayerSkillBonus(effectBonusType, currentPlayer);
            }
        }
        return totalCount;
    }

    //Buy FireArm 
    public bool ReturnIfPlayerReachedMinimumSkillForItem(PlayerManager.Player currentPlayer, ResourcesItem myItem)
    {
        // Only pistols are gated: a pistol needs an UnlockFireArm skill above level 0. When the
        // player has no such skill, and for every other item class, the result is true.
        if (myItem.resourceClass == ResourcesEnum.Class.Pistol)
        {
            Skills skill = ReturnPlayerCurrentSkill(currentPlayer, ResourcesEnum.EffectBonusType.UnlockFireArm);
            if (skill != null)
            {
                return skill.currentLevel > 0;
            }
        }

        return true;
    }

    private Skills ReturnPlayerCurrentSkill(PlayerManager.Player currentPlayer, ResourcesEnum.EffectBonusType bonusType)
    {
        // Returns the first player skill with the bonus type, or null.
        for (int i = 0; i < currentPlayer.playerSkills.Count; i++)
        {
            if (currentPlayer.playerSkills[i].effectBonusTypeEnum == bonusType)
            {
                return currentPlayer.playerSkills[i];
            }
        }

        return null;
    }
    #endregion

    #region Shop 

    public int? ReturnSkillCost(Skills mySKill, string playerClass)
    {
        // string.IsNullOrEmpty also covers a null name.
        if (string.IsNullOrEmpty(mySKill.skillName))
        {
            return null;
        }

        // The cost comes from the dictionary entry's arrays rather than from the passed skill. The
        // first column whose class matches wins, and the result is null when the skill is unknown
        // or does not list the class.
        if (DictOfSkillsRef.ContainsKey(mySKill.skillName))
        {
            for (int i = 0; i < DictOfSkillsRef[mySKill.skillName].skillCostClass.Length; i++)
            {
                if (DictOfSkillsRef[mySKill.skillName].skillCostClass[i] == playerClass)
                {
                    return DictOfSkillsRef[mySKill.skillName].skillCost[i];
                }
            }
        }

        return null;
    }

    //returns the index of the class we're looking for 
    private int? ReturnPlayerClassIndexForSkillCostCategory(string playerClass)
    {
        // Returns the column of the class in the first skill, in enumeration order, that lists it;
        // ReturnIfSkillCategoryIsEmpty then uses that one column for every skill.
        foreach (var skill in DictOfSkillsRef)
        {
            for (int i = 0; i < skill.Value.skillCostClass.Length; i++)
            {
                if (skill.Value.skillCostClass[i] == playerClass)
                {
                    return i;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true, meaning empty, when no skill lists the class. Otherwise the category's cost
    /// is compared with the cost stored in the class column.
    /// </summary>
    public bool ReturnIfSkillCategoryIsEmpty(Skills.SkillCategory skillCategory,string skillClass)
    {
        // For example, with Secondary the category cost is 2, so the category is not empty as soon
        // as any skill holds 2 in the class's column.
        int? indexToLookFor = ReturnPlayerClassIndexForSkillCostCategory(skillClass);
        int skillCategoryToLookFor = ReturnSkillCategoryCost(skillCategory);
        
        if (indexToLookFor.HasValue)
        {
            foreach (var skill in DictOfSkillsRef)
            {
                // This compares the category cost from ReturnSkillCategoryCost with the stored
                // cost.
                if (skill.Value.skillCost[indexToLookFor.Value] == skillCategoryToLookFor)
                {
                    return false;
                }
            }

        }
        return true;
    }

    public List<Skills> ReturnListOfCategorySkills(string skillCategory, string skillClass)
    {
        // In the Common branch a skill qualifies by its own class or by its common cost. In the
        // other branch it qualifies when the cost in the requested class's column equals the
        // category's index. The list is sorted by skill name.
        List<Skills> listOfSkillsFromCategory = new List<Skills>();

        // Common and Primary both map to 1, so the Primary case is told apart by the
        // isPrimarySkill filter further down.
        int categoryIndex = ReturnSkillCategoryIndex(skillCategory);

        string commonCategory = Classes.ReturnPlayerClassString(Classes.Class.Common);
        string primaryCategory = Skills.ReturnSkillCategoryString(Skills.SkillCategory.Primary);

        //CommonSkills
        if (skillCategory == commonCategory)
        {
            // Unlockable skills are left out of both branches.
            foreach (var skill in DictOfSkillsRef)
            {
                if (!skill.Value.isUnlockable)
                {
                    //we retrieve the skillCost class common class in an out variable 
                    int? skillCost = ReturnSkillCostClassIndexFromSkillName(skillClass, skill.Value.skillName, out bool primarySkill);

                    //if skillCost has value (meaning there's a cost) and the cost = 1 (second column, common cost) 
                    bool common = skillCost.HasValue && skillCost.Value == 1;
                    
                    // A skill is included when it belongs to the category's class, or when it is
                    // not a primary skill of skillClass and costs 1 in skillClass's column.
                    if (skill.Value.skillClass == skillCategory || (!primarySkill&&common))
                    {
                        listOfSkillsFromCategory.Add(skill.Value);
                    }
                }

            }
        }
        //other skills 
        else
        {
            foreach (var skill in DictOfSkillsRef)
            {
                // Each column of each non-common skill is checked in turn, so isPrimarySkill and
                // the disabled-class check repeat once per column.
                for (int i = 0; i < skill.Value.skillCostClass.Length; i++)
                {
                    if (!skill.Value.isUnlockable && skill.Value.skillClass != commonCategory)
                    {
                        //Class Skills Division -- When you gather a skill that is not common and the player's not currently in a Common Class 
                        // With division you insert "primary,secondary class" and from there you know if it's a primary or subclass skill. 
                        bool isPrimarySkill = false;
                        ReturnSkillCostClassIndexFromSkillName(skillClass, skill.Value.skillName, out isPrimarySkill);

                        // When Primary is requested, only skills whose own class equals skillClass
                        // pass; the others are skipped.
                        if (skillCategory == primaryCategory && !isPrimarySkill)
                        {
                            continue;
                        }


                        // Skills of a disabled class are never added; they only produce a debug
                        // message when skills debugging is on.
                        if (Classes.ReturnIfClassIsDisabled(skill.Value.skillClass))
                        {
                            if (DebugPrintManager.Instance.enableSkillsDebug)
                            {
                                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "Skills are not yet done for Necromancer or Paladin", Utils.DebugCode.Informative);
                            }
                            
                        }
                        else
                        {
                            // For example, with costs [1,2] for classes ["Ranger","Mage"] and
                            // category Secondary (index 2), skillClass "Mage" matches column 1
                            // with cost 2, so the skill is added.
                            if (skill.Value.skillCostClass[i] == skillClass)
                            {
                                // A column with no matching cost entry is skipped.
                                if (skill.Value.skillCost.Length <= i)
                                {
                                    if (DebugPrintManager.Instance.enableSkillsDebug)
                                    {
                                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "s.Value.skillCost is lower than x " + skill.Value.skillCost.Length.ToString() + " " + i.ToString() + " " + skill.Value.skillCostClass[i], Utils.DebugCode.Informative);
                                    }

                                    continue;
                                }

                                if (skill.Value.skillCost[i] == categoryIndex)
                                {
                                    listOfSkillsFromCategory.Add(skill.Value);
                                }
                            }
                        }
                    }
                }
            }
        }

        //We return here, the bool isSkillEquipped is then set manually by the called upon this script.
        return listOfSkillsFromCategory.OrderBy(x => x.skillName).ToList();
    }

    /// <summary>
    /// Turns a category string into the cost value stored in skillCost: Forbidden is 0, Common and
    /// Primary are 1, Secondary is 2, Tertiary is 3, and any other string is 4.
    /// </summary>
    private int ReturnSkillCategoryIndex(string category)
    {
        if (category == Skills.ReturnSkillCategoryString(Skills.SkillCategory.Forbidden))
        {
            return 0;
        }
        else if (category == Skills.ReturnSkillCategoryString(Skills.SkillCategory.Common))
        {
            return 1;
        }
        else if (category == Skills.ReturnSkillCategoryString(Skills.SkillCategory.Primary))
        {
            return 1;
        }
        else if (category == Skills.ReturnSkillCategoryString(Skills.SkillCategory.Secondary))
        {
            return 2;
        }
        else if (category == Skills.ReturnSkillCategoryString(Skills.SkillCategory.Tertiary))
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }

    public int ReturnSkillCategoryCost(Skills.SkillCategory skillCategory)
    {
        // Converts the enum to its string and back through ReturnSkillCategoryIndex, so both
        // routes give the same number.
        return ReturnSkillCategoryIndex(Skills.ReturnSkillCategoryString(skillCategory));
    }

    /// <summary>
    /// Return The skill Cost IF there's a index for the class 
    /// out as a Division bool 
    /// </summary>
    /// <param name="skillClass"></param>
    /// <param name="skillName"></param>
    /// <returns></returns>
    private int? ReturnSkillCostClassIndexFromSkillName(string skillClass, string skillName, out bool isPrimarySkill)
    {
        // isPrimarySkill stays false when the skill is unknown or no column matches.
        isPrimarySkill = false;

        if (DictOfSkillsRef.TryGetValue(skillName, out Skills skillReference))
        {
            for (int i = 0; i < skillReference.skillCostClass.Length; i++)
            {
                // A match is accepted only when both arrays have the same length, so a skill with
                // mismatched arrays always yields null.
                if (skillReference.skillCostClass[i] == skillClass && skillReference.skillCostClass.Length == skillReference.skillCost.Length)
                {
                    // A skill is primary for a class only when its own skillClass equals that
                    // class.
                    isPrimarySkill = skillReference.skillClass == skillClass;
                    return skillReference.skillCost[i];
                }
            }
        }
        return null;
    }
    #endregion


    #region Singleton
    /// <summary>
    /// Set by the first enabled manager in OnEnable.
    /// </summary>
    public static SkillsManager instance = null;
    #endregion
}
