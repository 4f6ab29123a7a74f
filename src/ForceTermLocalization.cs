/*
 * Replaces the text of a TextMeshProUGUI on the same GameObject with a translation of the term
 * that label first showed, picking a database prefix or formatter from the inspector flags.
 * Enabling the component, each OnLocalizeEvent and, when opted in, a matching panel change all
 * start WaitForText. It waits for the label to have text, captures that text once as the term, and
 * calls LocalizeTerm only when the manager's language differs from the one last applied. Because
 * the term is kept after that first capture, later runs translate the original key, not the
 * already translated text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using static I2.Loc.LocalizationManager;

public class ForceTermLocalization : MonoBehaviour
{
    #region PROPERTIES AND VALUES

    [Tooltip("If true, will force the path inside the I2 database for the cinematics")]
    [SerializeField]
    private bool isCinematic = false;

    [SerializeField]
    [Tooltip("If true, will force the path inside the I2 database for the recipes")]
    private bool isRecipeLoc = false;

    [SerializeField]
    [Tooltip("If true, will force the path inside the I2 database for the keybindings")]
    private bool isKeyBindingsLoc = false;

    [SerializeField]
    [Tooltip("If true, will force the path inside the I2 database for the skills")]
    private bool isSkillsLoc = false;

    [SerializeField]
    [Tooltip("if True, the tutorial will be localized with the correct color for BOLD effects")]
    private bool isTutorial = false;

    [SerializeField]
    private bool shouldActivateOnPanelChangeCallback = false;

    [SerializeField]
    private UIPanelButtonSwitch.PanelType myPanelType;
    /// <summary>
    /// Set from outside before the first run to choose the term instead of reading it from the
    /// label.
    /// </summary>
    public string CurrentUsedTerm { get; set; } = string.Empty;

    /// <summary>
    /// Language last applied; clearing it makes the next WaitForText run translate again.
    /// </summary>
    public string CurrentLanguage { get; set; } = string.Empty;

    TextMeshProUGUI TextMeshProUGUI { get; set; }
    #endregion

    #region CLASS METHODS

    private void OnEnable()
    {
        // Removing before adding keeps repeated enables from subscribing the handler twice.
        OnLocalizeEvent -= OnLocalize;
        OnLocalizeEvent += OnLocalize;

        StartCoroutine(WaitForText());

        if (shouldActivateOnPanelChangeCallback == true)
        {
            UIMainWindow.PanelHasChanged += PanelHasChanged;
        }
    }

    private void OnDisable()
    {
        OnLocalizeEvent -= OnLocalize;

        if (shouldActivateOnPanelChangeCallback == true)
        {
            UIMainWindow.PanelHasChanged -= PanelHasChanged;
        }
    }

    private void OnLocalize()
    {
        StartCoroutine(WaitForText());
    }

    /// <summary>
    /// Ignores panels other than the configured one, and ignores changes while this component is
    /// inactive.
    /// </summary>
    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (myPanelType == panelType && isActiveAndEnabled)
        {
            StartCoroutine(WaitForText());
        }
    }

    private IEnumerator WaitForText()
    {
        if (TextMeshProUGUI == null)
        {
            TextMeshProUGUI = GetComponent<TextMeshProUGUI>();
        }

        // Waits frame by frame until something has written text into the label.
        while (string.IsNullOrEmpty(TextMeshProUGUI.text))
        {
            yield return null;
        }

        // Filled only once, so a label showing "Intro" keeps "Intro" as its term even after its
        // text becomes the translation.
        if (string.IsNullOrEmpty(CurrentUsedTerm))
        {
            CurrentUsedTerm = TextMeshProUGUI.text;
        }

        if (I2.Loc.LocalizationManager.CurrentLanguage != CurrentLanguage)
        {
            CurrentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;

            LocalizeTerm();
        }

        yield return null;
    }

    /// <summary>
    /// Flags are tested in order and the first true one wins, so with isCinematic and isSkillsLoc
    /// both set the key becomes "Cinematics/" plus the term. Recipes use the term as an item id for
    /// ResourceManager, tutorials translate the bare key and then add colour effects, and with no
    /// flag set the bare key is translated.
    /// </summary>
    private void LocalizeTerm()
    {
        if (isCinematic == true)
        {
            TextMeshProUGUI.text = GetTranslation("Cinematics/" + CurrentUsedTerm);
            return;
        }

        if (isRecipeLoc == true)
        {
            TextMeshProUGUI.text = ParamLocalizationManager.LocalizedQualityItem(ResourceManager.Instance.ReturnItemInstance(CurrentUsedTerm));
            
            return;
        }

        if (isKeyBindingsLoc == true)
        {
            TextMeshProUGUI.text = GetTranslation("ShortcutKeys/" + CurrentUsedTerm);
            return;
        }

        if (isSkillsLoc == true)
        {
            TextMeshProUGUI.text = GetTranslation("Skills/" + CurrentUsedTerm);
            return;
        }

        if (isTutorial == true)
        {
            string localizedTerm = GetTranslation(CurrentUsedTerm);
            TextMeshProUGUI.text = ParamLocalizationManager.SetColorEffectForTutorial(localizedTerm) ;
            return;
        }

        TextMeshProUGUI.text = GetTranslation(CurrentUsedTerm);
    }
    #endregion
}
