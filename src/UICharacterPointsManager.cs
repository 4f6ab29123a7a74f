/*
 * Holds the pool of ability points and the chosen attribute values during character creation, and
 * shows derived figures such as HP, MP, resistance and carry weight. A profession change resets
 * the pool to the class's starting allowance and re-applies each ability's class minimum. Rows
 * report each plus or minus click through UpdateRemainingPoints, and every stat update raises
 * PointsHaveChanged so the rows can set their plus buttons. The random button spreads the whole
 * pool across the five abilities. ReturnStatsForNewlyCreatedCharacter then hands the stored values
 * on.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class UICharacterPointsManager : MonoBehaviour
{
    /* VARIABLES */
    #region VARIABLES
    [SerializeField] TextMeshProUGUI textPoints;
    [Header("Attributes & Stats to Update")]
    [SerializeField] Button randomStatsButton;
    [SerializeField] TextMeshProUGUI hpText;
    [SerializeField] TextMeshProUGUI mpText;
    [SerializeField] TextMeshProUGUI[] resistances;
    [SerializeField] TextMeshProUGUI weightText;
    #endregion
    /* ACCESSORS */
    #region ACCESSORS
    public static UICharacterPointsManager Instance { get; set; }
    /// <summary>
    /// The argument is true when the pool is exactly zero.
    /// </summary>
    public delegate void OnPointsChanged(bool noMorePoints);
    public static event OnPointsChanged PointsHaveChanged;

    /// <summary>
    /// The class's starting allowance, kept so random distribution can restart from it.
    /// </summary>
    int DefaultRemainingPoints { get; set; }
    [SerializeField] UICharacterSelectProfession uICharacterSelectProfession;
    [SerializeField] TMP_InputField characterNameText;

   /// <summary>
   /// Read directly by the point rows and the start button to tell whether points are still
   /// unspent.
   /// </summary>
   [HideInInspector] public int remainingPoints;
    List<UICharacterDistributePoints> UICharacterDistributePointsList { get; set; } = new List<UICharacterDistributePoints>();

    // Attributes
    int Str { get; set; }
    int Con { get; set; }
    int Wis { get; set; }
    int Luc { get; set; }
    int Dex { get; set; }

    /// <summary>
    /// True for a component's first enable, and again whenever it claims an empty Instance slot.
    /// Later re-enables keep the current distribution.
    /// </summary>
    bool IsFromScratch { get; set; } = true;
    #endregion
    /* UNITY FUNCTIONS */
    #region UNITY FUNCTIONS

    List<ResourcesEnum.AbilityType> pointTypeList = new List<ResourcesEnum.AbilityType>()
    {
        ResourcesEnum.AbilityType.Strength,
        ResourcesEnum.AbilityType.Dexterity,
        ResourcesEnum.AbilityType.Constitution,
        ResourcesEnum.AbilityType.Wisdom,
        ResourcesEnum.AbilityType.Luck
    };

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
            IsFromScratch = true;
        }

        randomStatsButton.onClick.AddListener(() => { SetRandomStats(); });
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;
        UICharacterSelectProfession.ProfessionSelectionChanged += ProfessionSelectionChanged;
        // Passing true includes inactive children, so rows on hidden panels are found too.
        UICharacterDistributePointsList = GetComponentsInChildren<UICharacterDistributePoints>(true).ToList();

        if (IsFromScratch)
            ProfessionSelectionChanged();

        IsFromScratch = false;
    }

    private void OnDisable()
    {
        randomStatsButton.onClick.RemoveAllListeners();
        UICharacterSelectProfession.ProfessionSelectionChanged -= ProfessionSelectionChanged;
    }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    void ProfessionSelectionChanged()
    {
        ClassesManager.Instance.ReturnMinStatsRequirementForClass(SkillsManager.CurrentSelectedProfession, out int str, out int dex, out int cons, out int intel, out int luc);
        DefaultRemainingPoints = ClassesManager.Instance.ReturnCharacterClass(SkillsManager.CurrentSelectedProfession).maxAbilityPointsStart;

        // The pool is reset without subtracting anything, so the class minimums cost nothing and
        // only points above them are spent.
        remainingPoints = DefaultRemainingPoints;

        // Each call redraws the points text and raises PointsHaveChanged, so the rows see the
        // reset pool five times.
        UpdateStats(ResourcesEnum.AbilityType.Strength, str);
        UpdateStats(ResourcesEnum.AbilityType.Dexterity, dex);
        UpdateStats(ResourcesEnum.AbilityType.Constitution, cons);
        UpdateStats(ResourcesEnum.AbilityType.Wisdom, intel);
        UpdateStats(ResourcesEnum.AbilityType.Luck, luc);
    }

    void SetRandomStats()
    {
        // Starts again from the full allowance, discarding any manual distribution.
        remainingPoints = DefaultRemainingPoints;

        for (int i = 0; i < pointTypeList.Count; i++)
        {
            int? minValue = ClassesManager.Instance.ReturnMinStatsValueForClass(SkillsManager.CurrentSelectedProfession, pointTypeList[i]);
            // Stops once the pool is spent; abilities after that point keep their current values.
            if (remainingPoints <= 0)
                break;

            // For the first four abilities, the int overload of Random.Range excludes its upper
            // bound and the divisor is 1 to 4. So with 10 points left, the share is at most 9, 4,
            // 2 or 1. The last ability takes whatever remains, for example 10 - 3 - 1 - 0 - 2 = 4.
            int point = 0;

            // Check if last element to not have any points left at the end
            if (i + 1 == pointTypeList.Count)
                point = remainingPoints;
            else
                point = Random.Range(0, remainingPoints / Random.Range(1,5));

            remainingPoints -= point;

            UICharacterDistributePoints character = ReturnUICharacterDistributePoints(pointTypeList[i]);

            // Both the row and the stored stat receive the class minimum plus this share.
            if (character != null && minValue != null)
                character.UpdateStatWithDice((int)minValue + point);

            if (minValue != null)
                UpdateStats(pointTypeList[i], (int)minValue + point);
        }
    }

    /// <summary>
    /// Linear search that returns the first row with the matching type, or null when there is none.
    /// </summary>
    UICharacterDistributePoints ReturnUICharacterDistributePoints(ResourcesEnum.AbilityType pointType)
    {
        for (int i = 0; i < UICharacterDistributePointsList.Count; i++)
        {
            if (UICharacterDistributePointsList[i].characterPointType == pointType)
                return UICharacterDistributePointsList[i];
        }

        return null;
    }

    public void ReturnStatsForNewlyCreatedCharacter(out int str, out int dex, out int cons, out int luc, out int wis, out string charName, out int skills, out string playerClass)
    {
        str = Str;
        dex = Dex;
        cons = Con;
        luc = Luc;
        wis = Wis;
        charName = characterNameText.text;
        playerClass = uICharacterSelectProfession.ReturnPlayerClass();
        // Skill points come from the class found by the name the profession selector returns.
        skills = ClassesManager.Instance.ReturnCharacterClass(playerClass).skillPointsBonus;
    }

    public void UpdateRemainingPoints(ResourcesEnum.AbilityType type, bool increase, int newValue)
    {
        // A minus click (increase true) returns a point to the pool and a plus click takes one
        // away; newValue is the row's already updated value.
        remainingPoints = (!increase) ? remainingPoints -= 1 : remainingPoints += 1;
        UpdateStats(type, newValue);
    }

    void UpdateStats(ResourcesEnum.AbilityType type, int newValue)
    {
        // The pool count is redrawn on every stat update, whatever the type.
        textPoints.text = remainingPoints.ToString();

        // Each ability writes its backing property, and only strength, constitution and wisdom
        // also update a displayed derived figure.
        switch (type)
        {
            case ResourcesEnum.AbilityType.Strength:
                weightText.text = PlayerFormulas.ReturnMaxWeight(newValue).ToString();
                Str = newValue;
                break;
            case ResourcesEnum.AbilityType.Constitution:
                int hp = PlayerFormulas.ReturnPlayerHP(newValue);
                hpText.text = hp.ToString();
                Con = newValue;

                int res = PlayerFormulas.ReturnPlayerResistance(newValue);

                // Every resistance label shows the same value, derived from constitution.
                foreach (var item in resistances)
                {
                    item.text = res.ToString();
                }

                break;
            case ResourcesEnum.AbilityType.Wisdom:
                int mp = PlayerFormulas.ReturnPlayerMP(newValue);
                mpText.text = mp.ToString();
                Wis = newValue;
                break;
            case ResourcesEnum.AbilityType.Dexterity:
                Dex = newValue;
                break;
            case ResourcesEnum.AbilityType.Luck:
                Luc = newValue;
                break;
        }

        // Raised after each update, including the five made on every profession change.
        PointsHaveChanged?.Invoke((remainingPoints == 0));
    }


    /// <summary>
    /// Updates both the stored stat and the matching row, leaving the pool unchanged.
    /// </summary>
    public void UpdateDebugStats(ResourcesEnum.AbilityType type, int newValue)
    {
        UpdateStats(type, newValue);
        ReturnUICharacterDistributePoints(type).UpdateStatWithDice(newValue);
    }

    /// <summary>
    /// Unlike the click overload, this sets the pool outright to the sum of all five class minimums
    /// plus the starting allowance, minus the points given. For example, minimums of 5 each and an
    /// allowance of 10 give 35, and spending 30 leaves 5. It redraws the text but raises no
    /// PointsHaveChanged.
    /// </summary>
    public void UpdateRemainingPoints(int pointSpentOnNPC)
    {
        ClassesManager.Instance.ReturnMinStatsRequirementForClass(SkillsManager.CurrentSelectedProfession, out int str, out int dex, out int cons, out int intel, out int luc);
        int startValue = ClassesManager.Instance.ReturnCharacterClass(SkillsManager.CurrentSelectedProfession).maxAbilityPointsStart;
        int total = str + dex + cons + intel + luc + startValue;

        remainingPoints = total - pointSpentOnNPC;
        textPoints.text = remainingPoints.ToString();
    }
    #endregion
}
