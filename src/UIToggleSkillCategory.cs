/*
 * Header row for a skill category with an expand/collapse button. SetCategory clones the category
 * content container beside the header, tags its UISetCategorySkill with the category parsed from
 * the given name, fills in the title and cost, and wires up the button. ButtonPressed then toggles
 * that cloned container and swaps the button sprite. SwitchSkillMenuCategoryButton hides the
 * header and the content together when the content has no active child.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIToggleSkillCategory : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI costText;

    [SerializeField] private TextMeshProUGUI costValue;

    [SerializeField] private Sprite openMenuSprite;
    [SerializeField] private Sprite closedMenuSprite;

    private bool ToggleButtonState { get; set; } = true;

    [SerializeField] private GameObject toggleCategory;

    [SerializeField] private Button expandableButton;

    [SerializeField] private Image buttonImage;

    public void SetCategory(string categoryName)
    {
        title.text = this.name;
        costText.text += ":";
        
        GameObject instantiatedCategory = Instantiate(toggleCategory, this.transform.parent);
        // From here on, toggleCategory points at the scene copy rather than the prefab, so
        // toggling and the child checks below act on the instance.
        toggleCategory = instantiatedCategory;
        instantiatedCategory.name = categoryName;

        // If the name doesn't parse, skillCategory keeps the enum's default value, and that value
        // is still used for the cost below.
        if (System.Enum.TryParse(categoryName, out Skills.SkillCategory skillCategory))
        {
            instantiatedCategory.GetComponentInChildren<UISetCategorySkill>().currentSkillCategory = skillCategory;
        }

        buttonImage.sprite = closedMenuSprite;
        expandableButton.onClick.AddListener(() => ButtonPressed());

        costValue.text = SkillsManager.instance.ReturnSkillCategoryCost(skillCategory).ToString();


    }

    private void ButtonPressed()
    {
        // The state starts true, so the first press sets it to false, shows openMenuSprite and
        // deactivates the content.
        ToggleButtonState = !ToggleButtonState;

        if (toggleCategory != null)
        {
            if (ToggleButtonState)
            {
                buttonImage.sprite = closedMenuSprite;
            }
            else
            {
                buttonImage.sprite = openMenuSprite;
            }

            toggleCategory.SetActive(ToggleButtonState);
        }
    }

    public void SwitchSkillMenuCategoryButton()
    {
        // An empty container, or one whose children are all inactive, hides both objects; a single
        // active child is enough to show them.
        if (toggleCategory.transform.childCount < 1)
        {
            toggleCategory.SetActive(false);
            gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < toggleCategory.transform.childCount; i++)
        {
            if (toggleCategory.transform.GetChild(i).gameObject.activeSelf)
            {
                toggleCategory.SetActive(true);
                gameObject.SetActive(true);
                return;
            }
        }

        gameObject.SetActive(false);
        toggleCategory.SetActive(false);
    }
}
