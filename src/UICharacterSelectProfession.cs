using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Profession selector cycling through the available classes with previous and next buttons. Other
/// code is told of changes through a static event.
/// </summary>
public class UICharacterSelectProfession : MonoBehaviour
{
    [SerializeField]
    private Button previous;
    [SerializeField]
    private Button next;
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private GameObject professionGroupName;

    private List<Classes.Class> PlayerClassList
    {
        get;set;
    } = new List<Classes.Class>();

    private int currentIndex;
    private int maxIndex;

    public delegate void OnProfessionSelectionChanged();
    public static event OnProfessionSelectionChanged ProfessionSelectionChanged;

    private void OnEnable()
    {
        // Listeners are added on each enable and all are removed on disable, so they never stack.
        previous.onClick.AddListener(delegate { OnPrevious(); });
        next.onClick.AddListener(delegate { OnNext(); });
    }

    private void OnDisable()
    {
        previous.onClick.RemoveAllListeners();
        next.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Initial Start
    /// </summary>
    private void Start()
    {
        // AddRange runs only once, in Start, so the list is not duplicated.
        PlayerClassList.AddRange(ClassesManager.Instance.ReturnAllAvailableCharacterClasses());

        maxIndex = PlayerClassList.Count - 1;
        SetText();
    }

    private void OnPrevious()
    {
        // Wraps around: stepping back from 0 goes to the last class.
        currentIndex--;

        if (currentIndex < 0)
        {
            currentIndex = maxIndex;
        }

        SetText();
    }

    private void OnNext()
    {
        // Wraps forward: stepping past maxIndex returns to 0.
        currentIndex++;

        if (currentIndex > maxIndex)
        {
            currentIndex = 0;
        }

        SetText();
    }

    private void SetText()
    {
        string className = PlayerClassList[currentIndex].ToString();
        // The group object is renamed after the class with a "Desc" suffix, for example
        // "WarriorDesc".
        professionGroupName.name = className + "Desc";
        // The localisation key is "Skills/" plus the enum name.
        text.text = I2.Loc.LocalizationManager.GetTranslation("Skills/"+className);

        SkillsManager.CurrentSelectedProfession = className;

        // Subscribers run after CurrentSelectedProfession is updated, so they read the new value.
        ProfessionSelectionChanged?.Invoke();
    }

    /// <summary>
    /// Return class based on set current index
    /// </summary>
    /// <returns></returns>
    public string ReturnPlayerClass()
    {
        return PlayerClassList[currentIndex].ToString();
    }

    public Classes.Class ReturnPlayerClassEnum()
    {
        return PlayerClassList[currentIndex];
    }

    /// <summary>
    /// Set the class based on generation process
    /// </summary>
    private void SetFromGeneration()
    {
        // Navigation wraps around, so both buttons stay interactable for any generated index.
        previous.interactable = true;
        next.interactable = true;
        SetText();
    }

    /// <summary>
    /// Return a random class and set the index based on that class
    /// </summary>
    /// <returns></returns>
    public string ReturnRandomClass()
    {
        // The exclusive max keeps the index within 0 to Count-1.
        currentIndex = Random.Range(0, PlayerClassList.Count);
        SetFromGeneration();

        return PlayerClassList[currentIndex].ToString();
    }

    /// <summary>
    /// Set an active UI generation character class
    /// </summary>
    /// <param name="playerClass"></param>
    public void SetDebugClass(Classes.Class playerClass)
    {
        // Find the index value of this class in this list
        for (int i = 0; i < PlayerClassList.Count; i++)
        {
            // If the class is not in the list, currentIndex keeps its previous value.
            if (PlayerClassList[i] == playerClass)
            {
                currentIndex = i;
                break;
            }
        }

        SetFromGeneration();
    }
}
