/*
 * A confirmation popup that names the character about to leave the team. Apply spawns that
 * character at the current drop location and closes the popup; Cancel, or the player starting to
 * move, just closes it. Team barks are switched off while the popup is enabled and switched back
 * on when it is destroyed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character Remove UI displayed a popup to enable the player to get more information about the character he wants to remove / drop in scene
/// </summary>
[RequireComponent(typeof(UIFade))]
public class UICharacterRemoveInformation : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateCharacterName right after instantiation and read by Spawn3DCharacter.
    /// </summary>
    [HideInInspector]
    public PlayerManager.Player         CurrentPlayer { get; set; }

    [SerializeField] private TextMeshProUGUI    characterTextName;
    [SerializeField] private Button             applyButton;
    [SerializeField] private Button             cancelButton;

    private Button[]                            Buttons { get; set; }
    private UIFade                              UIFade { get; set; }

    private void Start()
    {
        Buttons                 = GetComponentsInChildren<Button>(true);
        UIFade                  = GetComponent<UIFade>();

        if(cancelButton)
        {
            cancelButton.onClick.AddListener(delegate ()
            {
                DestroyMe();
            });
        }

        if (applyButton)
        {
            applyButton.onClick.AddListener(delegate ()
            {
                Spawn3DCharacter();
            });
        }
    }

    private void OnEnable()
    {
        PlayerMovement.PlayerIsMoving -= new PlayerMovement.OnPlayerStartMoving(PlayerIsMoving);
        PlayerMovement.PlayerIsMoving += new PlayerMovement.OnPlayerStartMoving(PlayerIsMoving);

        // Restored in OnDestroy rather than OnDisable, because closing ends in destruction through
        // the fade.
        PlayerMovement.Instance.CanTeamBarks = false;
    }

    private void OnDestroy()
    {
        PlayerMovement.PlayerIsMoving -= new PlayerMovement.OnPlayerStartMoving(PlayerIsMoving);

        PlayerMovement.Instance.CanTeamBarks = true;
    }

    private void PlayerIsMoving()
    {
        DestroyMe();
    }

    private void DestroyMe()
    {
        // Listeners are removed first so a second click during the fade-out cannot spawn or close
        // twice.
        cancelButton.onClick.RemoveAllListeners();
        applyButton.onClick.RemoveAllListeners();
        // With DestroyEndFade set, the fade-out ends by destroying the popup, which runs
        // OnDestroy.
        UIFade.DestroyEndFade = true;
        UIFade.Fade(false, this.gameObject);
    }

    public void UpdateCharacterName(PlayerManager.Player myPlayer)
    {
        CurrentPlayer                   = myPlayer;
        characterTextName.text          = CurrentPlayer.attributes.name;
    }

    /// <summary>
    /// Remove the character from the current team and spawn the remove character into the scene (NPC in world) + remove 2D character from current team
    /// </summary>
    private void Spawn3DCharacter()
    {
        //Spawn the 3d character
        if (PlayerManager.CurrentGOLocationRef != null)
        {
            PlayerLocation.PlayerLocationEnum currentLocation = PlayerLocation.PlayerLocationEnum.None;
            bool ischarInWorld = true;
            // CampFire and Village pass through as the spawn location and count as in-world; None
            // and Resurrection are passed on but not counted; any other value spawns with None
            // while still counted. Example: Village spawns with Village and updates the
            // achievement.
            switch (PlayerManager.PlayerCurrentLocation)
            {
                case PlayerLocation.PlayerLocationEnum.CampFire:
                    currentLocation = PlayerLocation.PlayerLocationEnum.CampFire;
                    break;
                case PlayerLocation.PlayerLocationEnum.Village:
                    currentLocation = PlayerLocation.PlayerLocationEnum.Village;
                    break;
                case PlayerLocation.PlayerLocationEnum.None:
                    currentLocation = PlayerLocation.PlayerLocationEnum.None;
                    ischarInWorld = false;
                    break;
                case PlayerLocation.PlayerLocationEnum.Resurrection:
                    currentLocation = PlayerLocation.PlayerLocationEnum.Resurrection;
                    ischarInWorld = false;
                    break;
                default:
                    break;
            }

            if(ischarInWorld)
            { 
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.NPCRemoveGroup);
            }

            // Uses the last entry of CurrentGOLocationRef, the same NPCDropLocation whose capacity
            // UICharacterRemove checked.
            PlayerManager.CurrentGOLocationRef[PlayerManager.CurrentGOLocationRef.Count - 1].GetComponent<NPCDropLocation>().SpawnCharacterAtPosition(CurrentPlayer, false, currentLocation);
        }

        // Closes the popup even when CurrentGOLocationRef is null and nothing was spawned.
        DestroyMe();
    }
}
