/*
 * Drives one skill slot: the slot resolves its Skills entry by GameObject name, then redraws the
 * level text, lock icon, upgrade control and canvas fade whenever the character, the skill order
 * or the validation changes. Pending upgrades sit in tempLevel on top of currentLevel. The upgrade
 * button adds to tempLevel through SkillsManager, and the validation event either commits or
 * refunds those points through PlayerManager. Slots with no positive cost for the current
 * profession are hidden and made non-interactive. During character creation, currentLevel is
 * seeded from the class's starting skills instead.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static PlayerManager;
using static SkillsManager;
using static Utils;

public class UISetCurrentSkill : MonoBehaviour
{
    [SerializeField] private GameObject lockedIcon;
    [SerializeField] private TMPro.TextMeshProUGUI skillLevel;
    [SerializeField] private TMPro.TextMeshProUGUI skillLevelMax;
    [SerializeField] private UnityEngine.UI.Image skillImage;

    [SerializeField] private GameObject updateSkill;

    [SerializeField] private GameObject arrow;

    public Skills MySkill;
    [SerializeField] private Button UpgradeButton;

    [SerializeField] private float disabledCanvasAlpha = 0; // this is 0 by default, as we're hiding that UI completely

    [SerializeField] private float lockedCanvasAlpha = 0.25f;
    [SerializeField] private float enabledCanvasAlpha = 1;

    private CanvasGroup CanvasGroup { get; set; } // used to switch off the box if the grayed state of the UI should not appear

    #region On Validation
    /// <summary>
    /// Subscribe on enable and unsubscribe on disable events
    /// </summary>
    private void OnEnable()
    {
        if (UpgradeButton != null && UIMainMenu.Instance == null) // Make sure we only subscribe if we are not in the main menu state
        {
            // OnDisable removes every listener from the button, so repeated enables do not stack
            // click handlers.
            UpgradeButton.onClick.AddListener(() => ClickedUpgrade());
        }

        if (CanvasGroup == null) // cache the canvas group at runtime to save on performance costs
        {
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        // Removing before adding leaves exactly one subscription per event, even if OnEnable runs
        // again without a matching OnDisable.
        UISkillValidation.SkillIsValidated -= SkillIsValidated;
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;
        UICreateSkills.SkillsHaveBeenReOrdered -= CharacterSelectionChanged;

        UISkillValidation.SkillIsValidated += SkillIsValidated;
        PlayerManager.CharacterUpdateSkill += CharacterSelectionChanged;
        UICreateSkills.SkillsHaveBeenReOrdered += CharacterSelectionChanged;
        
        // Refreshes immediately so the slot is correct on enable without waiting for an event;
        // this relies on CanvasGroup being cached just above.
        CharacterSelectionChanged();
    }

    /// <summary>
    /// If skill has been validated, then we need to disable the add button to allow the player to see their choice.
    /// </summary>
    /// <param name="isValidated"></param>
    private void SkillIsValidated(bool isValidated)
    {
        // Only slots with pending temporary levels react, so validate or cancel touches just the
        // skills the player changed.
        if (MySkill == null || MySkill.tempLevel < 1)
        {
            return;
        }

        if (isValidated)
        {
            PlayerManager.Instance.ValidateSkillsUpgrade(MySkill);
        }
        else
        {
            PlayerManager.Instance.AddBackSkillPoint(MySkill);
        }
    }

    private void OnDisable()
    {
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;
        UICreateSkills.SkillsHaveBeenReOrdered -= CharacterSelectionChanged;
        UISkillValidation.SkillIsValidated -= SkillIsValidated;

        if (UpgradeButton != null)
        {
            UpgradeButton.onClick.RemoveAllListeners();
        }
    }
    #endregion

    /// <summary>
    /// Unite the skills display from the character information
    /// </summary>
    private void CharacterSelectionChanged()
    {
        if (CurrentSelectedProfession == null || MySkill == null)
            return;

        // A null or non-positive cost means the profession can't use this skill. The slot is then
        // hidden with disabledCanvasAlpha, interaction and raycasts are turned off, and nothing
        // else is refreshed.
        int? cost = instance.ReturnSkillCost(MySkill, CurrentSelectedProfession);

        SetCanvasGroupInteraction(cost.HasValue ? cost.Value > 0 : false);

        if (!cost.HasValue || cost.Value < 1)
        {
            return;
        }

        // Swaps in the selected character's own copy of the skill so that the levels shown are
        // that character's; a null result stops the refresh.
        MySkill = Instance.ReturnCurrentPlayerSkill(null, MySkill);

        if (MySkill == null)
        {
            if (DebugPrintManager.Instance.enableSkillsDebug)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Skills, "No Skill found On Character selection. Is the group disabled? " + name,
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
            return;
        }

        SetSkillLevel(MySkill.tempLevel < 1);

        bool isUnlocked, isUpgradable;

        // When unlocked, the icon and alpha are only touched if the icon is currently shown, which
        // skips redundant writes. When locked, the slot fades to lockedCanvasAlpha unless the
        // upgradable check below overrides it.
        if (Instance.ReturnIfSkillIsUnlockedAndUpgradable(MySkill, out isUnlocked, out isUpgradable))
        {
            if (lockedIcon.activeSelf) // SetActive() always fires an event
            {
                lockedIcon.SetActive(false);
                CanvasGroup.alpha = enabledCanvasAlpha;
            }
        }
        else
        {
            lockedIcon.SetActive(true);
            CanvasGroup.alpha = lockedCanvasAlpha;
        }

        if (isUpgradable)// If skill is upgradable we also have a non grayed out UI
        {
            lockedIcon.SetActive(false);
            CanvasGroup.alpha = enabledCanvasAlpha;
        }

        SetSkillFromMainMenu();
        SetSkillLevel(MySkill.tempLevel < 1);

        // The level group is hidden when there is neither a level nor pending points, for example
        // currentLevel 0 and tempLevel 0. It is shown again, together with the max-level group,
        // once either value reaches 1.
        if (MySkill.currentLevel < 1 && MySkill.tempLevel < 1)
        {
            skillLevel.transform.parent.gameObject.SetActive(false);
        }
        else if (!skillLevel.transform.parent.gameObject.activeSelf)
        {
            skillLevel.transform.parent.gameObject.SetActive(true);
            skillLevelMax.transform.parent.gameObject.SetActive(true);
            SetSkillLevel(MySkill.tempLevel < 1);
        }


        // The upgrade control follows the unlock result alone, independent of the fade above.
        updateSkill.SetActive(isUnlocked);
    }

    #region MainMenu
    private void SetSkillFromMainMenu()
    {
        if (UICreateSkills.Instance == null)
        {
            return;
        }

        if (UICreateSkills.Instance.isCharacterCreation)
        {
            // In creation mode, the displayed level is overwritten with the class's starting
            // points for this skill.
            Classes currentClass = ClassesManager.Instance.ReturnCharacterClass(CurrentSelectedProfession);

            MySkill.currentLevel = SetSkillPointsForCharacterCreation(MySkill, currentClass);
        }
    }

    private int SetSkillPointsForCharacterCreation(Skills mySkill, Classes playerClassInfo)
    {
        // startingSkills and skillsPointsAtStart are parallel arrays. The first matching name at
        // index i returns skillsPointsAtStart[i], blank entries never match, and an unlisted skill
        // gets 0.
        for (int i = 0; i < playerClassInfo.startingSkills.Length; i++)
        {
            if (mySkill.skillName == playerClassInfo.startingSkills[i] &&
            !string.IsNullOrEmpty(playerClassInfo.startingSkills[i]))
            {
                return playerClassInfo.skillsPointsAtStart[i];
            }
        }

        return 0;
    }
    #endregion

    #region UI Update - Skill/Stats/Arrow


    private void ClickedUpgrade()
    {
        // Only a successful upgrade plays the click sound and redraws the level with the pending
        // value included.
        if (Instance.UpgradeSkillPoint(MySkill))
        {
            UIAudioManager.Instance.PlayButtonInteract();

            SetSkillLevel(false);
        }
    }

    /// <summary>
    /// The flag picks the display mode. False shows currentLevel plus tempLevel in the
    /// temporary-increase colour; true shows currentLevel alone in white. For example, currentLevel
    /// 2, tempLevel 1 and maxLevel 5 with false give "3" and " / 5". Callers pass tempLevel &lt; 1,
    /// so white appears only when nothing is pending.
    /// </summary>
    private void SetSkillLevel(bool isValidated)
    {
        // Without the colour template, nothing is written and the previous text stays.
        if (!UIColorTemplate.Instance)
        {
            return;
        }

        if (!isValidated)
        {
            skillLevel.text = (MySkill.currentLevel + MySkill.tempLevel).ToString();
            skillLevel.color = UIColorTemplate.Instance.colorTempIncreaseSkill;
        }
        else
        {
            skillLevel.text = MySkill.currentLevel.ToString();
            skillLevel.color = UIColorTemplate.Instance.colorTextWhite;
        }

        skillLevelMax.text = " / " + MySkill.maxLevel.ToString();
    }

    public void SetSkillProperty(bool enableArrow)
    {
        arrow.SetActive(enableArrow);

        // The skill reference is looked up by this GameObject's name, so the object must be named
        // after the skill.
        MySkill = SkillsManager.instance.ReturnSelectedSkillReference(name);

        if (MySkill != null)
        {
            skillImage.sprite = MySkill.sprite;
        }
        else Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "MySkill is null -> was looking for: " + this.name,
                                  Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        CharacterSelectionChanged();
    }

    /// <summary>
    /// The slot is either fully shown or fully hidden. The disabled alpha defaults to 0, and
    /// interaction and raycasts are cut off so a hidden slot can't catch clicks.
    /// </summary>
    private void SetCanvasGroupInteraction(bool isEnabled)
    {
        CanvasGroup.alpha          = isEnabled ? enabledCanvasAlpha : disabledCanvasAlpha;
        CanvasGroup.interactable   = isEnabled;
        CanvasGroup.blocksRaycasts = isEnabled;
    }

    #endregion


}
