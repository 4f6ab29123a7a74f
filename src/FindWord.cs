using System; 
using System.Linq;
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine; 
using UnityEngine.UI; 
using TMPro; 
using UnityEngine.SceneManagement; 
using UnityEngine.EventSystems;

/// <summary>
/// Base class that holds the shared puzzle state; setting IsPuzzleCompleted to any end state raises
/// the static PuzzleCompleted event.
/// </summary>
public class FindWord : Puzzles
{
    [Header("The difficulty selects the nb of letters the player will have to find.")]
    public DifficultyLevel findWordDifficulty;

    [Header("Variables for the puzzle GUI")]
    [SerializeField]
    private TextMeshProUGUI         accessCode = null; //The text that's indicate if the player was successful or not.
    [SerializeField]
    private GameObject              wordInstanceButton = null; //The button to get the word in the first row.
    [SerializeField]
    private GameObject              parentWord         = null; //The parent where all the button for the first row will be placed.
    [SerializeField]
    private GameObject              parentLetter       = null; //The parent where all the button for the second row will be placed.
    [SerializeField]
    private GameObject              letterInstanceButton = null; //The button to instantiate for the second row.

    [SerializeField]
    private TextMeshProUGUI         timerTextMinSec = null; //The timer showing the time.
    [SerializeField]
    private TextMeshProUGUI         timerTextMillliSec = null; //The timer showing the time.

    [SerializeField]
    private int[] difficultyTimer = { 60, 45, 30 };

    [Header("Buttons")]
    [SerializeField]
    private Button exitButton = null; //The exit button
    [SerializeField]
    private Button forceHackButton = null; //The force hack button

    string[] sciFiWordList = new[]     {
        "Alien", "Invaders", "Android", "Beam", "Blaster", "Credit", "Cyberspace", "Force Field", "Generation",
            "Ship",  "Teleportation", "Hive", "Mind"
     };

     [SerializeField]
     [Header("This is the ratio for the letters to disappear for a specific length")]
     private int hiddenRatioLetters = 4;

    private float maxTimeForPuzzle; //The max time for this puzzle.
    private string selectedWord = string.Empty; //The word we selected for the player to find.

    /// <summary>
    /// Each word slot maps to 1 when it holds a letter and 0 when it is empty, whether it started
    /// shown or hidden.
    /// </summary>
    public Dictionary<GameObject, int> WordToComplete { get; set; } //The key is the position and the int is the letter inside : 1 when complete, 0 when empty.
    public Dictionary<GameObject, int> LettersAvailable { get; set; } //The GameObject is the parent of the letter.
    public Dictionary<GameObject, GameObject> CurrentLetterWithParent { get; set; } //The key is the letter, the value its current parent.

    /// <summary>
    /// Get the first empty slot of the desired dictionnary.
    /// </summary>
    /// <param name="dict">The dictionary to iterate. This dictionary is either the WordToComplete or LettersAvailable</param>
    /// <returns>Return the first element containing 0.</returns>
    public KeyValuePair<GameObject, int> ReturnFirstEmptySlot(Dictionary<GameObject, int> dict)
    {
        foreach (KeyValuePair<GameObject, int> element in dict)
        {
            if (element.Value == 0)
            {
                return element;
            }
        }

        return new KeyValuePair<GameObject, int>();
    }

    /// <summary>
    /// Called when the script is enable.
    /// </summary>
    void OnEnable()
    {
        // The index is drawn before the list is upper-cased, which is fine only because
        // upper-casing keeps the length and the order.
        int randomWordIndex = UnityEngine.Random.Range(0, sciFiWordList.Length);
        //Set the timer.
        if(Enum.GetNames(typeof(DifficultyLevel)).Length != difficultyTimer.Length)
        {
            maxTimeForPuzzle = 60f;
            Debug.LogWarning("The difficulty settings are different from the timer array. Using default value.");
        }
        else
        {
            maxTimeForPuzzle = difficultyTimer[(int)findWordDifficulty];
        }

        timerTextMinSec.text = maxTimeForPuzzle.ToString();

        // The word is upper-cased here so that ValidateWord compares it against the upper-case
        // letters shown on the buttons.
        sciFiWordList = sciFiWordList.Select(s => s.ToUpper()).ToArray();

        selectedWord = sciFiWordList[randomWordIndex];
        //Make a list from the selected word.
        List<string> wordSplitted = CreateListFromString(selectedWord);
        // Hidden positions come back as null; they become empty slots that the player must fill.
        wordSplitted = RemoveLettersFromString(wordSplitted);

        // The whole word is shuffled, including letters that are already shown, so the pool holds
        // more letters than there are empty slots.
        string shuffledString = ShuffleString(selectedWord);

        // Destroy only takes effect at the end of the frame, so old children still count in
        // childCount while the new ones are added.
        ClearWord();

        WordToComplete = new Dictionary<GameObject, int>();
        LettersAvailable = new Dictionary<GameObject, int>();
        CurrentLetterWithParent = new Dictionary<GameObject, GameObject>();
        
        for(int i = 0; i < wordSplitted.Count; i++)
        {
            GameObject wordSlot = Instantiate(wordInstanceButton, this.transform.position, this.transform.rotation, parentWord.transform);
            wordSlot.name += i.ToString();

            // A slot that keeps its letter is marked full (1); a hidden slot loses its letter
            // child and is marked empty (0).
            if(wordSplitted[i] != null)
            {
                WordToComplete.Add(wordSlot, 1);
                wordSlot.GetComponentInChildren<TextMeshProUGUI>().text = wordSplitted[i];
            }
            else
            {
                WordToComplete.Add(wordSlot, 0);
                Destroy(wordSlot.transform.GetChild(0).gameObject);
            }
        }

        int index = 0;

        foreach(char letter in shuffledString)
        {
            GameObject letterGO = Instantiate(letterInstanceButton, this.transform.position, this.transform.rotation, parentLetter.transform);
            letterGO.GetComponentInChildren<TextMeshProUGUI>().text = letter.ToString();
            letterGO.name += index.ToString();


            LettersAvailable.Add(letterGO, 1);
            // Keys are the letter children, not the buttons, because QuickSetLetterPosition looks
            // itself up by its own GameObject.
            CurrentLetterWithParent.Add(letterGO.transform.GetChild(0).gameObject, letterGO); //The letter, the parent
            letterGO.GetComponentInChildren<QuickSetLetterPosition>().FindWord = this;
            index++;
        }

        IsPuzzleCompleted = PuzzleState.InProgress;

        // The listeners are removed in OnDisable, so each time the puzzle is enabled they are
        // added once and not piled up.
        exitButton.onClick.AddListener(delegate { Exit(); });
        forceHackButton.onClick.AddListener(delegate { ForceHack(); });

        StartCoroutine(UpdateTime());
    }

    /// <summary>
    /// Call when the script is disable.
    /// </summary>
    void OnDisable()
    {
        exitButton.onClick.RemoveAllListeners();
        forceHackButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Exit the puzzle
    /// </summary>
    void Exit()
    {
        IsPuzzleCompleted = PuzzleState.Cancelled;
    }

    void ForceHack()
    {
        IsPuzzleCompleted = PuzzleState.ForceBrute;
    }

    /// <summary>
    /// Clear the word in the UI.
    /// </summary>
    void ClearWord()
    {
        for (int i = 0; i < parentWord.transform.childCount; i++)
        {
            Destroy(parentWord.transform.GetChild(i).gameObject);
        }

        for(int i = 0; i < parentLetter.transform.childCount; i++)
        {
            Destroy(parentLetter.transform.GetChild(i).gameObject);
        }
    }


    /// <summary>
    /// A coroutine to udpate time.
    /// </summary>
    IEnumerator UpdateTime()
    {
        while (maxTimeForPuzzle > 0f)
        {
            // The timer is clamped at zero so the display never shows a negative time before the
            // loop ends.
            if(maxTimeForPuzzle - Time.deltaTime < 0f)
            {
                maxTimeForPuzzle = 0f;
            }
            else
            {
                maxTimeForPuzzle -= Time.deltaTime;
            }

                
            UpdateLevelTimer(maxTimeForPuzzle);

            yield return null;
        }

        // This is reached only when the time runs out; a solved word stops the coroutine first.
        PuzzleHasFailed();
    }

    /// <summary>
    /// Called when the puzzle has failed. Failed mean time's up.
    /// </summary>
    void PuzzleHasFailed()
    {
        StopAllCoroutines();

        if (IsPuzzleCompleted == PuzzleState.InProgress)
        {
            IsPuzzleCompleted = PuzzleState.Failed;        
        }

        UpdateMessage();
    }

    /// <summary>
    /// Update the level timer.
    /// </summary>
    /// <param name="totalSeconds">The remaining number of seconds.</param>
    public void UpdateLevelTimer(float totalSeconds)
    {
        int minute = Mathf.FloorToInt(totalSeconds / 60);
        // Rounding can give 60 (for example 59.6 s becomes 60), so the carry below turns it into
        // one more minute and 00 seconds.
        int seconds = Mathf.RoundToInt(totalSeconds % 60);
        // For example, 12.345 s gives 345 ms.
        float ms = (totalSeconds * 1000) % 1000;

        if (seconds == 60)
        {
            seconds = 0;
            minute += 1;
        }

        timerTextMinSec.text = minute.ToString("00") + ":" + seconds.ToString("00");
        timerTextMillliSec.text = ":" + ms.ToString("000");
    }

    /// <summary>
    /// Shuffle the string in parameters.
    /// </summary>
    /// <param name="s">The string to shuffle.</param>
    /// <returns>Returns the input string shuffled randomly.</returns>
    string ShuffleString(string s)
    {
        List<string> shuffledList = CreateListFromString(s);

        string finalString = string.Empty;

        shuffledList = shuffledList.OrderBy(x => UnityEngine.Random.value).ToList();

        for (int i = 0; i < shuffledList.Count; i++)
        {
            finalString +=  shuffledList[i];
        }

        return finalString;
    }

    /// <summary>
    /// Create a string a character
    /// </summary>
    /// <param name="s">The string</param>
    /// <returns>The list of chars as string.</returns>
    List<string> CreateListFromString(string s)
    {
        List<string> chars = new List<string>();

        foreach (char c in s)
        {
            chars.Add(c.ToString());
        }

        return chars;
    }

    /// <summary>
    /// Remove letters from a list of string.
    /// </summary>
    /// <param name="list">The list of string.</param>
    /// <returns>The list with removal string. Removal string is equal to null.</returns>
    List<string> RemoveLettersFromString(List<string> list)
    {
        // For example, with a ratio of 4, a 10-letter word gives 10 / 4 = 2, and words under 4
        // letters give 0, which is raised to 1.
        int ratio = list.Count / hiddenRatioLetters;
        
        if(ratio == 0)
        {
            ratio = 1;
        }

        // This runs Count - ratio random picks, and a pick can land on a position already nulled,
        // so more than ratio letters may stay visible.
        for (int i = 0; i < list.Count - ratio; i++)
        {
            list[UnityEngine.Random.Range(0, list.Count)] = null;
        }

        return list;
    }

    /// <summary>
    /// Validate the word written by the player
    /// </summary>
    public void ValidateWord()
    {
        // Hidden slots have no text child, so the word only matches once every empty slot holds a
        // letter.
        TextMeshProUGUI[] parents = parentWord.GetComponentsInChildren<TextMeshProUGUI>();
        string currentWordInGame = string.Empty;

        foreach(TextMeshProUGUI text in parents)
        {
            currentWordInGame += text.text;
        }

        // The state only changes while the puzzle is in progress, so an exit or force hack earlier
        // on is not overwritten.
        if(currentWordInGame == selectedWord)
        {
            StopAllCoroutines();

            if (IsPuzzleCompleted == PuzzleState.InProgress)
            {
                IsPuzzleCompleted = PuzzleState.Completed;       
            }

            UpdateMessage();
        }
    }

    /// <summary>
    /// Update the message.
    /// </summary>
    void UpdateMessage()
    {
        // Cancelled and ForceBrute leave the message unchanged.
        switch (IsPuzzleCompleted)
        {
            case PuzzleState.Failed:
                accessCode.text = "Access Refused!";
                break;

            case PuzzleState.Completed:
                accessCode.text = "Access Granted!";
                break;
        }    
    }
}
