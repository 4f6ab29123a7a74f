/*
 * Builds one skill group row. The serialized skill object becomes the first entry, and it is
 * cloned once for each non-empty child skill name. The UISetCurrentSkill of every entry is kept in
 * a list. SetSkill needs MySkill to be assigned first. UpdateSkillInGroup later pushes MySkill
 * into the list entries whose skill name matches.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIAssignSkillTemplate : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI skillTitle;

    [SerializeField]
    private GameObject skill;

    public Skills MySkill { get; set; }

    private List<UISetCurrentSkill> uISetCurrentSkillsList = new List<UISetCurrentSkill>();

    public void SetSkill(bool enableArrow)
    {
        // Cleared so the list holds only the entries of this call.
        this.uISetCurrentSkillsList.Clear();
        this.skillTitle.text = "Skills/" + MySkill.skillName;
        this.skill.name = MySkill.skillName;

        UISetCurrentSkill script = skill.GetComponentInChildren<UISetCurrentSkill>(); //for first skill in category
        script.SetSkillProperty(false);

        this.uISetCurrentSkillsList.Add(script);

        foreach (string child in MySkill.childrenSkills)
        {
            if (child == string.Empty) { continue; }

            // Clones share the template's parent, so they become siblings of it in the same
            // layout.
            GameObject inst = Instantiate(skill, skill.transform.parent);
            inst.name = child;
            script = inst.GetComponentInChildren<UISetCurrentSkill>();
            script.SetSkillProperty(true);
            this.uISetCurrentSkillsList.Add(script);
        }
    }

    public void UpdateSkillInGroup()
    {
        for (int i = 0; i < uISetCurrentSkillsList.Count; i++)
        {
            if (uISetCurrentSkillsList[i].MySkill.skillName == MySkill.skillName)
            {
                uISetCurrentSkillsList[i].MySkill = MySkill; 
            }
        }
    }
}
