/*
 * Spawns and dresses an NPC's body from a player record. SetCharacter generates a random character
 * when none is given, then gets or instantiates the body object for the location. It points the
 * quest controller, dialogue actor and return group at this NPC's player, then activates the body
 * and applies the player's look to it. Finally it turns the body toward an optional target and
 * moves the name label onto it. CurrentPlayer must be set before the helper runs, because the
 * helper reads the player's name and portrait.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using static PlayerLocation;


public class PlayerNPC : MonoBehaviour
{
    [SerializeField] private GameObject playerPrefabFireCamp;
    [SerializeField] private GameObject playerPrefabVillage;
    [SerializeField] private GameObject playerPrefabNewNPC;

    public TextMeshPro characterName;
    public Canvas characterNameCanvas;
    public PlayerManager.Player CurrentPlayer { get; set; }
    private NPCReturnGroup NPCReturnGroup { get; set; }

    /// <summary>
    /// lookAtTransform may be null, in which case the body keeps its current rotation; myPlayer may
    /// be null, in which case a generated character is used for every later step.
    /// </summary>
    public void SetCharacter(PlayerManager.Player myPlayer, Transform lookAtTransform, PlayerLocation.PlayerLocationEnum location, bool IsRestingAtCamp)
    {
        CurrentPlayer = myPlayer;

        if (CurrentPlayer == null)
        {
            CurrentPlayer = PlayerManager.Instance.CreateRandomCharacter(string.Empty, true, false, AreaLocation.AreaLocationName.PrisonCells, false);

            Utils.DebugCustomDisplay(
            isDebugPrintEnabled: true,
            gameObject: this.gameObject,
            debugCode: Utils.DebugCode.MedWarning,
            msg: "New character has been created as we are trying to spawn a null player!",
            debugCode1: Utils.DebugCode.Informative,
            msg1: "",
            debugCode2: Utils.DebugCode.Informative,
            msg2: "",
            debugCode3: Utils.DebugCode.Informative,
            msg3: ""
            );
        }

        // For every location except AddNewNPC this is a fresh inactive instance parented under
        // this object. For AddNewNPC it is the serialized object itself, so repeated calls with
        // that location reuse one object.
        GameObject characterToSpawn = ReturnCharacterPrefabToUse(location);

        // Runs after CurrentPlayer is final and before the body is activated, so the dialogue and
        // quest components already hold this NPC's data when the body enables.
        UpdateQuestAndNPCScripts();

        characterToSpawn.SetActive(true);

        // At camp the fade-in is turned off and alpha is forced to 1, so the character shows fully
        // opaque at once instead of fading in.
        if (IsRestingAtCamp)
        {
            Fade myFade = characterToSpawn.GetComponentInChildren<Fade>(true);
            myFade.fadeOnStart = false;
            myFade.SetAlpha(1);
        }

        // The search includes inactive children; when no Player3DCustomization exists, the body
        // keeps its prefab look and only a warning is logged.
        Player3DCustomization player3D = characterToSpawn.GetComponentInChildren<Player3DCustomization>(true);

        if (player3D != null)
        {
            player3D.MyEditablePlayer = CurrentPlayer;
            player3D.Initialize();
            player3D.RefreshCharacterVisualSetup(false);
        }
        else
        {
            Utils.DebugCustomDisplay(
            isDebugPrintEnabled: true,
            gameObject: this.gameObject,
            debugCode: Utils.DebugCode.HighWarning,
            msg: "We need to setup a way to customize generic characters!",
            debugCode1: Utils.DebugCode.Informative,
            msg1: "",
            debugCode2: Utils.DebugCode.Informative,
            msg2: "",
            debugCode3: Utils.DebugCode.Informative,
            msg3: ""
            );
        }

        if (lookAtTransform != null)
        {
            characterToSpawn.transform.LookAt(lookAtTransform);
        }

        // Reparenting the label makes it move with the spawned body; the text comes from
        // CurrentPlayer, which may be the generated character.
        characterNameCanvas.transform.SetParent(characterToSpawn.transform);
        characterName.text = CurrentPlayer.attributes.name;
    }

    private void UpdateQuestAndNPCScripts()
    {
        // These searches cover inactive children of this object, which includes a body
        // instantiated under it just before.
        QuestNPCController questNPCController = GetComponentInChildren<QuestNPCController>(true);

        if (questNPCController)
        {
            questNPCController.playerNPC = this;
        }
        else
        {
            Utils.DebugCustomDisplay(
            isDebugPrintEnabled: true,
            gameObject: this.gameObject,
            debugCode: Utils.DebugCode.HighWarning,
            msg: "No QuestNPCController found!",
            debugCode1: Utils.DebugCode.Informative,
            msg1: "",
            debugCode2: Utils.DebugCode.Informative,
            msg2: "",
            debugCode3: Utils.DebugCode.Informative,
            msg3: ""
            );
        }

        DialogueActor dialogueActor = GetComponentInChildren<DialogueActor>(true);

        if (dialogueActor)
        {
            dialogueActor.actor = CurrentPlayer.attributes.name;
            dialogueActor.spritePortrait = CurrentPlayer.attributes.SpriteImage;
        }
        else
        {
            Utils.DebugCustomDisplay(
            isDebugPrintEnabled: true,
            gameObject: this.gameObject,
            debugCode: Utils.DebugCode.HighWarning,
            msg: "No DialogueActor found!",
            debugCode1: Utils.DebugCode.Informative,
            msg1: "",
            debugCode2: Utils.DebugCode.Informative,
            msg2: "",
            debugCode3: Utils.DebugCode.Informative,
            msg3: ""
            );
        }

        NPCReturnGroup = GetComponentInChildren<NPCReturnGroup>(true);
        NPCReturnGroup.CurrentPlayer = CurrentPlayer;
    }

    private GameObject ReturnCharacterPrefabToUse(PlayerLocationEnum location)
    {

        // AddNewNPC skips instantiation. Every other location is mapped to a prefab, cloned at
        // this object's position with no rotation and deactivated, so SetCharacter can finish
        // setup before it shows.
        if (location == PlayerLocationEnum.AddNewNPC)
        {
            return playerPrefabNewNPC;
        }
        else
        {
            GameObject prefab = GetCharacterPrefab(location);

            // A location with no prefab mapping stops the spawn with an exception rather than
            // passing null on.
            if (prefab == null)
            {
                throw new MissingReferenceException("No location found to spawn the player!");
            }

            GameObject locationObject = Instantiate(prefab, transform.position, Quaternion.identity, transform);
            locationObject.SetActive(false);

            return locationObject;
        }
    }

    private GameObject GetCharacterPrefab(PlayerLocationEnum location)
    {
        // Village and Resurrection share the village prefab; any location not listed yields null.
        switch (location)
        {
            case PlayerLocationEnum.CampFire:
                return playerPrefabFireCamp;

            case PlayerLocationEnum.Village:
            case PlayerLocationEnum.Resurrection:
                return playerPrefabVillage;

            case PlayerLocationEnum.AddNewNPC:
                return playerPrefabNewNPC;

            default:
                return null;
        }
    }
}
