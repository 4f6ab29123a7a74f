/*
 * Runs the team's rest at a fire camp, plus the trip into a nightmare level and back. StartRest
 * fades to black. StartSequence then turns off the player camera, places team members on the camp
 * positions that are free, fades back in and starts WhileAtTheCamp, which restores health and mana
 * and applies spell buffs on a fixed tick. The spawned rest button calls ButtonClicked, which
 * stops every coroutine on this component and runs WaitForExitMode to bring back the camera, the
 * footprint tier and movement. StartNightmare stores the player's camp pose in NightmareManager,
 * and EndNightmare restores it before reusing StartSequence to put the team back at the camp.
 */
using Aura2API;
using EZCameraShake;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FireCampPlayerRest : MonoBehaviour
{
    /// <summary>
    /// Maps a player _Id to the camp figure showing that character. StartSequence clears and
    /// refills it, and ShowCharacter adds to it. HideCharacter, ShowCharacter and the inventory
    /// handler read it to hide or refresh one figure.
    /// </summary>
    public Dictionary<string, PlayerCustomizationFireCamp> DictOfPlayerRefAtCamp = new Dictionary<string, PlayerCustomizationFireCamp>();

    [SerializeField]
    FireCamp fireCamp = null;

    [SerializeField]
    GameObject fireCampButton = null;

    [SerializeField]
    GameObject defaultCharactersSetup = null;

    [SerializeField]
    BuildingClass buildingClass = null;

    [SerializeField]
    Camera fireCampCamera = null;

    [SerializeField, Tooltip("Delay between each healing / wisdom regen")]
    float delayRegenPerSeconds = 1;

    [SerializeField, Tooltip("The collider that detects the outline script")]
    BoxCollider outlineCollider = null;

    [SerializeField, Tooltip("Delay before getting the resistance bonuses")]
    float delayBeforeResistanceBonuses = 10;

    [SerializeField, Tooltip("Tier section whhere the throw collider is added")]
    Transform TierFootPrintSection = null;

    [Space(10), Tooltip("Player is resting at the fire camp (fade in / out happened)")]
    public UnityEvent playerRestAtFireCamp;

    /// <summary>
    /// Null until StartSequence caches it from the player camera. WaitForExitMode reads it, so an
    /// exit must follow a StartSequence.
    /// </summary>
    Aura2API.AuraCamera AuraCamera { get; set; }

    /// <summary>
    /// The footprint tier that DisableFootPrintTierCollider hid, kept so that
    /// EnableFootPrintCollider turns the same child back on.
    /// </summary>
    GameObject CurrentActiveTier { get; set; }

    /// <summary>
    /// Instance of fireCampButton under the UI canvas. WaitForExitMode destroys it, and so does
    /// OnDisable if it still exists.
    /// </summary>
    GameObject CurrentFireCampButton { get; set; }

    /// <summary>
    /// Set from Time.time once the camp view is up. WhileAtTheCamp compares it against
    /// delayBeforeResistanceBonuses.
    /// </summary>
    float restStartTimeAtFireCamp { get; set; }

    /// <summary>
    /// Unhooks the inventory handler and removes a leftover rest button, so a disabled camp keeps
    /// no listener or button behind.
    /// </summary>
    private void OnDisable()
    {
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;

        if (CurrentFireCampButton != null)
        {
            CurrentFireCampButton.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
            Destroy(CurrentFireCampButton);
        }
    }

    /// <summary>
    /// Saves the player's current position and rotation so EndNightmare can return the team to this
    /// camp. The sequence runs as its own coroutine, so this one ends after one frame without
    /// waiting for it.
    /// </summary>
    public IEnumerator StartNightmare()
    {
        PlayerMovement.Instance.IsTeamNightMare = true;
        PlayerMovement.Instance.IsLoadingScreen = true;

        NightmareManager.Instance.PlayerFireCampRotation = PlayerMovement.Instance.playerTr.rotation;
        NightmareManager.Instance.PlayerFireCampPosition = PlayerMovement.Instance.playerTr.position;

        StartCoroutine(StartNightmareSequence());

        yield return null;
    }    

    /// <summary>
    /// Fades out and sets up the nightmare. Then it moves the player to the spawnpoint, can play
    /// the intro timeline, and fades back in before it releases the loading flag.
    /// </summary>
    private IEnumerator StartNightmareSequence()
    {
        if (NightmareTexts.Instance)
        {
            NightmareTexts.Instance.SetTextNightmareIntro(NightmareTexts.NightmareIntroChoices.Entrance);
        }


        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack());

        UICanvasManager.instance.ShowFireCampRestButton(false);

        NightmareManager.Instance.SetupNightmare();

        // Polls once per frame. The screen stays black until SetupNightmare leads to a spawnpoint
        // being set.
        while (!NightmareManager.Instance.NightmareSpawnpoint)
        {
            yield return null;
        }

        NightmareManager.Instance.EnableRandomNightmareLevel(true);

        PlayerPositionManager.Instance.SetPlayerTransform(NightmareManager.Instance.NightmareSpawnpoint);

        // The intro runs for its pre-delay, then the timeline length, then its post-delay, before
        // it is switched off. For example, delays of 1 and 2 with a 5 second timeline take 8
        // seconds.
        if (NightmareManager.Instance && NightmareManager.Instance.shouldPlayNightmareIntroSequence)
        {
            yield return new WaitForSeconds(NightmareManager.Instance.delayBeforeNighmareSequence);
            NightmareManager.Instance.TriggerNightmareIntroSequence(true);

            yield return new WaitForSeconds(NightmareManager.Instance.ReturnTimelineDuration());
            yield return new WaitForSeconds(NightmareManager.Instance.delayAfterNighmareSequence);
            NightmareManager.Instance.TriggerNightmareIntroSequence(false);
        }

        if (NightmareTexts.Instance)
        {
            NightmareTexts.Instance.FadeCanvas(false);
        }

        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame());

        PlayerMovement.Instance.IsLoadingScreen = false;

        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.WelcomeNightmare, true);

    }

    /// <summary>
    /// Removing the handler before adding it means repeated calls subscribe it only once. The fade
    /// and the camp setup continue in PreSequenceFade.
    /// </summary>
    public IEnumerator StartRest()
    {
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;
        InventoryManager.InventoryChanged += InventoryManager_InventoryChanged;

        PlayerMovement.Instance.IsTeamResting = true;

        StartCoroutine(PreSequenceFade());

        yield return null;
    }

    /// <summary>
    /// A successful exit plays the exit clip and fades to white, and a failed one fades to black.
    /// In both cases the level is disabled, all players are revived and inventories are restored
    /// before the player is moved back.
    /// </summary>
    public IEnumerator EndNightmare(bool isSuccessExit)
    {
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;
        InventoryManager.InventoryChanged += InventoryManager_InventoryChanged;

        PlayerMovement.Instance.IsTeamResting = true;
        PlayerMovement.Instance.IsTeamNightMare = false;

        if (SpellsManager.Instance)
        {
            SpellsManager.Instance.RemoveAllSecondaryEffectsOnNightmareReturn();
        }

        if (isSuccessExit)
        {
            PlayerAudio.Instance.PlayExitNightmareAudioClip();

            if (NightmareTexts.Instance)
            {
                NightmareTexts.Instance.SetTextNightmareIntro(NightmareTexts.NightmareIntroChoices.Success, false, false, true);
            }

            yield return StartCoroutine(LoadingScreen.Instance.FadeToCustomColor(Color.white));
        }
        else
        {
            if (NightmareTexts.Instance)
            {
                NightmareTexts.Instance.SetTextNightmareIntro(NightmareTexts.NightmareIntroChoices.Failure, false, false, true);
            }

            yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack());
        }

        NightmareManager.Instance.EnableRandomNightmareLevel(false);

        //Characters
        PlayerFormulas.ReviveAllPlayers();
        NightmareManager.Instance.RestoreCharactersInventories();

        //AutoFall
        if (PlayerMovement.Instance.IsFalling)
        {
            PlayerFall pF = PlayerPositionManager.Player.GetComponentInChildren<PlayerFall>();

            if (pF)
            {
                pF.InterruptPlayerFalling();
            }
        }

        PlayerPositionManager.Instance.SetPlayerTransform(NightmareManager.Instance.PlayerFireCampPosition, NightmareManager.Instance.PlayerFireCampRotation);

        if (NightmareManager.Instance.shouldPlayNightmareOutroSequence)
        {

            yield return new WaitForSeconds(NightmareManager.Instance.delayBeforeNighmareSequence);
            NightmareManager.Instance.TriggerNightmareIntroSequence(true);

            yield return new WaitForSeconds(NightmareManager.Instance.ReturnTimelineDuration());
            yield return new WaitForSeconds(NightmareManager.Instance.delayAfterNighmareSequence);
            NightmareManager.Instance.TriggerNightmareIntroSequence(false);
        }

        // isFadeBlack is the inverse of isSuccessExit, so the fade-in matches the colour faded to
        // above. isSuccessNightmare decides whether XP is given or cleared.
        yield return StartCoroutine(StartSequence(!isSuccessExit, true, isSuccessExit));
        PlayerMovement.Instance.IsLoadingScreen = false;

        yield return null;
    }

    /// <summary>
    /// Logs an error and stops if there is no loading screen. Otherwise it fades to black and
    /// starts the camp with a black fade-in.
    /// </summary>
    IEnumerator PreSequenceFade()
    {
        if (LoadingScreen.Instance == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The LoadingScreen.Instance hasn't been found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield break;
        }

        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack());

        StartCoroutine(StartSequence(true));
    }

    /// <summary>
    /// Builds the camp view. The cameras are turned off and the rest button and figures are set up
    /// while the screen is dark. The code waits a delay, fades in, settles nightmare XP and then
    /// starts the regen loop.
    /// </summary>
    IEnumerator StartSequence(bool isFadeBlack, bool isReturningFromNightmare = false, bool isSuccessNightmare = false)
    {
        fireCamp.UpdateFireEffect(true);

        // The player camera and its Aura component stay off for the whole rest. WaitForExitMode
        // turns them back on.
        AuraCamera = CameraSetup.Instance.PlayerCamera.gameObject.GetComponent<Aura2API.AuraCamera>();
        CameraSetup.Instance.PlayerCamera.enabled = false;
        AuraCamera.enabled = false;

        CurrentFireCampButton = Instantiate(fireCampButton, UICanvasManager.instance.Canvas.transform);
        // The click runs ButtonClicked, which is the way out of the camp in this class.
        CurrentFireCampButton.GetComponent<Button>().onClick.AddListener(delegate { ButtonClicked(); });
        buildingClass.DisableFireCampOptions(true);
        DisableFootPrintTierCollider();

        // Waits until the end of the frame before the figures are activated and filled.
        yield return new WaitForEndOfFrame();

        defaultCharactersSetup.SetActive(true);

        List<PlayerCustomizationFireCamp> componentToDisable = defaultCharactersSetup.GetComponentsInChildren<PlayerCustomizationFireCamp>(true).ToList();
        List<PlayerManager.Player> player = PlayerManager.Instance.ReturnAllCharacterInTeam();

        int index = 0;
        DictOfPlayerRefAtCamp.Clear();

        // Each figure whose NPC position is not taken by an assigned NPC gets the next team member
        // in order. Figures that are left over or sit on a taken position get null. Example: with
        // 4 figures, position 2 taken and 2 members, figures 1 and 3 show members and figures 2
        // and 4 are empty.
        for (int i = 0; i < componentToDisable.Count; i++)
        {
            if (IsPositionFree(componentToDisable[i].GetComponentInChildren< FireCampNPCPosition>(true).npcPosition))
            {
                if (index < player.Count)
                {
                    componentToDisable[i].EnableCharacterSetup(player[index]);

                    // A repeated id is logged and left out of the dictionary. index still
                    // advances, so that figure shows the player with no dictionary entry.
                    if (!DictOfPlayerRefAtCamp.ContainsKey(player[index]._Id))
                    {
                        DictOfPlayerRefAtCamp.Add(player[index]._Id, componentToDisable[i]);
                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The dictionary already contains the player's ID key for the fire camp!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    }

                    index++;
                }
                else
                {
                    componentToDisable[i].EnableCharacterSetup(null);
                }
            }
            else
            {
                componentToDisable[i].EnableCharacterSetup(null);
            }
        }

        // The wait uses delayFadeBackInFromNightmare on a return from a nightmare and
        // delayBetweenFadeInOut otherwise.
        yield return new WaitForSeconds(isReturningFromNightmare ? FireCampManager.Instance.delayFadeBackInFromNightmare : FireCampManager.Instance.delayBetweenFadeInOut);

        UICanvasManager.instance.ShowFireCampRestButton(false);


        if (isReturningFromNightmare && NightmareTexts.Instance)
        {
            NightmareTexts.Instance.FadeCanvas(false, false, false, true);
        }

        // Signals camp entry to FireCampManager. WaitForExitMode sends the matching false.
        FireCampManager.Instance.TriggerTeamIsEnteringFireCamp(true);

        if (isFadeBlack)
        {
            yield return StartCoroutine(LoadingScreen.Instance.FadeToGame());
        }
        else
        {
            yield return StartCoroutine(LoadingScreen.Instance.FadeToGameCustomColor(Color.white));
        }

        //wait for a frame before starting traits
        yield return new WaitForEndOfFrame();

        // XP is settled only after the fade back into the game.
        if (isReturningFromNightmare)
        {
            if(isSuccessNightmare)
            {
                NightmareManager.Instance.GivePlayersXP();
            }
            else
            {
                NightmareManager.Instance.ClearXP();
            }
        }
        // The rest clock starts here, so the fades and delays do not count toward the resistance
        // bonus delay.
        restStartTimeAtFireCamp = Time.time;
        StartCoroutine(WhileAtTheCamp());

        WaterManager.Instance.TeamEntersFireCamp(true);
        playerRestAtFireCamp?.Invoke();

        yield return null;
    }

    /// <summary>
    /// Clears the figure for this id. Ids that are not in the dictionary are ignored.
    /// </summary>
    public void HideCharacter(string _id)
    {
        if(DictOfPlayerRefAtCamp.ContainsKey(_id))
        {
            DictOfPlayerRefAtCamp[_id].EnableCharacterSetup(null);
        }
    }

    /// <summary>
    /// If the id is mapped, the figure is refreshed and its Animator plays state hash 0 on layer 0
    /// at the given normalized time. Otherwise the figure whose NPC position is transformPos is
    /// mapped and shown the same way. If no figure matches, nothing changes.
    /// </summary>
    public void ShowCharacter(PlayerManager.Player player, Transform transformPos, float currentAnimationTime)
    {
        if (DictOfPlayerRefAtCamp.ContainsKey(player._Id))
        {
            DictOfPlayerRefAtCamp[player._Id].EnableCharacterSetup(player);


            DictOfPlayerRefAtCamp[player._Id].GetComponentInChildren<Animator>().Play(0, 0, currentAnimationTime);

            return;
        }
        else
        {
           List<PlayerCustomizationFireCamp> componentToDisable = defaultCharactersSetup.GetComponentsInChildren<PlayerCustomizationFireCamp>(true).ToList();

            for (int i = 0; i < componentToDisable.Count; i++)
            {
                if (componentToDisable[i].GetComponentInChildren<FireCampNPCPosition>(true).npcPosition == transformPos)
                {
                    DictOfPlayerRefAtCamp.Add(player._Id, componentToDisable[i]);
                    componentToDisable[i].EnableCharacterSetup(player);

                    componentToDisable[i].GetComponentInChildren<Animator>().Play(0, 0, currentAnimationTime);
                }
            }
        }       
    }

    /// <summary>
    /// A linear scan of fireCamp.AssignedNPCRef. A position counts as taken when an assigned NPC's
    /// transform is that exact Transform.
    /// </summary>
    bool IsPositionFree(Transform positionTr)
    {
        for (int i = 0; i < fireCamp.AssignedNPCRef.Count; i++)
        {
            if (fireCamp.AssignedNPCRef[i].transform == positionTr)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The listener is removed first, so a second click during the fade cannot start another exit.
    /// StopAllCoroutines ends WhileAtTheCamp and any unfinished StartSequence.
    /// </summary>
    void ButtonClicked()
    {
        CurrentFireCampButton.GetComponent<Button>().onClick.RemoveAllListeners();

        StopAllCoroutines();

        StartCoroutine(WaitForExitMode());
    }

    /// <summary>
    /// The loop has no exit of its own and runs until ButtonClicked stops it.
    /// </summary>
    IEnumerator WhileAtTheCamp()
    {
        if (CombatManager.Instance != null)
        {
            CombatManager.Instance.ClearCreatureInCombatDictionary();
        }

        List<PlayerManager.Player> playersInTeam = PlayerManager.Instance.ReturnAllCharacterInTeam();

        // The item name is Campfire followed by the building level. For example, level 2 gives
        // "Campfire2".
        ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(BuildingClass.BuildingType.Campfire.ToString() + buildingClass.buildingLevel.ToString());
        bool isLooping = true;
        bool hasReachMaxRegen = false;
        bool hasFart = false;

        while (isLooping)
        {
            if (!hasReachMaxRegen)
            {
                // Counts every full stat of every member on this tick. With one Healing and one
                // Mana entry, a team of 3 needs 6 to stop regen.
                int statsMaxCount = 0;

                // affectedStats and bonusStats are parallel arrays. Regen is skipped when their
                // lengths differ or they are empty.
                if (item != null && item.affectedStats.Length == item.bonusStats.Length && item.bonusStats.Length != 0)
                {
                    for (int i = 0; i < playersInTeam.Count; i++)
                    {
                        for (int j = 0; j < item.affectedStats.Length; j++)
                        {
                            if (item.affectedStats[j] == ResourcesEnum.AbilityType.Healing.ToString())
                            {
                                PlayerFormulas.UpdatePlayerHealth(playersInTeam[i], item.bonusStats[j]);

                                if (playersInTeam[i].attributes.maxHealth == playersInTeam[i].attributes.currentHealth)
                                {
                                    // The flatulence trait is tried each time a stat is full,
                                    // until one attempt returns true. After that it is not tried
                                    // again during this stay.
                                    if (!hasFart)
                                    {
                                        hasFart = TraitsManager.instance.TriggerFlatulenceEffect(TraitsManager.FlatulenceEffect.CampFire);
                                    }

                                    statsMaxCount++;
                                }
                            }
                            else if (item.affectedStats[j] == ResourcesEnum.AbilityType.Mana.ToString())
                            {
                                PlayerFormulas.UpdateCurrentMana(playersInTeam[i], item.bonusStats[j]);

                                if (playersInTeam[i].attributes.maxMana == playersInTeam[i].attributes.currentMana)
                                {
                                    if (!hasFart)
                                    {
                                        hasFart = TraitsManager.instance.TriggerFlatulenceEffect(TraitsManager.FlatulenceEffect.CampFire);
                                    }
                                    statsMaxCount++;
                                }
                            }
                        }
                    }
                }

                if (statsMaxCount == playersInTeam.Count * 2)
                {
                    hasReachMaxRegen = true;
                }
            }

            if (item != null)
            {
                // The item is fetched again on each tick, so a change to buildingLevel during the
                // rest takes effect. A null item at the start is never fetched again.
                item = ResourceManager.Instance.ReturnItemInstance(BuildingClass.BuildingType.Campfire.ToString() + buildingClass.buildingLevel.ToString());

                // Buffs need non-empty parallel spell arrays and enough rest time. Example: a rest
                // started at 100 with a delay of 10 buffs on every tick from 110.
                if (item.spellsUsed.Length == item.spellsPowerIndex.Length && item.spellsPowerIndex.Length != 0 && Time.time - restStartTimeAtFireCamp >= delayBeforeResistanceBonuses)
                {
                    SpellsManager.Instance.BuffPlayers(item);
                }
            }
        

            // One tick takes delayRegenPerSeconds plus one extra frame.
            yield return new WaitForSeconds(delayRegenPerSeconds);
            yield return null;
        }

        yield return null;
    }
  
    /// <summary>
    /// Applies the selected character's setup again to its camp figure. Keys are unique, so at most
    /// one figure matches.
    /// </summary>
    private void InventoryManager_InventoryChanged()
    {
        PlayerManager.Player selectedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        foreach (KeyValuePair<string, PlayerCustomizationFireCamp> kvp in DictOfPlayerRefAtCamp)
        {
            if (kvp.Key == selectedPlayer._Id)
            {
                kvp.Value.EnableCharacterSetup(selectedPlayer);
            }
        }
    }

    /// <summary>
    /// Fades out, closes windows, shows the rest button, puts out the fire, unhooks the handler,
    /// hides the figures and restores the camp options. After a delay it destroys the button,
    /// brings back the cameras and footprint tier, and signals that the team is leaving. It fades
    /// in, and only then clears IsTeamResting and resets movement.
    /// </summary>
    public IEnumerator WaitForExitMode()
    {
        yield return StartCoroutine(LoadingScreen.Instance.FadeToBlack());

        buildingClass.CloseWindowsSilentMode();
        UICanvasManager.instance.ShowFireCampRestButton(true);
        fireCamp.UpdateFireEffect(false);
        InventoryManager.InventoryChanged -= InventoryManager_InventoryChanged;
        defaultCharactersSetup.SetActive(false);
        buildingClass.DisableFireCampOptions(false);

        yield return new WaitForSeconds(FireCampManager.Instance.delayBetweenFadeInOut);

        Destroy(CurrentFireCampButton);
        CameraSetup.Instance.PlayerCamera.enabled = true;
        AuraCamera.enabled = CameraSetup.Instance.isAuraCameraEnabledInGame;
        EnableFootPrintCollider();

        FireCampManager.Instance.TriggerTeamIsEnteringFireCamp(false);

        yield return StartCoroutine(LoadingScreen.Instance.FadeToGame());

        PlayerMovement.Instance.IsTeamResting = false;

        PlayerMovement.Instance.ResetPlayerBehaviour();

        PlayerPositionManager.Instance.UpdatePlayerPosition();

        WaterManager.Instance.TeamEntersFireCamp(false);

        yield return null;
    }

    /// <summary>
    /// Hides only the first active child. If none is active, CurrentActiveTier keeps its earlier
    /// value.
    /// </summary>
    void DisableFootPrintTierCollider()
    {
        for (int i = 0; i < TierFootPrintSection.childCount; i++)
        {
            if (TierFootPrintSection.GetChild(i).gameObject.activeSelf)
            {
                CurrentActiveTier = TierFootPrintSection.GetChild(i).gameObject;
                CurrentActiveTier.SetActive(false);

                break;
            }
        }
    }

    void EnableFootPrintCollider()
    {
        if (CurrentActiveTier)
        {
            CurrentActiveTier.SetActive(true);
        }
    }
}
