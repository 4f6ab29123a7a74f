/*
 * Builds and reorders the skill panel. CreateSkills runs once until ResetSkills clears its flag:
 * it replaces this object's children with a spacer, an optional title and one header per category,
 * then starts a coroutine. That coroutine collects the new category containers and skill templates
 * and calls CharacterSelectionChanged. CharacterSelectionChanged moves each matching template
 * under its category container and hides skills with no positive cost. The profession comes from
 * the selected character, or from SkillsManager in character-creation mode. EnableCanvas and
 * DisableCanvas subscribe and unsubscribe the selection events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UICreateSkills : MonoBehaviour
{
    /// <summary>
    /// Set only by an instance enabled while it is null, and cleared by OnDisable.
    /// </summary>
    public static UICreateSkills Instance { get; set; }

    /// <summary>
    /// Replaced in StoreAllSkills by every UISetCategorySkill under this object, inactive ones
    /// included; ReturnSkillCategoryIndex searches it by category.
    /// </summary>
    [SerializeField]
    private List<UISetCategorySkill> UISetCategorySkill = new List<UISetCategorySkill>();
    [SerializeField]
    private List<UIAssignSkillTemplate> UIAssignSkillTemplate = new List<UIAssignSkillTemplate>();
    /// <summary>
    /// Grows by one toggle per header created in CreateSkills and is emptied by ResetSkills.
    /// </summary>
    [SerializeField]
    private List<UIToggleSkillCategory> UIToggleSkillCategories = new List<UIToggleSkillCategory>();

    private string CurrentSelectedProfession { get; set; }


    [Tooltip("TRUE only if this script is used to display the skills when creating the character to show the skills per profession.")]
    public bool isCharacterCreation = false;
    [SerializeField]
    private GameObject skillTitle;

    [SerializeField]
    private GameObject skillCategoryTitle;

    [SerializeField]
    private GameObject spacer;

    /// <summary>
    /// Stops CreateSkills from building twice; when true, InitializeSkills and EnableCanvas re-sort
    /// the existing skills instead.
    /// </summary>
    public bool is1stTimeCreated = false;

    [SerializeField]
    private RectTransform RectTransform;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDisable()
    {
        Instance = null;
        DisableCanvas();
    }

    public delegate void OnUICreateSkills();
    public static event OnUICreateSkills SkillsHaveBeenReOrdered;

    public void InitializeSkills()
    {
        // In character-creation mode the cached lists and the build flag are reset, so the
        // CreateSkills call below rebuilds from scratch.
        if (isCharacterCreation)
        {
            ResetSkills();
        }
        if (!RectTransform)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "The RectTransform hasn't been assigned!");
        }
        if (is1stTimeCreated) // 2nd time initialization recalculates the skills
        {
            CharacterSelectionChanged();
        }
        // The first call builds the panel; later calls return at once because the flag is set.
        CreateSkills();
    }

    public void EnableCanvas()
    {
        if (!RectTransform)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "The RectTransform hasn't been assigned!");
        }
        if (is1stTimeCreated) // 2nd time initialization recalculates the skills
        {
            CharacterSelectionChanged();
        }
        CreateSkills();
        // Removing before adding keeps repeated EnableCanvas calls from registering the handlers
        // twice.
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;

        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        UICharacterSelectProfession.ProfessionSelectionChanged += ProfessionSelectionChanged;
    }

    public void DisableCanvas()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;
    }

    void ProfessionSelectionChanged()
    {
        CharacterSelectionChanged();
    }

    public void ResetSkills()
    {
        is1stTimeCreated = false;
        UISetCategorySkill.Clear();
        UIAssignSkillTemplate.Clear();
        UIToggleSkillCategories.Clear();
    }

    public void GenerateUISkills()
    {
        CreateSkills();
    }

    void CharacterSelectionChanged()
    {
        // Without both singletons nothing is reordered and no event is raised.
        if (SkillsManager.instance == null || PlayerManager.Instance == null) { return; }

        PlayerManager.Player playerCharacter = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        // A missing character is tolerated only in character-creation mode, where the profession
        // comes from SkillsManager instead.
        if (playerCharacter == null)
        {
            if (!isCharacterCreation)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "Using the fake characters will generate an error - Skipping Skills generation.");
                return;
            }
        }

        if (!isCharacterCreation)
        {
            CurrentSelectedProfession = Classes.ReturnPlayerClassString(playerCharacter.attributes.playerClass);
            SkillsManager.CurrentSelectedProfession = CurrentSelectedProfession;
        }
        else
        {
            CurrentSelectedProfession = SkillsManager.CurrentSelectedProfession;
        }

        // This instance is used only to list the categories and to map a cost to a category.
        Skills skillsCategory = new();

        List<Skills.SkillCategory> skillCategories = skillsCategory.ReturnAllPlayerSkillCategory();

        if (isCharacterCreation)
        {
            ClassesManager.Instance.ReturnCharacterClass(SkillsManager.CurrentSelectedProfession);
        }
        {
            for (int i = 0; i < skillCategories.Count; i++)
            {
                // Holds -1 when no category group matches; that category is then skipped.
                int foundedSkillCategoryIndex = ReturnSkillCategoryIndex(skillCategories[i]);
                if (foundedSkillCategoryIndex < 0) { continue; }
                List<Skills> tmpListOfSkills = SkillsManager.instance.ReturnListOfCategorySkills(skillCategories[i].ToString(), CurrentSelectedProfession);

                // The Forbidden header is always hidden, and any other matched header is shown
                // again.
                if (skillCategories[i] == Skills.SkillCategory.Forbidden)
                {
                    UIToggleSkillCategories[foundedSkillCategoryIndex].gameObject.SetActive(false);
                }
                else
                {
                    if (!UIToggleSkillCategories[foundedSkillCategoryIndex].gameObject.activeSelf)
                    {
                        UIToggleSkillCategories[foundedSkillCategoryIndex].gameObject.SetActive(true);
                    }
                }

                // Each skill of the category is compared with every stored template. A match moves
                // under its container at sibling position j, so the templates follow the order of
                // the list.
                for (int j = 0; j < tmpListOfSkills.Count; j++)
                {
                    for (int k = 0; k < UIAssignSkillTemplate.Count; k++)
                    {
                        if (tmpListOfSkills[j] == UIAssignSkillTemplate[k].MySkill)
                        {
                            int? skillCost = SkillsManager.instance.ReturnSkillCost(tmpListOfSkills[j], CurrentSelectedProfession);

                            // A Profession skill whose cost is not 1 moves to the category that
                            // Skills maps that cost to; for example, cost 2 uses the category for
                            // 2. A cost of 1 or no cost keeps the category being iterated.
                            if (skillCategories[i] == Skills.SkillCategory.Profession && skillCost != null && skillCost.Value != 1)
                            {
                                foundedSkillCategoryIndex = ReturnSkillCategoryIndex(skillsCategory.ReturnSkillCategoryIndex(skillCost.Value));
                            }
                            else
                            {
                                foundedSkillCategoryIndex = ReturnSkillCategoryIndex(skillCategories[i]);
                            }

                            // Visible only when a cost exists and is above zero; a null or 0 cost
                            // hides the template.
                            UIAssignSkillTemplate[k].gameObject.SetActive(skillCost != null ? skillCost.Value > 0 : false);
                            UIAssignSkillTemplate[k].transform.SetParent(UISetCategorySkill[foundedSkillCategoryIndex].transform);
                            UIAssignSkillTemplate[k].transform.SetSiblingIndex(j);
                        }
                    }
                }
            }
        }

        // Every category toggle refreshes its button after the reparenting.
        for (int i = 0; i < UIToggleSkillCategories.Count; i++)
        {
            UIToggleSkillCategories[i].SwitchSkillMenuCategoryButton();
        }

        SkillsHaveBeenReOrdered?.Invoke();
        // Forces the layout to recompute now, so the moved templates are positioned this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
    }

    /// <summary>
    /// Returns the position of the first container with the given category, or -1 when no container
    /// has it.
    /// </summary>
    private int ReturnSkillCategoryIndex(Skills.SkillCategory currentCategory)
    {
        for (int i = 0; i < UISetCategorySkill.Count; i++)
        {
            if (UISetCategorySkill[i].currentSkillCategory == currentCategory)
            {                
                return i;
            }
        }
        return -1;
    }

    void CreateSkills()
    {
        if (SkillsManager.instance == null || PlayerManager.Instance == null) { return; }

        // Returns early after a successful build until ResetSkills clears the flag.
        if (is1stTimeCreated) { return; }

        PlayerManager.Player playerCharacter = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        if (playerCharacter == null)
        {
            if (!isCharacterCreation)
            {
                if (DebugPrintManager.Instance.enableSkillsDebug)
                {
                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "Using the fake characters will generate an error - Skipping Skills generation.");
                }
                return;
            }
        }
        // Set only after the checks pass, so a skipped call can try again later.
        is1stTimeCreated = true;

        if (!isCharacterCreation)
        {
            CurrentSelectedProfession = Classes.ReturnPlayerClassString(playerCharacter.attributes.playerClass);
            SkillsManager.CurrentSelectedProfession = CurrentSelectedProfession;
        }
        else
        {
            CurrentSelectedProfession = SkillsManager.CurrentSelectedProfession;
        }



        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every existing child is destroyed.
        if (this.transform.childCount > 0)
        {
            // destroying the child
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Destroy(this.transform.GetChild(i).gameObject);
            }
        }
        Skills skillsCategory = new Skills();
        List<Skills.SkillCategory> skillCategories = skillsCategory.ReturnAllPlayerSkillCategory();
        // Moves the category at position 1 to the front, so [A, B, C] becomes [B, A, C]; this
        // needs at least two categories.
        Skills.SkillCategory basicHuntTmp = skillCategories[1];
        skillCategories.RemoveAt(1);
        skillCategories.Insert(0, basicHuntTmp);

        Instantiate(spacer, this.transform);
        if (!isCharacterCreation)
        {
            Instantiate(skillTitle, this.transform);
        }

        {
            for (int i = 0; i < skillCategories.Count; i++)
            {
                bool isCurrentSkillCategoryEmpty = SkillsManager.instance.ReturnIfSkillCategoryIsEmpty(skillCategories[i], CurrentSelectedProfession);
                GameObject skillCategoryTitleInst = Instantiate(skillCategoryTitle, this.transform);
                skillCategoryTitleInst.name = Skills.ReturnSkillCategoryString(skillCategories[i]) + "Skills";

                // Added even for hidden headers; CharacterSelectionChanged indexes this list with
                // positions found in UISetCategorySkill.
                UIToggleSkillCategories.Add(skillCategoryTitleInst.GetComponentInChildren<UIToggleSkillCategory>(true));

                // Categories that are empty for this profession, and the Forbidden category, start
                // hidden.
                if (isCurrentSkillCategoryEmpty || skillCategories[i] == Skills.SkillCategory.Forbidden)
                {                    
                    skillCategoryTitleInst.SetActive(false);
                }
                skillCategoryTitleInst.GetComponentInChildren<UIToggleSkillCategory>(true).SetCategory(skillCategories[i].ToString());

                Instantiate(spacer, this.transform);
            }
        }

        SkillsHaveBeenReOrdered?.Invoke();
        StartCoroutine(StoreAllSkills());
    }

    /// <summary>
    /// Waits for the frame's Destroy calls and new children to settle, then a frame for the lists'
    /// Start to clone their entries, before gathering the category and skill components.
    /// </summary>
    IEnumerator StoreAllSkills()
    {
        yield return new WaitForEndOfFrame();
        yield return null;

        UISetCategorySkill = this.GetComponentsInChildren<UISetCategorySkill>(true).ToList();
        UIAssignSkillTemplate = this.GetComponentsInChildren<UIAssignSkillTemplate>(true).ToList();

        // Runs the first sort once the lists hold the new components.
        CharacterSelectionChanged();
    }
}
