/*
 * Fades in corner images as characters lose health. VitalsHaveChanged runs on enable and on
 * position, vitals, save-reload and settings events. It walks
 * UICharacterInGamePosition.charactersPlayerOrder, sets each living character's image alpha from
 * its health fraction and clears the image of a dead one. It clears every image when the health UI
 * is turned off in settings or the whole team is dead. Disabling the component unsubscribes and
 * clears every image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterVitalsUIFeedback : MonoBehaviour
{
    /// <summary>
    /// Health fraction below which a character's image becomes visible; at or above it the alpha is
    /// 0.
    /// </summary>
    [SerializeField] float alphaPercentWarning = 0.5f;
    /// <summary>
    /// When true, VitalsHaveChanged returns at once and leaves every image alpha as it was.
    /// </summary>
    [Tooltip("Override the settings and force the vitals feeback to be visible when HP is low.")]
    [SerializeField] bool debugForceIgnoreVitalsFeedback = false;

    /// <summary>
    /// The index in this list is matched to a character's position, so the order must follow the
    /// tooltip and there must be an entry for each position used.
    /// </summary>
    [Tooltip("Top Left, Top Right, Bottom Left, Bottom Right")]
    public List<Image> imagesVitals = new List<Image>();

    private void OnEnable()
    {
        RemoveEvents();
        UICharacterInGamePosition.CharacterPositionUpdate += VitalsHaveChanged;
        PlayerFormulas.PlayerVitalsChanged += VitalsHaveChanged;
        SaveGameManager.SaveGameIsReloaded += VitalsHaveChanged;
        SettingsManager.SettingsChanged += VitalsHaveChanged;

        // Running once after subscribing shows the current state right away instead of waiting for
        // the next event.
        VitalsHaveChanged();
    }

    private void OnDisable()
    {
        RemoveEvents();
        // All alphas are cleared so no warning stays on screen while the component is off.
        ResetColors();
    }

    private void RemoveEvents()
    {
        SettingsManager.SettingsChanged -= VitalsHaveChanged;
        PlayerFormulas.PlayerVitalsChanged -= VitalsHaveChanged;
        SaveGameManager.SaveGameIsReloaded -= VitalsHaveChanged;
        UICharacterInGamePosition.CharacterPositionUpdate -= VitalsHaveChanged;
    }

    private void VitalsHaveChanged()
    {
        if (debugForceIgnoreVitalsFeedback)
        {
            return;
        }
        if (UICharacterInGamePosition.Instance == null)
        {
            return;
        }
        // Player has turned off character UI in game move on
        if (SettingsManager.Instance != null && SettingsManager.CurrentPlayerGlobalSettings.disableUIHealth)
        {
            ResetColors();
            return;
        }
        if (PlayerMovement.Instance != null && PlayerMovement.Instance.IsTeamDead)
        {
            ResetColors();
            return;
        }

        // An entry is handled only when its position equals its list index; otherwise it is
        // skipped and no image is touched for it on this pass.
        for (int pos = 0; pos < UICharacterInGamePosition.Instance.charactersPlayerOrder.Count; pos++)
        {
            if (UICharacterInGamePosition.Instance.charactersPlayerOrder[pos].position == pos)
            {
                if (UICharacterInGamePosition.Instance.charactersPlayerOrder[pos].player.IsPlayerDead)
                {
                    ResetColors(UICharacterInGamePosition.Instance.charactersPlayerOrder[pos].position);
                    continue;
                }
                else
                {
                    SetColor(UICharacterInGamePosition.Instance.charactersPlayerOrder[pos], imagesVitals[pos]);
                }
            }
        }

    }

    private void SetColor(UICharacterInGamePosition.CharacterPosition characterPosition, Image image)
    {
        // Dividing by a float keeps the fraction, so 35 of 100 gives 0.35. With maxHealth 0 and
        // currentHealth 0 or above, the result is infinity or NaN; both fail the test below, so
        // the alpha becomes 0.
        float healthPercent = characterPosition.player.attributes.currentHealth / (float)characterPosition.player.attributes.maxHealth;

        if (healthPercent < alphaPercentWarning)
        {
            // HP can range between 100% and 0%
            // We take the HP percent and remove it from 100%. ex: Current HP 35%, we make it = 65% for the text fade percentage.
            float percent = 1 - healthPercent;
            // Only alpha changes and the image's RGB is kept. At the default threshold of 0.5, the
            // alpha jumps from 0 to just above 0.5 when health drops below half, then reaches 1 at
            // 0 HP.
            image.color = new Color(image.color.r, image.color.g, image.color.b, percent);
        }
        else
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
        }
    }

    private void ResetColors()
    {
        for (int i = 0; i < imagesVitals.Count; i++)
        {
            imagesVitals[i].color = new Color(imagesVitals[i].color.r, imagesVitals[i].color.g, imagesVitals[i].color.b, 0f);
        }
    }

    /// <summary>
    /// Clears only the image at playerPos; a position outside the list matches no index and changes
    /// nothing.
    /// </summary>
    private void ResetColors(int playerPos)
    {
        for (int i = 0; i < imagesVitals.Count; i++)
        {
            if (playerPos == i)
            {
                imagesVitals[i].color = new Color(imagesVitals[i].color.r, imagesVitals[i].color.g, imagesVitals[i].color.b, 0f);
            }
        }
    }
}
