/*
 * Enables its Image when the relevant character has skill points available, and checks again on
 * level up, skill updates and character selection changes. As a panel, it reads the character
 * currently selected in PlayerManager; otherwise it reads the player of its UICharacterInGame.
 * Start waits until the characters exist before doing the first check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the level up feature displaying an image when we are available to buy some levels
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UILevelUp : MonoBehaviour
{

    [SerializeField]
    private UICharacterInGame UICharacterInGame;

    [SerializeField]
    private bool isUIPanel;

    private Image levelUpFeedback;

    private void OnEnable()
    {
        // Removing the handler before adding it keeps one subscription per event, even across
        // repeated enables.
        PlayerFormulas.PlayerLevelup -= PlayerFormulas_PlayerLevelup;
        PlayerManager.CharacterUpdateSkill -= PlayerFormulas_PlayerLevelup;
        UICharacterIconCreation.CharacterSelectionChanged -= PlayerFormulas_PlayerLevelup;

        PlayerFormulas.PlayerLevelup += PlayerFormulas_PlayerLevelup;
        PlayerManager.CharacterUpdateSkill += PlayerFormulas_PlayerLevelup;
        UICharacterIconCreation.CharacterSelectionChanged += PlayerFormulas_PlayerLevelup;

        levelUpFeedback = GetComponent<Image>();

        if (UICharacterInGame == null && !isUIPanel)
        {

            // The exception is thrown after subscribing, so the handler stays subscribed.
            throw new MissingReferenceException("The variable UICharacterInGame is not assigned!");
        }
    }


    private void OnDisable()
    {
        PlayerFormulas.PlayerLevelup -= PlayerFormulas_PlayerLevelup;
        PlayerManager.CharacterUpdateSkill -= PlayerFormulas_PlayerLevelup;
        UICharacterIconCreation.CharacterSelectionChanged -= PlayerFormulas_PlayerLevelup;
    }

    private IEnumerator Start()
    {
        // Polls once per frame until PlayerManager reports that the characters are created.
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }
        // Moving it to the last sibling draws the image above its siblings in the UI.
        transform.SetAsLastSibling();
        PlayerFormulas_PlayerLevelup();
    }

    private void PlayerFormulas_PlayerLevelup()
    {
        // activeSelf ignores inactive parents, so a hidden parent does not skip this check.
        if (!gameObject.activeSelf)
        {
            return;
        }

        transform.SetAsLastSibling();
        if (isUIPanel)
        {
            PlayerManager.Player player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
            if (player == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "PlayerManager.instance is not yet assigned!");
                return;
            }
            // Example: with 2 available points the feedback is shown; with 0 it is hidden.
            if (player.attributes.availableSkillPoints > 0)
            {
                levelUpFeedback.enabled = true;
            }
            else
            {
                levelUpFeedback.enabled = false;
            }
        }
        else
        {
            if (UICharacterInGame.MyPlayer.attributes.availableSkillPoints > 0)
            {
                levelUpFeedback.enabled = true;
            }
            else
            {
                levelUpFeedback.enabled = false;
            }
        }
    }
}
