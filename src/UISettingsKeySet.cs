/*
 * Edits one shortcut key row. Clicking the row starts a capture, and OnGUI records the next key
 * press as a KeyCode and writes its name into the input field. OnValueChanged then stores that key
 * as the in-progress value in SettingsManager and asks UISettingsKeys to clear any other row that
 * uses the same key. Escape or deselecting ends the capture and restores the last value, and flags
 * skip the change callbacks caused by SetKey and OnDeselect writing to the field.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISettingsKeySet : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI playerKeyText;
    [SerializeField] private TextMeshProUGUI keyText;
    [SerializeField] private TMP_InputField inputField;

    private UISettingsKeys UISettingsKeys { get; set; }
    /// <summary>
    /// Points to this row during a capture and is null otherwise; the close menu checks it so that
    /// its key cancels the capture instead of closing the menu.
    /// </summary>
    public UISettingsKeySet TextFieldBehavior { get; private set; }
    
    private KeyCode EnteredKeyCode { get; set; }
    private bool IsNumPadKey {get; set;}
    private bool IsDeselectCalled { get; set; }
    private bool IsSetKey { get; set; }

    private string CurrentTextValue { get; set; } = string.Empty;
    private string VariableNameRef { get; set; }
    private const string keypadString = "Keypad";
    private const string numpadString = "Numpad";

    private void Start()
    {
        CurrentTextValue = inputField.text;
    }

    public void SetKey (string variableName, string valueText, UISettingsKeys uISettingsKeys)
    {
        this.IsSetKey = true;
        VariableNameRef = variableName;
        this.UISettingsKeys = uISettingsKeys;

        keyText.text = LocalizationManager.GetTranslation("ShortcutKeys/" + variableName);
        this.inputField.text = valueText;
        this.playerKeyText.text = valueText;

        gameObject.SetActive(true);
    }

    public void SetDefaultColor ()
    {
        if(!string.IsNullOrEmpty(this.playerKeyText.text))
        {
            // Rows with a key use the light title color; empty rows use the last warning color.
            keyText.color = UIColorTemplate.Instance.colorTextTitleLight;
        }
        else
        {
            keyText.color = UIColorTemplate.Instance.colorRangeWarning[UIColorTemplate.Instance.colorRangeWarning.Length - 1];            
        }        
    }

    public void DeleteDuplicateKey ()
    {
        inputField.text = "";
        playerKeyText.text = "";
        CurrentTextValue = "";
        keyText.color = UIColorTemplate.Instance.colorRangeWarning[UIColorTemplate.Instance.colorRangeWarning.Length - 1];
        SettingsManager.Instance.UpdateKeyInProgress(VariableNameRef, KeyCode.None, CurrentTextValue);
    }
 
    public void OnClick()
    {
        TextFieldBehavior = this;
        CurrentTextValue = inputField.text;
        // The empty text this produces is ignored by the empty check in OnValueChanged.
        inputField.text = "";
        playerKeyText.text = "";
    }
 
    public void OnValueChanged()
    {
        // Consumes the change event raised when OnDeselect or SetKey writes the field, so neither
        // write is treated as a newly entered key.
        if(IsDeselectCalled)
        {
            IsDeselectCalled = false;
            return;
        }

        if(IsSetKey)
        {
            IsSetKey = false;
            return;
        }

        if(string.IsNullOrEmpty(inputField.text)) return;

        // Only a key different from the one held before the capture marks the settings as changed.
        if(inputField.text != CurrentTextValue)
        {
            SettingsManager.Instance.SettingsHaveChanged(true);
        }

        if(IsNumPadKey)
        {
            playerKeyText.text = inputField.text;
            CurrentTextValue = playerKeyText.text;
            IsNumPadKey = false;
        }
        else
        {
            CurrentTextValue = inputField.text;
            playerKeyText.text = CurrentTextValue;
        }        

        SettingsManager.Instance.UpdateKeyInProgress(VariableNameRef, EnteredKeyCode, CurrentTextValue);
 
        UISettingsKeys.CheckIfKeyIsDuplicated(this, EnteredKeyCode);

        EventSystem eventSystem = EventSystem.current;
        // Clears the UI selection to end editing, but not while the event system is already
        // changing the selection.
        if (!eventSystem.alreadySelecting) 
        {
            eventSystem.SetSelectedGameObject(null);
        }
    }

    public void OnDeselect()
    {
        this.TextFieldBehavior = null;
        this.IsDeselectCalled = true;
        this.inputField.text = CurrentTextValue;
        this.playerKeyText.text = CurrentTextValue;
    }
    
    void OnGUI()
    {
        if(this.TextFieldBehavior != this) return;

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnDeselect();
            return;
        }

        Event e = Event.current;

        // OnGUI runs for several event types each frame; only key-down events carrying a real key
        // code are captured.
        if(e.type != EventType.KeyDown || e.keyCode == KeyCode.None) return;
 
        if(e.isKey)
        {            
            this.EnteredKeyCode = e.keyCode;
            inputField.text = e.keyCode.ToString();
            
            // Key names containing Keypad, such as Keypad5, mark a numpad key.
            if(e.keyCode.ToString().Contains(keypadString))
            {
                this.IsNumPadKey = true;
            }
            else
            {
                this.IsNumPadKey = false;
            }    
        }
    }
}
