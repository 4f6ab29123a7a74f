using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component assigns the current player's portrait picture to the UI Image component found on the GameObject this script is attached to.
/// </summary>
/// <remarks>
/// The script requires that an instance of PlayerManager is available during the OnEnable() method.
/// If the Image component is not assigned, the script retrieves it; if it or the PlayerManager instance is missing, the method exits early.
/// It ensures that the player's portrait is dynamically updated through the UI Image's sprite property.
/// </remarks>
public class QuestPlayerPictureAssign : MonoBehaviour
{
    private Image playerPic = default;

    private void OnEnable()
    {
        if (playerPic == null)
        {
            playerPic = GetComponent<Image>();
        }

        // Exits quietly when there is no player manager or no Image, leaving the sprite as it is.
        if (PlayerManager.Instance == null || playerPic == null) return;

        var player = PlayerManager.Instance.ReturnCharacterPlayer();

        if (player == null) return;

        playerPic.sprite = player.attributes.SpriteImage;

    }
}
