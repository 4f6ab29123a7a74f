/*
 * Fills a skill tooltip from the Skills entry named like this GameObject: the localized title, the
 * description with its parameters substituted, the icon, the max level, and one prerequisite line
 * per unlock condition. Each prerequisite line starts from defaultStringReplacement. Its
 * placeholder tokens are replaced with the localized condition name, the word for level, and the
 * required level.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIToolTipSkillSet : MonoBehaviour
{
    [SerializeField] private GameObject maxLevels;
    [SerializeField] private TextMeshProUGUI maxLevelsText;
    [SerializeField] private TextMeshProUGUI maxLevelsValue;

    [SerializeField] private GameObject requirement;
    [SerializeField] private TextMeshProUGUI prequerisiteText;

    [SerializeField] private TextMeshProUGUI contentText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private Image imageSkill;
    [Tooltip("When instanciating a new requirement, we need to set the default string so we can replace each parameters with the correct information.")]
    [SerializeField] private string defaultStringReplacement = "UNSET : UNSET_LEVEL UNSET_LEVELREQ";

    private void Start()
    {
        Skills newSkill = SkillsManager.instance.ReturnSelectedSkillReference(this.name);


    
        // A blank base description falls back to the upgrade description key.
        if (newSkill.skillBaseDescription != string.Empty)
        {
            contentText.text = LocalizationManager.GetTranslation("Skills/" + newSkill.skillBaseDescription); // from XML

        
        }
        else
        {
            contentText.text = LocalizationManager.GetTranslation("Skills/" + newSkill.skillUpgradeDescription); // from XML

        }


        titleText.text = LocalizationManager.GetTranslation("Skills/" + newSkill.skillName); // from XML

        imageSkill.sprite = newSkill.sprite;

        // Parameter substitution runs on the already translated text, so it applies to the
        // localized wording.
        contentText.text = ParamLocalizationManager.LocalizeSkillBonus(contentText.text, newSkill);

        if (maxLevelsValue != null)
        {
            maxLevelsValue.text = newSkill.maxLevel.ToString();
        }

        // Separator placed after the condition name: English gets a bare colon, other languages
        // get a space before it.
        string currentLanguage = LocalizationManager.CurrentLanguage == "English" ? ":" : " :";



        for (int i = 0; i < newSkill.unlockCondition.Length; i++)
        {
            if (newSkill.unlockCondition[i] != string.Empty)
            {
                if (i > 0)
                {
                    // The first non-empty condition reuses the existing text. Each later one
                    // clones the current line under the same parent, resets the clone to the
                    // template and makes it the target, so the lines stack in order.
                    prequerisiteText = Instantiate(prequerisiteText.gameObject, prequerisiteText.transform.parent).GetComponent<TextMeshProUGUI>();
                    prequerisiteText.text = defaultStringReplacement;
                }

                // unlockLevel is read at the same index as unlockCondition. UNSET_LEVELREQ is
                // replaced before UNSET_LEVEL because the shorter token is a prefix of it and
                // would otherwise leave "REQ" behind.
                prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVELREQ", newSkill.unlockLevel[i].ToString());
                prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
                // The trailing space in this token means it matches only the leading placeholder.
                prequerisiteText.text = prequerisiteText.text.Replace("UNSET ", LocalizationManager.GetTranslation("Skills/" + newSkill.unlockCondition[i]) + currentLanguage);
            }
            else
            {
                // Any empty condition hides the whole requirement block, including lines that were
                // already filled.
                requirement.SetActive(false);
            }


        }


    }

}
