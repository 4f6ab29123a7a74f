using UnityEngine;
using UnityEngine.UI;
using System;
using System.Reflection;
using System.Collections.Generic;
using TMPro;
using System.Linq;

/// <summary>
/// This is the console that will allow us to type the different methods
///
/// The way it works is:
/// - we type something
/// - for every new character typed we keep track of it up until typing enter, which will set the text
///
/// this also means that the method will need to be public in the first place
/// </summary>
public class ConsoleCommandUI : ConsoleCommands
{
    public static bool IsConsoleCommandOpened { get; set; }

    [SerializeField]
    public List<string> words = new List<string>();    //<--- must have this sorted in alphabetical order
    [SerializeField]
    public List<GameObject> textWords = new List<GameObject>();

    private string currentCommand;
    private string[] currentCommandParams;



    [SerializeField]
    InputField inputField;

    [SerializeField]
    GameObject console;

    [SerializeField]
    GameObject contentList;

    [SerializeField]
    [Tooltip("The text used to list all the methods")]
    TextMeshProUGUI textMesh;

    //The used words
    [SerializeField]
    public List<string> usedWords = new List<string>();

    [SerializeField]
    Text textHelper;

    int currentUsedWordsIndex;
    private string oldString = ""; //used to see if the passed string is bigger than the one before, so that we can do magic
    private string currentString = "";

    public Text textAutocomplete;
    private void OnEnable()
    {
        inputField.ActivateInputField();

        if (string.IsNullOrEmpty(currentString))
        {
            ClearText();
            SpawnMethodLabelHelper(words);
        }


    }

    void Awake()
    {
        debugMethods = FindAnyObjectByType<DebugMethods>();
        // Only the public instance methods declared directly on ConsoleCommands (the commands) are
        // listed, so inherited methods never show up as suggestions.
        foreach (MethodInfo method in Type.GetType("ConsoleCommands").GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance))
        {
            words.Add(method.Name);
        }

        // The list must stay sorted for Tab and the arrow keys to walk suggestions in alphabetical
        // order.
        words.Sort();

    }

    public void OnValueChanged()
    {
        UpdateStrings();
    }

    void UpdateInputField()
    {
        // An index equal to words.Count is left as is on purpose: the field keeps its text instead
        // of showing a word.
        if (currentUsedWordsIndex < words.Count && currentUsedWordsIndex >= 0)
        {
            inputField.text = words[currentUsedWordsIndex];
            textHelper.text = ReturnMethodParamArray(words[currentUsedWordsIndex]);
        }

        UpdateStrings();

    }

    void UpdateStrings()
    {
        currentString = inputField.text;
        currentCommand = inputField.text;
    }

    public void OnEndEdit()
    {
        // Runs on any end-edit, so the command fires only when Enter or keypad Enter caused it,
        // not when focus is lost.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            string[] sliced = currentCommand.Split(' ');
            // "give 5 gold" becomes ["5", "gold"]; a bare "heal" gives an empty array, which
            // Invoke accepts for a method without parameters.
            currentCommandParams = new string[sliced.Length - 1]; //minus 1 because we don't include the command itself

            int nb = 0;
            foreach (string item in sliced)
            {
                if (nb > 0)
                {
                    currentCommandParams[nb - 1] = item;
                }
                nb++;
            }

            // With one word currentCommand is already the whole text, so it only needs trimming
            // when parameters follow.
            if (sliced.Length > 1)
                currentCommand = sliced[0];

            TriggerCommand(currentCommand);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Quote))
        {
            // The quote key toggles the console; the static flag lets other systems ignore input
            // while it is open.
            console.SetActive(!console.activeSelf);
            IsConsoleCommandOpened = console.activeSelf;
            // The spawned labels are destroyed here and rebuilt for the current text when the console opens.
            ClearText();
            textMesh.gameObject.SetActive(false);
            if (console.activeSelf)
            {
                //select the input field so that it has the focus
                inputField.Select();
                SpawnMethodLabelHelper(words.FindAll(w => w.ToLower().StartsWith(inputField.text.ToLower())));

            }
        }


        if (console.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (words.Count > 0)
                {
                    currentUsedWordsIndex = ReturnCurrentUsedWordsIndex();
                    UpdateInputField();
                }
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                if ((currentUsedWordsIndex + 1) < words.Count)
                {
                    currentUsedWordsIndex = currentUsedWordsIndex + 1;
                }
                else
                {
                    // Stepping past the last word parks the index at Count so UpdateInputField
                    // leaves the field unchanged.
                    currentUsedWordsIndex = words.Count; //this will mean we just clear the input field
                }

                UpdateInputField();
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (currentUsedWordsIndex > 0)
                {
                    currentUsedWordsIndex = currentUsedWordsIndex - 1;
                }
                else
                {
                    currentUsedWordsIndex = 0;
                }

                UpdateInputField();
            }
        }


        if (console.activeSelf)
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {

                //if adding value
                if (inputField.text.Length > oldString.Length)
                {
                    // oldString lags one frame behind the field, so a length change is seen once
                    // and the suggestion list is rebuilt once per edit.
                    oldString = currentString;

                    //find all the texts starting with the current string to unveil them
                    List<string> found = words.FindAll(w => w.ToLower().StartsWith(inputField.text.ToLower()));
                    ClearText();
                    SpawnMethodLabelHelper(found);
                }
                //if removing value
                else if (inputField.text.Length < oldString.Length)
                {
                    oldString = currentString;

                    List<string> found = words.FindAll(w => w.ToLower().StartsWith(inputField.text.ToLower()));
                    ClearText();
                    SpawnMethodLabelHelper(found);

                    // Returns early after a deletion so nothing else in this frame runs against
                    // the shorter text.
                    return;
                }
            }
            else if (string.IsNullOrEmpty(inputField.text))
            {
                // Refills the full list only when the field has just become empty, not every frame
                // it stays empty.
                if (oldString != currentString)
                {
                    ClearText();
                    SpawnMethodLabelHelper(words);
                }

            }
        }
    }




    //necessary on awake or OnEnable - will be used every time we change words discrepencies
    void SpawnMethodLabelHelper(List<string> found)
    {
        if (found.Count > 0)
        {
            for (int i = 0; i < found.Count; i++)
            {
                TextMeshProUGUI newGo = Instantiate(textMesh);
                newGo.gameObject.SetActive(true);
                newGo.GetComponent<TextMeshProUGUI>().text = found[i];
                newGo.transform.SetParent(contentList.transform);
                textWords.Add(newGo.gameObject);
                // Reparenting under a layout group can rescale the copy, so scale is forced back
                // to 1.
                newGo.rectTransform.localScale = new Vector3(1, 1, 1);

                // Parameter names are shown only when exactly one command matches; with several
                // matches the helper is blank.
                if (found.Count == 1)
                {
                    textHelper.text = ReturnMethodParamArray(found[i]);
                }
                else
                {
                    textHelper.text = "";
                }
            }
        }
    }

    void ClearText()
    {
        if (textWords.Count > 0)
        {
            for (int i = 0; i < textWords.Count; i++)
            {
                // Destroy is deferred to the end of the frame, so the old labels still exist until
                // then.
                Destroy(textWords[i]);
            }
        }

        textWords.Clear();
    }

    void DebugKeys()
    {
        foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(keyCode))
            {
                Debug.Log("KeyCode down: " + keyCode);
            }
        }
    }



    /// <summary>
    /// ConsoleCommands is searched before DebugMethods, so a name on both runs the ConsoleCommands
    /// one.
    /// </summary>
    public void TriggerCommand(string text)
    {
        Type type;
        var method = ReturnTheCurrentMethodInfo(text, out type, currentCommandParams.Length);

        //performing the method by our parameters, each converted to its parameter's type; optional parameters left out take their default
        method?.Invoke(FindAnyObjectByType(type), method.GetParameters().Select((p, i) => i >= currentCommandParams.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, currentCommandParams[i], true) : Convert.ChangeType(currentCommandParams[i], p.ParameterType)).ToArray());

        //reset
        inputField.text = "";

        // Each distinct command text is kept once in the history.
        if (!usedWords.Contains(text))
        {
            usedWords.Add(text);
        }

        ClearText();

        inputField.ActivateInputField();

        /*New Input System Fix*/
        inputField.Select();

    }

    /// <summary>
    /// Returns the position in the full sorted list of the first word starting with the typed text,
    /// or 0 when nothing matches.
    /// </summary>
    int ReturnCurrentUsedWordsIndex()
    {
        List<string> found = words.FindAll(w => w.ToLower().StartsWith(inputField.text.ToLower()));

        if (found.Count < 1)
        {
            return 0;
        }

        for (int i = 0; i < words.Count; i++)
        {
            if (words[i] == found[0])
                return i;
        }

        return 0;
    }

    /// <summary>
    /// Returns the parameter names joined by spaces, e.g. "amount type ".
    /// </summary>
    string ReturnMethodParamArray(string text)
    {
        Type type;
        var method = ReturnTheCurrentMethodInfo(text, out type);

        ParameterInfo[] parami = method.GetParameters();
        string textToDisplay = "";
        foreach (var item in parami)
        {
            textToDisplay += item.Name + " ";
        }

        return textToDisplay;
      
    }

    /// <summary>
    /// Of a command's public overloads, returns the first that takes argCount words (its optional
    /// parameters may be left out); with no count, the first of them.
    /// </summary>
    MethodInfo ReturnTheCurrentMethodInfo(string text, out Type currentType, int argCount = -1)
    {
        Func<Type, MethodInfo> find = t => t.GetMethods().FirstOrDefault(m => m.Name == text && (argCount < 0
            || (argCount <= m.GetParameters().Length && argCount >= m.GetParameters().Count(p => !p.IsOptional))));
        var method = find(typeof(ConsoleCommands));
        currentType = typeof(ConsoleCommands);

        if (method == null)
        {

            //search other class for methods
            method = find(typeof(DebugMethods));
            currentType = typeof(DebugMethods);
        }

        return method;
    }
}
