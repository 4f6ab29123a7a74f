/*
 * Builds one key row per shortcut from a template at start and links each row to the matching
 * entry in the applied, modified and default shortcut lists. It reloads the rows from the applied
 * settings on cancel or from the defaults on revert, and reports whether any applied shortcut has
 * no key. When a row receives a key, it clears every other row already holding that key and
 * updates the key warning in the settings menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISettingsKeys : MonoBehaviour
{
    [SerializeField] private GameObject keyTemplate;

    private const string keypad = "Keypad";
    private const string alpha = "Alpha";

    public class ListOfShortcutKeys
    {
        public KeyCode keyCodeValue;
        public UISettingsKeySet uISettingsKeySet;
        public string keyCodeName;
    }

    private void OnEnable()
    {
        SettingsManager.SettingsHaveBeenCancelled -= CancelSettings;
        SettingsManager.SettingsHaveBeenCancelled += CancelSettings;
    }

    private void OnDisable()
    {
        SettingsManager.SettingsHaveBeenCancelled -= CancelSettings;
    }

    public void RevertSettingsToDefault ()
    {
        SettingsHaveBeenReverted(true);
    }

    public void CancelSettings ()
    {
        SettingsHaveBeenReverted(false);
    }

    private void SettingsHaveBeenReverted (bool isDefault)
    {
        List<SettingsManager.ShortCuts> shortcutKeys = SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault).shortcutKeys;

        for (int i = 0; i < shortcutKeys.Count; i++)
        {
            // Rows are refreshed here with keyChar text, while Start uses the KeyCode name
            // instead.
            shortcutKeys[i].uISettingsKeySet.SetKey(shortcutKeys[i].variableName, shortcutKeys[i].keyChar, this);
            shortcutKeys[i].uISettingsKeySet.SetDefaultColor();
        }
    }

    public bool ReturnIfUnassignedKey ()
    {
        List<SettingsManager.ShortCuts> shortcutKeys = SettingsManager.CurrentPlayerGlobalSettings.shortcutKeys;

        for (int i = 0; i < shortcutKeys.Count; i++)
        {
            if(string.IsNullOrEmpty(shortcutKeys[i].keyChar)) return true;
        }

        return false;
    }

    private void Start()
    {
        // All three lists are read with the same index, so they must hold the same shortcuts in
        // the same order, with at least as many entries as the applied list.
        List<SettingsManager.ShortCuts> shortcutKeys = SettingsManager.CurrentPlayerGlobalSettings.shortcutKeys;
        List<SettingsManager.ShortCuts> shortcutKeysModified = SettingsManager.ModifiedPlayerGlobalSettings.shortcutKeys;
        List<SettingsManager.ShortCuts> shortcutKeysDefault = SettingsManager.GameDefaultPlayerGlobalSettings.shortcutKeys;

        for (int i = 0; i < shortcutKeys.Count; i++)
        {
            GameObject key = Instantiate(keyTemplate, transform);
            key.name = shortcutKeys[i].variableName;

            // Number-row key names lose the Alpha prefix, so Alpha1 shows as 1.
            string textValue = ReturnNewName(shortcutKeys[i].currentKeyCodeValue);

            UISettingsKeySet uiKeySet = key.GetComponentInChildren<UISettingsKeySet>();
            uiKeySet.SetKey(shortcutKeys[i].variableName, textValue, this);

            shortcutKeys[i].uISettingsKeySet = uiKeySet;
            shortcutKeysModified[i].uISettingsKeySet = uiKeySet;
            shortcutKeysDefault[i].uISettingsKeySet = uiKeySet;
        }
    }

    private string ReturnNewName (int keyCodeValue)
    {
        return ((KeyCode)keyCodeValue).ToString().Replace(alpha, "");
    }

    public void CheckIfKeyIsDuplicated (UISettingsKeySet recentlyChangedKey, KeyCode newKeyCodeAdded)
    {
        List<SettingsManager.ShortCuts> shortcutKeys = SettingsManager.CurrentPlayerGlobalSettings.shortcutKeys;
        bool hasDuplicate = false;

        for (int i = 0; i < shortcutKeys.Count; i++)
        {
            if(shortcutKeys[i].uISettingsKeySet == null) continue;
            
            // Duplicates are found by comparing in-progress key codes, which includes keys set but
            // not yet applied; the row that just changed keeps its key.
            if(shortcutKeys[i].inProgressKeyCodeValue == (int)newKeyCodeAdded && shortcutKeys[i].uISettingsKeySet != recentlyChangedKey)
            {
                shortcutKeys[i].uISettingsKeySet.DeleteDuplicateKey();
                // Both the duplicate row and its settings entry are cleared.
                SettingsManager.Instance.UpdateKeyInProgress(shortcutKeys[i].variableName, KeyCode.None, string.Empty);
                hasDuplicate = true;
            }
            else
            {
                shortcutKeys[i].uISettingsKeySet.SetDefaultColor();
            }
        }

        // The warning shows only if this call found a duplicate.
        UISettingsMenu.Instance.UpdateWarningKeyMsg(hasDuplicate);
    }
}
