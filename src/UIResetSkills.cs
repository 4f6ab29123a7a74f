/*
 * Clears the skill screen for a new build: it destroys this object's children, resets the skill
 * builder's lists and flag, and lets traits be created again.
 */
using UnityEngine;

public class UIResetSkills : MonoBehaviour
{
    public static UIResetSkills Instance;

    [SerializeField]
    private UICreateSkills uICreateSkills;
    [SerializeField]
    private UICreateTraits uICreateTraits;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void CleanSkills()
    {
        if (this.transform.childCount > 0)
        {
            // destroying the child
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Destroy(this.transform.GetChild(i).gameObject);
            }
        }

        uICreateSkills.ResetSkills();
        uICreateTraits.is1stTimeCreated = false;
    }
}
