/*
 * Turns placeholder tokens such as "{[MVTKEYS]}" in a TextMeshProUGUI description into bold,
 * coloured names of the keys currently bound in InputsList. On enable, or when ForceKeyBinding is
 * called, a coroutine waits for the text to be non-empty and for the end of the frame. It then
 * checks every KeyOverrides value and replaces that value's braced token. ReturnReplaceSegment
 * builds the token, AddColorizedInputForTutorial maps the value to its key names, and
 * ReturnKeyFromEnum wraps those names in rich-text tags.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class KeyBindingsOverride : MonoBehaviour
{
    #region PROPERTIES AND VALUES
    [SerializeField]
    private TextMeshProUGUI textDesc;

    /// <summary>
    /// Member names become the token text through ToString, so renaming a member changes the token
    /// that localized text must contain.
    /// </summary>
    public enum KeyOverrides
    {
        MVTKEYS,
        ROTKEYS,
        WORLDMAPKEYS,
        JOURNALKEYS,
        QUESTLOGKEYS,
        INVENTORYKEYS,
        SPELLKEYS,
        CRAFTINGKEYS,
        BANKKEYS
    }

    [Tooltip("We only force the key update when we display the tutorial toasts")]
    public bool forceOverrideUpdate = false;
    #endregion

    #region CLASS METHODS

    private void OnEnable()
    {
        StartCoroutine(WaitAFrame());
    }

    /// <summary>
    /// Lets other code rerun the replacement, for example after it has put new text into the
    /// description.
    /// </summary>
    public void ForceKeyBinding()
    {
        StartCoroutine(WaitAFrame());
    }

    private IEnumerator WaitAFrame()
    {
        while (string.IsNullOrEmpty(textDesc.text))
        {
            yield return null;
        }
        // Waiting until the end of the frame lets writes made to the text later in the same frame
        // land before the scan.
        yield return new WaitForEndOfFrame();

        // Contains looks for the bare name but Replace needs the braces, so a bare "MVTKEYS" is
        // left untouched. A replaced token no longer appears in the text, so running again changes
        // nothing. For "Press {[WORLDMAPKEYS]}", the result is "Press " followed by the map key's
        // string form wrapped in the bold colour tags.
        if (textDesc.text.Contains(KeyOverrides.MVTKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.MVTKEYS), ReturnKeyFromEnum(KeyOverrides.MVTKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.ROTKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.ROTKEYS), ReturnKeyFromEnum(KeyOverrides.ROTKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.WORLDMAPKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.WORLDMAPKEYS), ReturnKeyFromEnum(KeyOverrides.WORLDMAPKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.QUESTLOGKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.QUESTLOGKEYS), ReturnKeyFromEnum(KeyOverrides.QUESTLOGKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.JOURNALKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.JOURNALKEYS), ReturnKeyFromEnum(KeyOverrides.JOURNALKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.INVENTORYKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.INVENTORYKEYS), ReturnKeyFromEnum(KeyOverrides.INVENTORYKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.CRAFTINGKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.CRAFTINGKEYS), ReturnKeyFromEnum(KeyOverrides.CRAFTINGKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.SPELLKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.SPELLKEYS), ReturnKeyFromEnum(KeyOverrides.SPELLKEYS));
        }

        if (textDesc.text.Contains(KeyOverrides.BANKKEYS.ToString()))
        {
            textDesc.text = textDesc.text.Replace(ReturnReplaceSegment(KeyOverrides.BANKKEYS), ReturnKeyFromEnum(KeyOverrides.BANKKEYS));
        }

    }

    private string ReturnReplaceSegment(KeyOverrides overrideSegment)
    {
        return "{[" + overrideSegment.ToString() + "]}";
    }

    private string ReturnKeyFromEnum(KeyOverrides key)
    {
        // The colour comes from the UIColorTemplate singleton's tutorial bold colour, read again
        // on every call.
        var hexValue = UIColorTemplate.Instance.colorTextTutorialBoldContent.ToHexString();
        var start = "<b><color=#" + hexValue + ">";
        var end = "</b></color>";

        return start + AddColorizedInputForTutorial(key) + end;
    }

    private string AddColorizedInputForTutorial(KeyOverrides key)
    {
        switch (key)
        {
            case KeyOverrides.MVTKEYS:
                // Movement keys are joined with commas and no spaces, in the order forward, strafe
                // left, backward, strafe right.
                return InputsList.kbInputMoveForward.ToString() + ","
                + InputsList.kbInputStrafeLeft.ToString() + ","
                + InputsList.kbInputMoveBackward.ToString() + ","
                + InputsList.kbInputStrafeRight.ToString();

            case KeyOverrides.ROTKEYS:
                return InputsList.kbInputTurnLeft.ToString() + ","
                + InputsList.kbInputTurnRight.ToString();

            case KeyOverrides.WORLDMAPKEYS:
                return InputsList.kbInputMap.ToString();

            case KeyOverrides.CRAFTINGKEYS:
                return InputsList.kbInputCrafting.ToString();

            case KeyOverrides.INVENTORYKEYS:
                return InputsList.kbInputInventory.ToString();

            case KeyOverrides.JOURNALKEYS:
                return InputsList.kbInputJournalLog.ToString();

            case KeyOverrides.QUESTLOGKEYS:
                return InputsList.kbInputQuestLog.ToString();

            case KeyOverrides.SPELLKEYS:
                return InputsList.kbInputSpells.ToString();

            case KeyOverrides.BANKKEYS:
                return InputsList.kbInputBank.ToString();

            // Reached only for values outside the enum, and produces empty bold colour tags.
            default:
                return string.Empty;
        }
    }
    #endregion
}
