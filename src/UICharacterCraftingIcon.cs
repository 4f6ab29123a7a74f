/*
 * Keeps a character portrait in sync with the currently selected character, refreshing it once at
 * the end of the frame in which the component is enabled and again each time the selection-changed
 * event fires.
 */
using TMPro;
using UnityEngine;

public class UICharacterCraftingIcon : MonoBehaviour
{

    [SerializeField]
    private UICharacterPic uICharacterPic;
    [SerializeField]
    private TextMeshProUGUI craftingBonusTitle;
    [SerializeField]
    private TextMeshProUGUI craftingBonusSuccess;
    [SerializeField]
    private TextMeshProUGUI craftingBonusDesc;


    private void OnEnable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        // Unsubscribing first means a repeated OnEnable without a matching OnDisable still leaves
        // only one handler attached.
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        StartCoroutine(WaitAFrame());
    }

    private void OnDisable()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
    }

    /// <summary>
    /// Defers the first refresh to the end of the current frame instead of doing it inside
    /// OnEnable.
    /// </summary>
    System.Collections.IEnumerator WaitAFrame()
    {
        yield return new WaitForEndOfFrame();
        UpdatePicture();

    }
    private void CharacterSelectionChanged()
    {
        UpdatePicture();
    }

    private void UpdatePicture()
    {
        uICharacterPic.SetCharacterPic(PlayerManager.Instance.ReturnCurrentSelectedCharacter());
    }


}
