using UnityEngine;

/// <summary>
/// Poses a party member at the camp. Full setup runs once per enable or after the slot is cleared; later calls only refresh the
/// visuals.
/// </summary>
[RequireComponent(typeof(Player3DCustomization))]
public class PlayerCustomizationFireCamp : MonoBehaviour
{
    [SerializeField, Tooltip("This is the character Gameobject child that we will enable / disable when no character to customize")]
    private GameObject character;
    private bool isFireCampSet;

    private void OnEnable()
    {
        isFireCampSet = false;
    }

    public void EnableCharacterSetup(PlayerManager.Player myPlayer)
    {
        // With no character to show, the model is hidden.
        if (myPlayer == null)
        {
            character.SetActive(false);
            isFireCampSet = false;
            return;
        }

        Player3DCustomization player3DCustomization = GetComponentInChildren<Player3DCustomization>(true);

        // A dead character is shown in its death state and never reaches the camp animation or the
        // set flag.
        if (myPlayer.IsPlayerDead)
        {
            if (player3DCustomization != null)
            {
                player3DCustomization.MyEditablePlayer = myPlayer;
                player3DCustomization.SetCharacterDeath(true);
            }

            return;
        }

        if (player3DCustomization != null)
        {
            if (!isFireCampSet)
            {
                player3DCustomization.MyEditablePlayer = myPlayer;
                player3DCustomization.Initialize();
            }

            player3DCustomization.RefreshCharacterVisualSetup(false);
        }

        // Everything below runs once per setup; OnEnable and a call with no character reset the flag.
        if (isFireCampSet) return;

        PlayerNPCFireCampAnimation playerNPCFireCampAnimation = GetComponentInChildren<PlayerNPCFireCampAnimation>(true);
        character.SetActive(true);

        if (playerNPCFireCampAnimation)
        {
            playerNPCFireCampAnimation.EnableAnimation();
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, $"No PlayerNPCFireCampAnimation component found!",
            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        isFireCampSet = true;
    }
}
