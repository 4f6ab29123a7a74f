/*
 * Drives one ability row of character creation. The minus and plus buttons change a displayed
 * value, and each click reports the new value to the points manager, which adjusts the shared
 * remaining-points pool. The displayed text is the row's only store of its current value, so every
 * step parses it again. The row's floor is the selected profession's minimum for this ability
 * type, looked up afresh on each change. Minus is enabled only above that floor, and plus follows
 * the manager's PointsHaveChanged event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICharacterDistributePoints : MonoBehaviour
{
    /* VARIABLES */
    #region VARIABLES
    [SerializeField] Button buttonMinus;
    [SerializeField] Button buttonPlus;
    [SerializeField] TextMeshProUGUI textPoint;
    #endregion
    /* ACCESSORS */
    #region ACCESSORS
    public ResourcesEnum.AbilityType characterPointType;
    #endregion
    /* UNITY FUNCTIONS */
    #region UNITY FUNCTIONS
    void Start()
    {
        int? pointValue = ClassesManager.Instance.ReturnMinStatsValueForClass(SkillsManager.CurrentSelectedProfession, characterPointType);

        // A missing minimum shows -1, so the text always parses as an integer.
        textPoint.text = (pointValue != null) ? pointValue.ToString() : (-1).ToString();
        // The value starts at the class minimum, so there is nothing to take away yet.
        buttonMinus.interactable = false;
    }

    private void OnEnable()
    {
        // Removing before adding keeps a re-enabled object from being subscribed twice.
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;
        UICharacterPointsManager.PointsHaveChanged -= UICharacterPointsManager_PointsHaveChanged;

        UICharacterSelectProfession.ProfessionSelectionChanged += ProfessionSelectionChanged;
        UICharacterPointsManager.PointsHaveChanged += UICharacterPointsManager_PointsHaveChanged;

        buttonMinus.onClick.AddListener(() => { ClickMinus(); });
        buttonPlus.onClick.AddListener(() => { ClickPlus(); });
    }

    private void OnDisable()
    {
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;
        UICharacterPointsManager.PointsHaveChanged -= UICharacterPointsManager_PointsHaveChanged;
        // OnEnable adds the click listeners again each time, so clearing them here stops them
        // piling up across enable cycles.
        buttonMinus.onClick.RemoveAllListeners();
        buttonPlus.onClick.RemoveAllListeners();
    }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    private void UICharacterPointsManager_PointsHaveChanged(bool noMorePoints)
    {
        buttonPlus.interactable = !noMorePoints;
    }

    void ProfessionSelectionChanged()
    {
        int? pointValue = ClassesManager.Instance.ReturnMinStatsValueForClass(SkillsManager.CurrentSelectedProfession, characterPointType);

        // When the new profession has no minimum, the current text is kept as it is.
        UpdateText((pointValue != null) ? (int)pointValue : int.Parse(textPoint.text));
        buttonMinus.interactable = false;
    }

    void ClickMinus()
    {
        // The text is changed first so the manager receives the lowered value; passing true tells
        // it a point went back to the pool.
        SetPointsAndButtons(false);
        UICharacterPointsManager.Instance.UpdateRemainingPoints(characterPointType, true, int.Parse(textPoint.text));
    }
    void ClickPlus()
    {
        SetPointsAndButtons(true);
        UICharacterPointsManager.Instance.UpdateRemainingPoints(characterPointType, false, int.Parse(textPoint.text));
    }

    void SetPointsAndButtons(bool increase)
    {
        // Derived from the shown text; for example, text 8 becomes 9 on increase and 7 on
        // decrease.
        int value = (increase) ? int.Parse(textPoint.text) + 1 : int.Parse(textPoint.text) - 1;
        int? minValue = ClassesManager.Instance.ReturnMinStatsValueForClass(SkillsManager.CurrentSelectedProfession, characterPointType);
        if (minValue == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Stat point value not found!",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
            // Returns before touching the text or the buttons.
            return;
        }

        UpdateText(value);
        // With a minimum of 5, a value of 6 enables minus and a value of 5 disables it.
        buttonMinus.interactable = value > (int)minValue;
        // This reads the pool before the caller updates it, and the PointsHaveChanged event the
        // manager raises afterwards sets plus again from the updated count.
        buttonPlus.interactable = UICharacterPointsManager.Instance.remainingPoints > 0;
    }

    /// <summary>
    /// Used by the random and debug paths. It sets the value directly without touching the pool and
    /// disables plus, though a later PointsHaveChanged event can re-enable it.
    /// </summary>
    public void UpdateStatWithDice(int newValue)
    {
        UpdateText(newValue);
        int? minValue = ClassesManager.Instance.ReturnMinStatsValueForClass(SkillsManager.CurrentSelectedProfession, characterPointType);
        if (minValue == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Stat point value not found!",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
            return;
        }

        buttonMinus.interactable = newValue > (int)minValue;
        buttonPlus.interactable = false;
    }

    void UpdateText(int newValue)
    {
        textPoint.text = newValue.ToString();
    }
    #endregion
}
