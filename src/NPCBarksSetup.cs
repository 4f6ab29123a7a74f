/*
 * Keeps each listed NPC bark source in step with the player's team: barks are enabled only for
 * non-player team members, and each one is pointed at a bark conversation from the database. Scene
 * loads (except the base level and the main menu), team changes and SetBark(true) all lead into
 * the SetNPCBarks coroutine. That coroutine waits for save data and the player manager before it
 * applies anything. Nightmare states reach Dialogue System conversations as Lua boolean variables
 * named "Group.Variable".
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NPCBarksSetup : MonoBehaviour
{
    public enum BarkGroupType
    {
        None, Nightmare, Combat, Underwater, Death
    }

    public enum BarkVariableType
    {
        None, Positive, Negative, Death, Revive, LevelUp
    }

    public StandardBarkUI barkUI;
    public static NPCBarksSetup Instance { get; private set; } = null;

    private void OnEnable()
    {
        // Only the first enabled instance becomes Instance, but every instance still subscribes to
        // the events below.
        if (!Instance)
            Instance = this;

        // Removing each handler before adding it keeps repeated enables from registering it twice.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;

        PlayerManager.CharacterGroupChange -= CharacterGroupChange;
        PlayerManager.CharacterGroupChange += CharacterGroupChange;

        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
    }

    /// <summary>
    /// Both arguments are ignored: any death notification during nightmare mode sets
    /// Nightmare.Death to true and sets Nightmare.Positive and Nightmare.Negative to false.
    /// </summary>
    private void PlayerIsDead(PlayerManager.Player player, bool isPlayerDead)
    {
        if (NightmareManager.Instance.IsPlayerInNightmareMode)
            SetNightmareBark(BarkGroupType.Nightmare, BarkVariableType.Death);
    }

    private void CharacterGroupChange(bool isRemoved, PlayerManager.Player player)
    {
        StartCoroutine(SetNPCBarks());
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        PlayerManager.CharacterGroupChange -= CharacterGroupChange;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() ||
            scene.name == LevelManager.AllLevels.MainMenu.ToString())
            return;

        StartCoroutine(SceneIsLoaded(scene));
    }

    private IEnumerator SceneIsLoaded(Scene scene)
    {
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        // The player's position decides which level is current; if it maps to a level other than
        // the scene just loaded, barks are left as they are.
        LevelManager.AllLevels level = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position);
        if (level.ToString() != scene.name)
            yield break;

        StartCoroutine(SetNPCBarks());
    }

    [SerializeField] private string nightmareBarksConversation = "NightmareBarks";

    /// <summary>
    /// Writes three Lua flags, of which at most one ends up true; passing None, Revive or LevelUp
    /// sets all three to false.
    /// </summary>
    public void SetNightmareBark(BarkGroupType barkGroupType, BarkVariableType barkVariableType)
    {
        SetBarkCustomVariables(barkGroupType, BarkVariableType.Positive, barkVariableType == BarkVariableType.Positive);
        SetBarkCustomVariables(barkGroupType, BarkVariableType.Negative, barkVariableType == BarkVariableType.Negative);
        SetBarkCustomVariables(barkGroupType, BarkVariableType.Death, barkVariableType == BarkVariableType.Death);
    }

    [SerializeField] public List<NPCBark> npcBark = new List<NPCBark>();

    [Tooltip("If the NPC is not part of the team member, we disable the barks.")]
    [SerializeField] private bool keepNPCFromTeam = true;

    /// <summary>
    /// Barks are rebuilt only once serialization has finished and PlayerManager exists, since the
    /// team lookup needs both. This path always passes false, so only direct callers get the
    /// nightmare conversation.
    /// </summary>
    private IEnumerator SetNPCBarks()
    {
        while (!SerializationManager.IsSerializationComplete)
            yield return null;

        while (!PlayerManager.Instance)
            yield return null;

        SetNPCBarks(false);
    }

    public void SetNPCBarks(bool isNightmareLevel = false)
    {
        List<PlayerManager.Player> team = PlayerManager.Instance.ReturnAllCharacterInTeam();

        for (int i = 0; i < npcBark.Count; i++)
        {
            npcBark[i].SetBarkUI(this);
            // Matching uses the exact attribute name against the bark's actor name and excludes
            // player characters, so only companions bark.
            PlayerManager.Player player = team.Find(x => x.attributes.name == npcBark[i].ReturnActorName() && x.attributes.isCharacterPlayer == false);
            if (player == null)
            {
                // When keepNPCFromTeam is off, an NPC outside the team keeps whatever activation
                // it already had.
                if (keepNPCFromTeam == true)
                    npcBark[i].SetBarkActivation(false);

                continue;
            }

            // Takes the first conversation whose title contains the actor name and "barks" in any
            // case, so actor "Mira" matches "Mira Barks". If several titles match, database order
            // decides.
            Conversation randomBarkConvo = DialogueDatabase.conversations.Where(x => x.Title.Contains(npcBark[i].ReturnActorName()) && x.Title.Contains("barks", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            npcBark[i].SetBarkActivation(true);
            npcBark[i].UpdateBark(player.attributes.SpriteImage);
            // Nightmare levels use the shared nightmareBarksConversation; other levels use the
            // found title, or an empty string when nothing matched.
            npcBark[i].SetCurrentBarks(isNightmareLevel ? nightmareBarksConversation : randomBarkConvo != null ? randomBarkConvo.Title : string.Empty);

            // The bark object is switched on only when a conversation was found; nothing here
            // switches it off.
            if (randomBarkConvo != null)
                npcBark[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Enabling reruns the full team check rather than reactivating every bark, so non-team NPCs
    /// stay off. Disabling turns every listed bark off directly.
    /// </summary>
    public void SetBark(bool isEnabled)
    {
        if (isEnabled == true)
        {
            StartCoroutine(SetNPCBarks());
            return;
        }

        for (int i = 0; i < npcBark.Count; i++)
        {
            npcBark[i].SetBarkActivation(isEnabled);
        }
    }

    //
    //   This functions looks dumb, but it's better to call a function here than calling path from specific Components
    //

    [Tooltip("The dialogue database we are using for the game")]
    [SerializeField] private DialogueDatabase DialogueDatabase;

    public void SetBarkCustomVariables(BarkGroupType barkGroupType, BarkVariableType barkVariableType, bool currentState)
    {
        // The variable name joins the group and the variable, so Combat and Negative give
        // "Combat.Negative".
        DialogueLua.SetVariable(barkGroupType.ToString() + "." + barkVariableType.ToString(), currentState);
    }
}
