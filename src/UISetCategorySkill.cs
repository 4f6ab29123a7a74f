/*
 * Populates a skill category group for the selected character when it starts. It asks
 * SkillsManager for the skills of the category named like this GameObject, filtered by the
 * character's class string, and binds one UIAssignSkillTemplate per skill. The first skill goes
 * into the pre-placed availableSkill entry. The rest go into new copies of skillTemplate under
 * this transform.
 */
using static Skills;
using UnityEngine;
using static ClassesManager;
using static PlayerManager;

public class UISetCategorySkill : MonoBehaviour
{
   
    public Skills.SkillCategory currentSkillCategory;

    #region Class Components
    [SerializeField] private GameObject skillTemplate;
    [SerializeField] private GameObject availableSkill;
    #endregion


    private void Start()
    {
        Player localPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        if (localPlayer == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No character found! Aborting", Utils.DebugCode.Informative,
                        "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // The lookup uses the GameObject's name as the category rather than currentSkillCategory,
        // so the group must be named after its category.
        System.Collections.Generic.List<Skills> skills = SkillsManager.instance.ReturnListOfCategorySkills(name, Classes.ReturnPlayerClassString(localPlayer.attributes.playerClass));

        
        if (DebugPrintManager.Instance.enableSkillsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Skills, "We are spawning the category skills: " + name +
                                                                                      " - skills.Count" + skills.Count.ToString(), Utils.DebugCode.Informative,
                         "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (skills.Count < 1)
        {
            // With no skills, the pre-placed entry is removed so the empty group shows no
            // placeholder.
            Destroy(availableSkill);
        }

        for (int i = 0; i < skills.Count; i++)
        {

            // Index 0 reuses the existing entry, so a one-skill category needs no instantiation.
            // For example, three skills give the placeholder plus two clones.
            if (i == 0)
            {
                availableSkill.GetComponent<UIAssignSkillTemplate>().MySkill = skills[i];
                availableSkill.GetComponent<UIAssignSkillTemplate>().SetSkill(false);
                availableSkill.name = skills[i].skillName + "_Group";
            }
            else
            {
                var current = Instantiate(skillTemplate, transform);

                current.GetComponent<UIAssignSkillTemplate>().MySkill = skills[i];
                current.GetComponent<UIAssignSkillTemplate>().SetSkill(false);
                current.name = skills[i].skillName + "_Group";
            }
        }


    }

}
