/*
 * Runs an in-game debug panel. Start binds each button assigned in the Inspector to a handler, and
 * most handlers either flip a flag on a game manager singleton or toggle a list of cloned buttons.
 * The list handlers share one pattern. A bool field records whether the list is shown; the first
 * call clones a template button per entry and keeps the clones in a matching List<GameObject>; the
 * next call destroys them; the flag flips at the end. Clicking a clone calls a second handler that
 * spawns, loads, teleports or adds items, with inventory additions going through UpdateInventory.
 * A customization group copies the editor's look, stats and traits into the static CurrentNPC, or
 * pushes a chosen NPC back into the editor, and can capture a portrait.
 */
using HighlightPlus;
using Microsoft.Acoustics;
using PixelCrushers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static PlayerManager;

/// <summary>
/// MonoBehaviour placed on the debug panel. Every public Button must be assigned, because Start
/// adds a listener to each of them unconditionally, so a missing reference throws there and stops
/// the rest of the wiring.
/// </summary>
public class DebugMethods : MonoBehaviour
{
    public Button showSpritePanel;
    public GameObject spritePanel;
    public TMPro.TextMeshProUGUI playerPosition;

    [Header("Part 1c - Saving Data")]
    public Button saveCusto;
    public Button updateCusto;
    public Button updateCustoNoPic;
    public Button generateCusto;
    public Button resetCusto;
    public Button serializeData;

    [Header("Part 1")]
    public Button addNPCToTeamButton;
    public Button generateCharacters;
    public Button unlockTutorials;
    public Button colorBlind;
    public Button updateAllNPCsMainMenu;
    public Button DestroyAllNPCs;
    public Button showAllNPCs;
    public Button openPanel;
    /// <summary>
    /// Every object in this array has its active state inverted by OpenPanel, so a mix of shown and
    /// hidden panels swaps rather than all opening together.
    /// </summary>
    public GameObject[] panelsToSwitch;
    public Button showAllTraits;
    public Button loadLanguage;
    public Button loadLevel;
    public Button clearInventory;
    public Button unlockRecipesLocation;
    public Button unlockAllRecipes;
    public Button spawnCurrentRecipe;
    public Button spawnCurrentIngredients;
    public Button showAllResources;
    public Button resourceName;
    public Button addAllResources;
    public Button addBankCharacter;
    public Button debugLogEncombrance;
    public Button debugIncreaseStat;
    public Button addRandomResourceBank;
    public GameObject message;
    public Button messageButton;
    public Button teleportButton;
    public Button npcsButton;
    public Button characterButton;
    public Button addSkillPoint;
    public Button toggleUnderwater;
    public Button decreaseDurability;
    public Button playerLevelUp;
    public Button playerLevelUpMulti;
    public Button addArmorType;
    public Button maxHealth;
    public Button maxMana;
    public Button upgradeAllSkills;
    public Button killPlayer;
    public Button reduceHealthPlayers;
    public Button revivePlayer;
    public Button reviveAllPlayers;
    public Button unlockMap;
    public Button unlockBindingStones;
    public Button switchInvisibility;
    public Button ignoreTiles;
    public Button ignoreDmgs;
    public Button toggleOcclusion;

    [Header("Part 2")]
    public Button showAllSpells;
    public GameObject spellScrollContent;
    public Button unlockRunes;
    public Button unlockSpells;
    public Button streamingLevels;
    public Button showStreamedLevels;
    public Button showAcousticsFiles;

    [Header("Part 1c")]
    public Button killCreaturesButton;
    public Button forceSpecialAbilityButton;
    public Button disableSpecialAbilityButton;
    public Button dummyCreatureButton;
    public Button removeDummyCreatureButton;
    public Button creaturesButton;
    public Button creaturesFriendButton;

    [Header("Part 3")]
    public Button enablePathFinding;
    public Button disablePathFinding;
    public Button clearPathFinding;
    public Button forceNightmare;
    public Button showAmbientLight;

    [Header("Part Debug")]
    public Button disablePointLights;
    public Button disableAI;
    public Button disableCreatures;
    public Button disableStaticMesh;
    public Button disableAuraCamera;
    public Button disablePostProcess;

    /// <summary>
    /// One flag per toggleable list. Each is false while its list is hidden and is flipped as the
    /// last step of the handler that builds or destroys that list.
    /// </summary>
    bool showLanguages;
    bool showLevels;
    bool showTeleports;
    bool showStats;
    bool showCreatures;
    bool showResources;
    bool showSubResources;
    bool showNPCs;
    bool showTraits;
    bool showArmors;
    bool showSpells;
    bool streamLevels;
    bool acousticsLevel;

    bool addNPCToTeam;
    bool showAmbientLights;

    /// <summary>
    /// Shared by every non-Flatulence trait in ApplyTrait: each use passes the current value and
    /// then inverts it, so consecutive trait clicks alternate true and false regardless of which
    /// trait is clicked.
    /// </summary>
    bool traitStatus = true;
    /// <summary>
    /// Holders for the cloned buttons of each list, so the next toggle or ClearButtonList can
    /// destroy exactly the clones it created. The template buttons themselves are never added to
    /// these lists.
    /// </summary>
    private List<GameObject> sceneButton = new List<GameObject>();
    private List<GameObject> creatureButton = new List<GameObject>();
    private List<GameObject> sceneTeleportButton = new List<GameObject>();
    private List<GameObject> statsButton = new List<GameObject>();
    private List<GameObject> armorsButton = new List<GameObject>();
    private List<GameObject> allResourcesButton = new List<GameObject>();
    private List<GameObject> allSubResourcesButton = new List<GameObject>();
    private List<GameObject> allNPCs = new List<GameObject>();
    /// <summary>
    /// Only ClearAllSpawnedNPCS reads this list, destroying and emptying it when no override list
    /// is passed.
    /// </summary>
    private List<GameObject> allSpawnedNPCs = new List<GameObject>();
    private List<GameObject> allTraits = new List<GameObject>();
    private List<GameObject> languageButton = new List<GameObject>();
    private List<GameObject> spellsButton = new List<GameObject>();
    private List<GameObject> streamingsButton = new List<GameObject>();
    private List<GameObject> acousticsButton = new List<GameObject>();
    private List<GameObject> colorBlindsButton = new List<GameObject>();
    private List<GameObject> addNpcsButton = new List<GameObject>();

    /// <summary>
    /// Filled once in Start from every value of LevelManager.AllLevels; LoadLevel builds its
    /// buttons from it.
    /// </summary>
    List<LevelManager.AllLevels> scenesList = new List<LevelManager.AllLevels>();
    /// <summary>
    /// Display names given to the I2 localization manager as CurrentLanguage. LoadLanguage(int)
    /// indexes this list, so a button's index must stay valid for as long as the list is unchanged.
    /// </summary>
    List<string> languagesList = new List<string>() { "French", "English", "Italian", "Spanish", "Russian", "Chinese", "German", "Japanese", "Portuguese (Brazil)", "Portuguese" };
    /// <summary>
    /// Rebuilt by DisplayCreatures as sorted creature-type names, and read by index in
    /// InstantiateCreature. The indices captured by the creature buttons therefore depend on this
    /// order.
    /// </summary>
    private List<string> creaturesList = new List<string>();

    /// <summary>
    /// Hotkeys polled every frame in Update; they work whether or not the panel is visible, as long
    /// as this component is enabled.
    /// </summary>
    public KeyCode creatureAutoKillKey = KeyCode.K;
    public KeyCode ignoreTileKey = KeyCode.T;
    /// <summary>
    /// Static, so it is shared by every DebugMethods instance. UpdateMainMenuNPC points it at an
    /// existing Npc, and StartSavCusto then writes the editor's current state into that same
    /// object, creating a fresh Npc only when it is null.
    /// </summary>
    static public Npc CurrentNPC { get; set; }
    /// <summary>
    /// Caches filled on demand by DisablePointLights and DisableStaticMesh. Each is emptied after
    /// its objects are re-enabled, so the next disable rescans the scene and picks up newly spawned
    /// objects.
    /// </summary>
    private List<Light> myLights = new List<Light>();
    private List<MeshRenderer> myMeshRenderer = new List<MeshRenderer>();

    #region MonoBehaviour
    /// <summary>
    /// Unsubscribing before subscribing keeps exactly one PlayerMoved handler attached, even if the
    /// component is enabled repeatedly without a matching disable.
    /// </summary>
    void OnEnable()
    {
        PlayerMovement.PlayerMoved -= PlayerMoved;
        PlayerMovement.PlayerMoved += PlayerMoved;

    }

    /// <summary>
    /// Hotkeys give the same effect as the kill-creatures and ignore-tiles buttons.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(creatureAutoKillKey))
            KillCreatures();

        if (Input.GetKeyDown(ignoreTileKey))
            IgnoreTiles();
    }

    /// <summary>
    /// Decides which NPC button is usable. In the main menu the update button works only when both
    /// the trait and points managers exist, and it opens the list in main-menu mode. Outside the
    /// menu, the show button opens it in spawn mode. Listeners are removed first so that repeated
    /// OpenPanel calls don't stack duplicate handlers.
    /// </summary>
    private void UpdateButtonEvents()
    {
        showAllNPCs.onClick.RemoveAllListeners();
        updateAllNPCsMainMenu.onClick.RemoveAllListeners();

        // The early return leaves both buttons non-interactable and without listeners when the
        // menu exists but a stat or trait manager is missing.
        if (UIMainMenu.Instance != null)
        {
            showAllNPCs.interactable = false;
            updateAllNPCsMainMenu.interactable = true;

            if (UICharacterTraitManager.Instance != null && UICharacterPointsManager.Instance != null)
                updateAllNPCsMainMenu.onClick.AddListener(() => ShowAllNPCs(true));

            else
            {
                updateAllNPCsMainMenu.interactable = false;
                return;
            }
        }

        // A separate null check rather than an else branch, so this runs only when the main menu
        // is absent; the menu branch above never reaches it, because it either adds a listener or
        // returns.
        if (UIMainMenu.Instance == null)
        {
            showAllNPCs.interactable = true;
            updateAllNPCsMainMenu.interactable = false;
            showAllNPCs.onClick.AddListener(() => ShowAllNPCs(false));
        }
    }

    /// <summary>
    /// Mirrors OnEnable and UpdateButtonEvents, so a disabled panel neither tracks movement nor
    /// keeps the NPC-list handlers.
    /// </summary>
    void OnDisable()
    {
        PlayerMovement.PlayerMoved -= PlayerMoved;
        showAllNPCs.onClick.RemoveAllListeners();
        updateAllNPCsMainMenu.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Raised through PlayerMovement.PlayerMoved; it shows the last known position held by the
    /// position manager, not the live transform.
    /// </summary>
    void PlayerMoved()
    {
        playerPosition.text = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition.ToString();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each listener is a lambda so that handlers with arguments, such as PlayerLevelUp(1)
        // versus PlayerLevelUp(5) or UpdateCusto(true) versus UpdateCusto(false), can share a
        // method.
        loadLevel.onClick.AddListener(() => LoadLevel());
        loadLanguage.onClick.AddListener(() => LoadLanguage());
        addAllResources.onClick.AddListener(() => AddAllResources());
        addRandomResourceBank.onClick.AddListener(() => AddRandomResourceBank());
        messageButton.onClick.AddListener(() => AddMessageButton());

        clearInventory.onClick.AddListener(() => ClearInventory());
        showAllResources.onClick.AddListener(() => ShowAllResources());
        DestroyAllNPCs.onClick.AddListener(() => ClearAllSpawnedNPCS());

        spawnCurrentRecipe.onClick.AddListener(() => SpawnCurrentRecipe());
        spawnCurrentIngredients.onClick.AddListener(() => SpawnCurrentIngredients());
        showAllTraits.onClick.AddListener(() => ShowAllTraits());
        unlockAllRecipes.onClick.AddListener(() => UnlockAllRecipes());
        unlockRecipesLocation.onClick.AddListener(() => UnlockRecipesLocation());

        addBankCharacter.onClick.AddListener(() => AddBankCharacter());
        teleportButton.onClick.AddListener(() => Teleport());
        creaturesButton.onClick.AddListener(() => DisplayCreatures());
        dummyCreatureButton.onClick.AddListener(() => InstantiateDummyCreature());
        removeDummyCreatureButton.onClick.AddListener(() => RemoveDummyCreature());
        creaturesFriendButton.onClick.AddListener(() => SetCreaturesFriend());

        enablePathFinding.onClick.AddListener(() => TogglePathFinding(true));
        disablePathFinding.onClick.AddListener(() => TogglePathFinding(false));
        clearPathFinding.onClick.AddListener(() => DeletePathFindingDebugPrimitive());
        forceNightmare.onClick.AddListener(() => ForceNightmare());

        showAmbientLight.onClick.AddListener(() => ShowAmbientLight());

        saveCusto.onClick.AddListener(() => SaveCusto());
        updateCusto.onClick.AddListener(() => UpdateCusto(true));
        updateCustoNoPic.onClick.AddListener(() => UpdateCusto(false));

        generateCusto.onClick.AddListener(() => GenerateRandomCharacterPic());
        resetCusto.onClick.AddListener(() => GenerateRandomCharacterPic(true));
        serializeData.onClick.AddListener(() => SerializeData());

        forceSpecialAbilityButton.onClick.AddListener(() => ForceSpecialAbilityButton());
        disableSpecialAbilityButton.onClick.AddListener(() => DisableSpecialAbilityButton());
        killCreaturesButton.onClick.AddListener(() => KillCreatures());

        npcsButton.onClick.AddListener(() => SpawnNPC());
        characterButton.onClick.AddListener(() => SpawnNewCharacter());

        debugLogEncombrance.onClick.AddListener(() => DebugEncombrance());
        debugIncreaseStat.onClick.AddListener(() => DebugIncreaseStats());
        addSkillPoint.onClick.AddListener(() => AddSkillPoint());

        addArmorType.onClick.AddListener(() => AddArmorType());

        playerLevelUp.onClick.AddListener(() => PlayerLevelUp(1));
        toggleUnderwater.onClick.AddListener(() => ToggleUnderwater());

        playerLevelUpMulti.onClick.AddListener(() => PlayerLevelUp(5));
        maxHealth.onClick.AddListener(() => MaxHealth());
        maxMana.onClick.AddListener(() => MaxMana());

        showAllSpells.onClick.AddListener(() => ShowAllSpells());
        unlockRunes.onClick.AddListener(() => UnlockRunes());
        unlockSpells.onClick.AddListener(() => UnlockSpells());

        streamingLevels.onClick.AddListener(() => StreamingLevels());
        showStreamedLevels.onClick.AddListener(() => ShowStreamedLevels());
        showAcousticsFiles.onClick.AddListener(() => ShowAcousticsFiles());

        upgradeAllSkills.onClick.AddListener(() => UpgradeAllSkills());
        revivePlayer.onClick.AddListener(() => RevivePlayer());
        killPlayer.onClick.AddListener(() => KillPlayer());
        reduceHealthPlayers.onClick.AddListener(() => ReduceHealthPlayers());
        reviveAllPlayers.onClick.AddListener(() => ReviveAllPlayers());

        unlockMap.onClick.AddListener(() => UnlockMap());
        unlockBindingStones.onClick.AddListener(() => UnlockBindingStones());
        switchInvisibility.onClick.AddListener(() => SwitchInvisibility());
        ignoreTiles.onClick.AddListener(() => IgnoreTiles());
        ignoreDmgs.onClick.AddListener(() => IgnoreDmgs());
        toggleOcclusion.onClick.AddListener(() => ToggleOcclusion());

        openPanel.onClick.AddListener(() => OpenPanel());
        unlockTutorials.onClick.AddListener(() => UnlockTutorials());
        generateCharacters.onClick.AddListener(() => GenerateCharacters(generateCharacters));
        addNPCToTeamButton.onClick.AddListener(() => AddNPCToTeam());

        decreaseDurability.onClick.AddListener(() => DecreaseDurability());

        showSpritePanel.onClick.AddListener(() => ShowSpritePanel());

        disablePointLights.onClick.AddListener(() => DisablePointLights());
        disableAuraCamera.onClick.AddListener(() => DisableAuraCamera());
        disableCreatures.onClick.AddListener(() => DisableCreatures());
        disablePostProcess.onClick.AddListener(() => DisablePostProcess());
        disableStaticMesh.onClick.AddListener(() => DisableStaticMesh());
        disableAI.onClick.AddListener(() => DisableAI());


        // Enum.GetValues returns the values in ascending numeric order; the casts turn the array
        // into a typed list for LoadLevel.
        scenesList = ((LevelManager.AllLevels[])System.Enum.GetValues(typeof(LevelManager.AllLevels))).Cast<LevelManager.AllLevels>().ToList();
    }
    #endregion

    /// <summary>
    /// Toggles point lights. lightsAreEnabled starts false, so the first call turns all point
    /// lights off and flips the flag to true while keeping the cache. The second call turns the
    /// same lights back on, logs, flips the flag to false and empties the cache.
    /// </summary>
    public void DisablePointLights()
    {
        int i = 0;
        int j = 0;
        string name = PlayerManager.AreaLocationName.ToString();
        // The scene is scanned only when the cache is empty, so lights created between a disable
        // and the following enable are not touched by that enable.
        if (myLights.Count < 1)
            myLights = Object.FindObjectsByType<Light>(FindObjectsSortMode.None).Where(x => x.type == LightType.Point).ToList();

        if (myLights == null)
            return;

        // Entries destroyed since the scan compare equal to null under Unity's overloaded equality
        // and are skipped.
        for (int k = 0; k < myLights.Count; k++)
        {
            if (myLights[k] != null)
                myLights[k].enabled = lightsAreEnabled;
        }

        // The log is produced only on the re-enable pass, when lightsAreEnabled is true before the
        // flip.
        if (lightsAreEnabled)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Number of lights found: " + myLights.Count,
                                      Utils.DebugCode.LowWarning, "There are " + i + " Realtime light in the world.",
                                      Utils.DebugCode.MedWarning, "There are " + j + " Realtime light in the current scene:" + name,
                                      Utils.DebugCode.Informative, "");

        lightsAreEnabled = !lightsAreEnabled;

        // Clearing after the re-enable pass forces a fresh scan on the next disable.
        if (!lightsAreEnabled)
            myLights.Clear();
    }

    /// <summary>
    /// Inverts the Aura camera component found on the main camera or its children. It requires
    /// Camera.main, meaning a camera tagged MainCamera, with such a child component.
    /// </summary>
    public void DisableAuraCamera()
    {
        Camera.main.GetComponentInChildren<Aura2API.AuraCamera>().enabled = !Camera.main.GetComponentInChildren<Aura2API.AuraCamera>().enabled;
    }

    /// <summary>
    /// One-way: it deactivates every object with the enemy tag. FindGameObjectsWithTag returns only
    /// active objects, so this class has no way to find them again to reactivate them.
    /// </summary>
    public void DisableCreatures()
    {
        List<GameObject> enemies = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).ToList();

        for (int i = 0; i < enemies.Count; i++)
            enemies[i].SetActive(false);
    }

    /// <summary>
    /// Same toggle as DisableAuraCamera, applied to the post-processing layer under the main
    /// camera.
    /// </summary>
    public void DisablePostProcess()
    {
        Camera.main.GetComponentInChildren<UnityEngine.Rendering.PostProcessing.PostProcessLayer>().enabled = !Camera.main.GetComponentInChildren<UnityEngine.Rendering.PostProcessing.PostProcessLayer>().enabled;
    }

    /// <summary>
    /// Same cache-and-flip scheme as DisablePointLights, covering every MeshRenderer and not only
    /// static ones. The first call hides them and the second restores the cached set.
    /// </summary>
    public void DisableStaticMesh()
    {
        if (myMeshRenderer.Count < 1)
            myMeshRenderer = Object.FindObjectsOfType<MeshRenderer>().ToList();

        for (int k = 0; k < myMeshRenderer.Count; k++)
        {
            if (myMeshRenderer[k] != null)
                myMeshRenderer[k].enabled = meshRendererAreEnabled;
        }

        meshRendererAreEnabled = !meshRendererAreEnabled;

        if (!meshRendererAreEnabled)
            myMeshRenderer.Clear();
    }

    /// <summary>
    /// One-way: it disables every BehaviorTree component in the scene, and no handler here
    /// re-enables them.
    /// </summary>
    public void DisableAI()
    {
        List<BehaviorTree> aiList = Object.FindObjectsOfType<BehaviorTree>().ToList();

        for (int i = 0; i < aiList.Count; i++)
            aiList[i].enabled = false;
    }

    /// <summary>
    /// Toggle states for DisablePointLights and DisableStaticMesh. Both start false, so each first
    /// call disables its renderers or lights.
    /// </summary>
    bool lightsAreEnabled;
    bool meshRendererAreEnabled;

    public void ShowSpritePanel() => spritePanel.SetActive(!spritePanel.activeSelf);

    #region DebugInventory
    /// <summary>
    /// Inverts OverrideCreationLocation on ResourceInProgress, and does nothing while no instance
    /// exists.
    /// </summary>
    public void UnlockRecipesLocation()
    {
        if (ResourceInProgress.instance)
            ResourceInProgress.instance.OverrideCreationLocation = !ResourceInProgress.instance.OverrideCreationLocation;
    }

    /// <summary>
    /// Applies random durability damage to every item with durability in every team member's
    /// inventory.
    /// </summary>
    public void DecreaseDurability()
    {
        List<PlayerManager.Player> allPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();

        for (int i = 0; i < allPlayers.Count; i++)
        {
            for (int a = 0; a < allPlayers[i].inventory.Count; a++)
            {
                // Items whose maxDurability is below 1 have no durability to reduce and are
                // skipped.
                if (allPlayers[i].inventory[a].resourcesItem.maxDurability < 1)
                    continue;

                bool isShield = ResourceManager.Instance.ReturnIfClassIsShield(allPlayers[i].inventory[a].resourcesItem);
                bool isArmorOrShield = ResourceManager.Instance.ReturnIfClassIsArmorOrShield(allPlayers[i].inventory[a].resourcesItem);
                bool isWeapon = ResourceManager.Instance.ReturnIsWeapon(allPlayers[i].inventory[a].resourcesItem, out ResourceManager.CombatAttributes attributes);
                bool isJewel = ResourceManager.Instance.ReturnIfClassIsJewel(allPlayers[i].inventory[a].resourcesItem);

                // Weapon takes priority. Otherwise an item counts as Shield only when both shield
                // checks agree, and anything else falls back to Armor.
                var durabilityType = isWeapon ? PlayerFormulas.DurabilityDmg.DurabilityType.Weapon :
                                    isShield && isArmorOrShield ? PlayerFormulas.DurabilityDmg.DurabilityType.Shield :
                                    PlayerFormulas.DurabilityDmg.DurabilityType.Armor;

                // Overrides whatever the chain above picked, so a jewel is always damaged as
                // Jewel.
                if (isJewel)
                    durabilityType = PlayerFormulas.DurabilityDmg.DurabilityType.Jewel;

                // Random.Range with int arguments excludes the upper bound, so the loss is 15 to
                // 74 inclusive.
                PlayerFormulas.DurabilityDmg.SetItemDurabilityLoss(Random.Range(15, 75), durabilityType, allPlayers[i].inventory[a]);
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs the character generator once per button. The button's Image is painted green after the
    /// first use, and any later click that sees green returns early. The Image must exist, because
    /// its color is set even when the first check fails.
    /// </summary>
    public void GenerateCharacters(Button button)
    {
        var buttonImage = button.GetComponent<Image>();

        // Green acts as the "already done" marker; resetting the color re-arms the button.
        if (buttonImage && buttonImage.color == Color.green)
            return;

        buttonImage.color = Color.green;

        PlayerManager.Instance.GenerateRandomCharacterDebug(false);
    }

    public void UnlockTutorials()
    {
        TutorialManager.Instance.UnlockAllTutorials();
    }

    #region DebugSaveCharacter
    /// <summary>
    /// Waits 0.1 s, then uses the first CapturePNG flagged for NPC portraits, searching inactive
    /// objects too, to save a screenshot under the given name. If none is found it logs an error
    /// instead of throwing.
    /// </summary>
    IEnumerator DelayScreenShot(string screehShotName)
    {
        yield return new WaitForSeconds(.1f);

        var cameraPng = Object.FindObjectsByType<CapturePNG>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(x => x.isUsedForNPCPortrait).FirstOrDefault();

        if (cameraPng)
            cameraPng.DebugCaptureScreenShot(screehShotName);
        else
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Capture PNG Script on Camera found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        yield return new WaitForSeconds(.1f);
    }

    /// <summary>
    /// Pushes a stored part name into the matching selector UI. Right-hand variants call the same
    /// selector as the left with the extra true argument. Scar, Skin, Male, Female and Helmet fall
    /// through to a no-op, so UpdateMainMenuNPC's Helmet call changes nothing here.
    /// </summary>
    public void UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType bodyType, string partName)
    {
        switch (bodyType)
        {
            case PlayerBodyType.Head:
                Object.FindObjectOfType<UICharacterSelectHead>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.Ears:
                Object.FindObjectOfType<UICharacterSelectEars>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.Beard:
                Object.FindObjectOfType<UICharacterSelectFacialHair>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.BodyPaint:
                Object.FindObjectOfType<UICharacterSelectBodyPaint>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.Hair:
                Object.FindObjectOfType<UICharacterSelectHair>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.EyeBrows:
                Object.FindObjectOfType<UICharacterSelectEyeBrows>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.Eyes:
                Object.FindObjectOfType<UICharacterSelectEyes>(true).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.HeadCoverHair:
                Object.FindAnyObjectByType<UICharacterSelectHeadCoverHair>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.HeadCoverHelmet:
                Object.FindAnyObjectByType<UICharacterSelectHelmet>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.HeadCoverNoFacialHair:
                Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoFacialHair>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.HeadCoverNoHair:
                Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoHair>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.BootsLeft:
                Object.FindAnyObjectByType<UICharacterSelectBoots>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            // The only difference from BootsLeft is the second argument, true, which the shared
            // selector receives to tell the two sides apart.
            case PlayerBodyType.BootsRight:
                Object.FindAnyObjectByType<UICharacterSelectBoots>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName, true);
                break;

            case PlayerBodyType.BracersLeft:
                Object.FindAnyObjectByType<UICharacterSelectBracers>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.BracersRight:
                Object.FindAnyObjectByType<UICharacterSelectBracers>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName, true);
                break;

            case PlayerBodyType.GlovesLeft:
                Object.FindAnyObjectByType<UICharacterSelectGloves>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.GlovesRight:
                Object.FindAnyObjectByType<UICharacterSelectGloves>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName, true);
                break;

            case PlayerBodyType.Chest:
                Object.FindAnyObjectByType<UICharacterSelectChest>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.Trousers:
                Object.FindAnyObjectByType<UICharacterSelectTrousers>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.ShouldersLeft:
                Object.FindAnyObjectByType<UICharacterSelectShoulders>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName);
                break;

            case PlayerBodyType.ShouldersRight:
                Object.FindAnyObjectByType<UICharacterSelectShoulders>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName, true);
                break;

            // Grouped types with no selector are ignored. Any enum value not listed here at all
            // also does nothing, because the switch has no default.
            case PlayerBodyType.Scar:
            case PlayerBodyType.Skin:
            case PlayerBodyType.Male:
            case PlayerBodyType.Female:
            case PlayerBodyType.Helmet:
                break;
        }
    }

    /// <summary>
    /// Returns a part name for GenerateRandomCharacterPic. In reset mode it takes the entry at
    /// index 0 of the selector; otherwise it takes a random entry through
    /// ReturnAndSetRandomElement. Left and right pieces share one selector, so both sides receive a
    /// name from the same source.
    /// </summary>
    string ReturnStringBodyPartName(PlayerManager.PlayerBodyType bodyType, bool isResetVisual = false)
    {
        switch (bodyType)
        {
            case PlayerBodyType.Head:
                var head = Object.FindObjectOfType<UICharacterSelectHead>(true);
                return isResetVisual ? head.ReturnFromSelectedIndex(0) : head.ReturnAndSetRandomElement();

            case PlayerBodyType.Ears:
                var ears = Object.FindObjectOfType<UICharacterSelectEars>(true);
                return isResetVisual ? ears.ReturnFromSelectedIndex(0) : ears.ReturnAndSetRandomElement();

            case PlayerBodyType.Beard:
                var beard = Object.FindObjectOfType<UICharacterSelectFacialHair>(true);
                return isResetVisual ? beard.ReturnFromSelectedIndex(0) : beard.ReturnAndSetRandomElement();

            case PlayerBodyType.BodyPaint:
                var bodyPaint = Object.FindObjectOfType<UICharacterSelectBodyPaint>(true);
                return isResetVisual ? bodyPaint.ReturnFromSelectedIndex(0) : bodyPaint.ReturnAndSetRandomElement();

            case PlayerBodyType.Hair:
                var hair = Object.FindObjectOfType<UICharacterSelectHair>(true);
                return isResetVisual ? hair.ReturnFromSelectedIndex(0) : hair.ReturnAndSetRandomElement();

            case PlayerBodyType.EyeBrows:
                var eyeBrows = Object.FindObjectOfType<UICharacterSelectEyeBrows>(true);
                return isResetVisual ? eyeBrows.ReturnFromSelectedIndex(0) : eyeBrows.ReturnAndSetRandomElement();

            case PlayerBodyType.Eyes:
                var eyes = Object.FindObjectOfType<UICharacterSelectEyes>(true);
                return isResetVisual ? eyes.ReturnFromSelectedIndex(0) : eyes.ReturnAndSetRandomElement();

            case PlayerBodyType.HeadCoverHair:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectHeadCoverHair>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectHeadCoverHair>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.HeadCoverHelmet:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectHelmet>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectHelmet>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.HeadCoverNoFacialHair:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoFacialHair>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoFacialHair>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.HeadCoverNoHair:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoHair>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectHeadCoverNoHair>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            // Left and right cases are stacked, so BootsLeft and BootsRight each get their own
            // call and may receive different random names.
            case PlayerBodyType.BootsRight:
            case PlayerBodyType.BootsLeft:

                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectBoots>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectBoots>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.BracersLeft:
            case PlayerBodyType.BracersRight:

                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectBracers>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectBracers>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.GlovesLeft:
            case PlayerBodyType.GlovesRight:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectGloves>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectGloves>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.Chest:
                var chest = Object.FindAnyObjectByType<UICharacterSelectChest>(FindObjectsInactive.Include);
                return isResetVisual ? chest.ReturnFromSelectedIndex(0) : chest.ReturnAndSetRandomElement();

            case PlayerBodyType.Trousers:
                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectTrousers>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectTrousers>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            case PlayerBodyType.ShouldersLeft:
            case PlayerBodyType.ShouldersRight:

                return isResetVisual ? Object.FindAnyObjectByType<UICharacterSelectShoulders>(FindObjectsInactive.Include).ReturnFromSelectedIndex(0) : Object.FindAnyObjectByType<UICharacterSelectShoulders>(FindObjectsInactive.Include).ReturnAndSetRandomElement();

            // Scar, Skin, Male, Female, Helmet and None land here and get an empty item name in
            // the generated customization.
            default:
                return string.Empty;
        }
    }
    #endregion

    #region DebugComponents
    /// <summary>
    /// Inverts every panel individually, then rewires the NPC buttons, because whether the main
    /// menu and its stat and trait managers exist can change between openings.
    /// </summary>
    public void OpenPanel()
    {
        for (int i = 0; i < panelsToSwitch.Length; i++)
        {
            panelsToSwitch[i].SetActive(!panelsToSwitch[i].activeSelf);
        }

        UpdateButtonEvents();
    }

    /// <summary>
    /// Toggles the CombatManager flag for team invisibility; the combat code reads the flag.
    /// </summary>
    void SwitchInvisibility()
    {
        CombatManager.Instance.IsTeamInvisible = !CombatManager.Instance.IsTeamInvisible;
    }

    void IgnoreDmgs()
    {
        CombatManager.Instance.IsTeamIgnoreDmgs = !CombatManager.Instance.IsTeamIgnoreDmgs;
    }

    void ToggleOcclusion()
    {
        Camera.main.useOcclusionCulling = !Camera.main.useOcclusionCulling;
    }

    void IgnoreTiles()
    {
        PlayerMovement.Instance.IgnoreTiles = !PlayerMovement.Instance.IgnoreTiles;
    }

    /// <summary>
    /// Marks every binding stone from the scriptable object as discovered. Unknown ids get a new
    /// entry built from the stored level, position, rotation and id, and existing entries only get
    /// isDiscovered set, keeping their other fields.
    /// </summary>
    public void UnlockBindingStones()
    {
        var bindingStone = BindingStoneManager.Instance.bindingStonesSO;

        for (int i = 0; i < bindingStone.bindingStonesProperties.Count; i++)
        {
            if (!BindingStoneManager.Instance.DictOfBindingStonesDiscovered.ContainsKey(bindingStone.bindingStonesProperties[i]._Id))
            {
                BindingStoneManager.Instance.DictOfBindingStonesDiscovered.Add(bindingStone.bindingStonesProperties[i]._Id,
                    new BindingStoneManager.BindingStoneProperties()
                    {
                        levelLocationName = bindingStone.bindingStonesProperties[i].levelLocationName,
                        isDiscovered = true,
                        position = bindingStone.bindingStonesProperties[i].position,
                        eulerAngles = bindingStone.bindingStonesProperties[i].eulerAngles,
                        gUID = bindingStone.bindingStonesProperties[i]._Id,
                    });
            }
            else
                BindingStoneManager.Instance.DictOfBindingStonesDiscovered[bindingStone.bindingStonesProperties[i]._Id].isDiscovered = true;
        }
    }

    /// <summary>
    /// Calls the debug map display with the stored position of each entry in
    /// visitedTilesAttributes; tiles missing from that dictionary are not covered.
    /// </summary>
    public void UnlockMap()
    {
        // visit every tiles in the world
        foreach (var tiles in WorldMapManager.Instance.visitedTilesAttributes)
            WorldMapManager.Instance.DebugMapDisplay(tiles.Value.pos);
    }

    /// <summary>
    /// Applies -25 health to every player through the shared health formula; the two false flags
    /// are passed as given.
    /// </summary>
    public void ReduceHealthPlayers()
    {
        PlayerFormulas.UpdateAllPlayersHealth(-25, false, false);
    }

    /// <summary>
    /// Kills at most one character per click: the first living member found scanning from the end
    /// of the team list gets -1000 health, then the loop stops. If everyone is already dead,
    /// nothing happens.
    /// </summary>
    public void KillPlayer()
    {
        var allPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam().ToList();

        // inverse for loop to see all current characters first before lookin at the other avatars
        for (int i = allPlayers.Count - 1; i >= 0; i--)
        {
            if (!allPlayers[i].IsPlayerDead)
            {
                PlayerFormulas.UpdatePlayerHealth(allPlayers[i], -1000, false);
                break;
            }
        }
    }

    /// <summary>
    /// Revives only the currently selected character; ReviveAllPlayers handles the whole team.
    /// </summary>
    public void RevivePlayer()
    {
        PlayerFormulas.RevivePlayer(PlayerManager.Instance.ReturnCurrentSelectedCharacter());
    }

    public void ReviveAllPlayers()
    {
        PlayerFormulas.ReviveAllPlayers();
    }

    /// <summary>
    /// Sets every skill of the selected character to its max level without spending points.
    /// </summary>
    public void UpgradeAllSkills()
    {
        var currentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < currentPlayer.playerSkills.Count; i++)
        {
            int? skillCost = SkillsManager.instance.ReturnSkillCost(currentPlayer.playerSkills[i], currentPlayer.attributes.playerClass.ToString());

            // Skills whose cost is known and below 1 are left as they are. A null cost does not
            // skip, so skills without a resolvable cost are maxed too.
            if (skillCost.HasValue && skillCost.Value < 1)
                continue;

            currentPlayer.playerSkills[i].currentLevel = currentPlayer.playerSkills[i].maxLevel;
        }
    }

    /// <summary>
    /// For each team member, re-adds every spell key already in that member's learnt-spell
    /// dictionary to the found list, skipping spells marked as not learnable.
    /// </summary>
    public void UnlockSpells()
    {
        var team = PlayerManager.Instance.ReturnAllCharacterInTeam();

        for (int i = 0; i < team.Count; i++)
        {
            var dict = team[i].dictOfLearntSpells;

            // ToList snapshots the keys, so the dictionary can change inside AddSpellToFoundList
            // without invalidating the enumeration.
            foreach (var key in dict.Keys.ToList())
            {
                if (!SpellsManager.Instance.ReturnSpellReference(key).canBeLearnt)
                    continue;

                SpellsManager.Instance.AddSpellToFoundList(key, team[i]);
            }
        }
    }

    /// <summary>
    /// Re-adds every rune already in dictOfFoundSpellRunes through AddRuneToDict; the keys are
    /// snapshotted first so the dictionary may change while the loop runs.
    /// </summary>
    public void UnlockRunes()
    {
        var foundRunes = PlayerManager.Instance.dictOfFoundSpellRunes;

        // initialise out the list of keys and load each runes
        foreach (var key in foundRunes.Keys.ToList())
            PlayerManager.Instance.AddRuneToDict(key);
    }

    /// <summary>
    /// Lists the LightCustomSettings in the level containing the player's last known position;
    /// clicking an entry forces that light setup. The clones go into streamingsButton, which the
    /// two streaming lists also use, so a later toggle of any of the three can destroy these
    /// buttons.
    /// </summary>
    public void ShowAmbientLight()
    {
        int count = 0;
        int added = 0;

        var values = ((AreaLocation.AreaLocationName[])System.Enum.GetValues(typeof(AreaLocation.AreaLocationName))).Cast<AreaLocation.AreaLocationName>().ToList();
        // Compares each component's scene name with the level enum name the scenes manager returns
        // for the player's position, so lights in other loaded scenes are left out.
        var ambientLightsSettings = Object.FindObjectsByType<LightCustomSettings>(FindObjectsSortMode.None).Where(x => x.gameObject.scene.name == ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition).ToString()).ToList();

        ClearButtonList(allSubResourcesButton);

        // count stays 0, so the clones are placed at sibling indices 1, 2, 3… right after the
        // first child of the template's parent.
        if (!showAmbientLights)
        {
            foreach (var ambiantLights in ambientLightsSettings)
            {
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = ambiantLights.name;

                resource.GetComponent<Image>().color = new Color32(175, 175, 175, 255);
                // The foreach variable is captured per iteration in C# 5 and later, so each button
                // forces its own light.
                resource.GetComponent<Button>().onClick.AddListener(() => SwitchAmbientLight(ambiantLights));
                added++;

                streamingsButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < streamingsButton.Count; i++)
                Destroy(streamingsButton[i]);

            streamingsButton.Clear();
        }

        showAmbientLights = !showAmbientLights;
    }


    public void SwitchAmbientLight(LightCustomSettings lightCustom)
    {
        lightCustom.ForceLightSetup();
    }

    /// <summary>
    /// Shows, without click actions, each loaded scene that has a root object named
    /// InitializeLevel: pink when that root is active, gray when inactive. It shares the
    /// streamLevels flag with StreamingLevels, so the two buttons alternate one show/hide state.
    /// </summary>
    public void ShowStreamedLevels()
    {
        int count = 0;
        int added = 0;

        var values = ((LevelManager.AllLevels[])System.Enum.GetValues(typeof(LevelManager.AllLevels))).Cast<LevelManager.AllLevels>().ToList();
        Dictionary<string, bool> openedLevelSubScene = new Dictionary<string, bool>();

        // Count the total number of loaded level scenes (excludes local scene and other scenes like core, menu etc.)
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            // Matching here is by object name, whereas StreamLevel and ReturnIfRootIsActivated
            // match by the InitializeLevel tag.
            var allRootObjects = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects().Where(x => x.name == "InitializeLevel").ToList();
            if (allRootObjects != null && allRootObjects.Count > 0)
            {
                if (!openedLevelSubScene.ContainsKey(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name))
                    openedLevelSubScene.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name, allRootObjects[0].activeSelf);

                else
                    openedLevelSubScene[UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name] = allRootObjects[0].activeSelf;
            }
        }

        ClearButtonList(allSubResourcesButton);

        if (!streamLevels)
        {
            foreach (var value in openedLevelSubScene)
            {
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = value.Key.ToString();

                // 255/153/153 divided by 255 gives the light red used for active roots.
                resource.GetComponent<Image>().color = value.Value ? new Color(255f / 255f, 153f / 255f, 153f / 255f) : Color.gray;
                added++;

                streamingsButton.Add(resource);
            }
        }
        else
        {
            for (int i = 0; i < streamingsButton.Count; i++)
                Destroy(streamingsButton[i]);

            streamingsButton.Clear();
        }

        streamLevels = !streamLevels;
    }

    /// <summary>
    /// Lists every acoustics entry known to AcousticsManager. Disposed interops get the
    /// "(Disposed)" suffix and a red background, and the most recently checked file gets " (Last)"
    /// and green. When an entry is both, the green wins because it is assigned second.
    /// </summary>
    public void ShowAcousticsFiles()
    {
        int count = 0;
        int added = 0;

        ClearButtonList(allSubResourcesButton);

        if (!acousticsLevel)
        {
            foreach (var acoustics in AcousticsManager.Instance.dictOfAllAcousticsInteropMap)
            {
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + added + 1);

                // The disposed suffix has no leading space, so a key such as "Cave" shows as
                // "Cave(Disposed)".
                resource.GetComponentInChildren<TextMeshProUGUI>().text = acoustics.Key + (acoustics.Value.acousticsInterop.IsDisposed() ? "(Disposed)" : "");

                bool isLastChecked = AcousticsManager.Instance.last_AceFile == acoustics.Key;
                resource.GetComponentInChildren<TextMeshProUGUI>().text += isLastChecked ? " (Last)" : ""; ;

                resource.GetComponent<Image>().color = acoustics.Value.acousticsInterop.IsDisposed() ? Color.red : (Color)new Color32(150, 150, 150, 255);
                resource.GetComponent<Image>().color = isLastChecked ? Color.green : resource.GetComponent<Image>().color;
                added++;

                acousticsButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < acousticsButton.Count; i++)
                Destroy(acousticsButton[i]);

            acousticsButton.Clear();
        }

        acousticsLevel = !acousticsLevel;
    }

    /// <summary>
    /// Lists every level enum value except Nightmare ones, each wired to StreamLevel, which loads,
    /// unloads or reveals that scene. The show/hide state is the same streamLevels flag that
    /// ShowStreamedLevels uses.
    /// </summary>
    public void StreamingLevels()
    {
        int count = 0;
        int added = 0;

        var values = ((LevelManager.AllLevels[])System.Enum.GetValues(typeof(LevelManager.AllLevels))).Cast<LevelManager.AllLevels>();

        ClearButtonList(allSubResourcesButton);

        if (!streamLevels)
        {
            foreach (var key in values)
            {
                // Substring test on the enum name, so any level whose name contains "Nightmare" is
                // left off the list.
                if (key.ToString().Contains("Nightmare"))
                    continue;

                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = key.ToString();

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                // key is the foreach variable, captured per iteration, so each button streams its
                // own level.
                resource.GetComponent<Button>().onClick.AddListener(() => StreamLevel(key.ToString()));
                added++;

                streamingsButton.Add(resource);
            }
        }
        else
        {
            for (int i = 0; i < streamingsButton.Count; i++)
                Destroy(streamingsButton[i]);

            streamingsButton.Clear();
        }

        streamLevels = !streamLevels;
    }

    /// <summary>
    /// Picks one of three actions. A loaded scene with an active tagged root is unloaded, after
    /// LevelManager is told first. If no tagged root is found, meaning the scene isn't loaded or
    /// has no such root, it is loaded additively and its root activated. A loaded scene with an
    /// inactive root is enabled through LevelManager.
    /// </summary>
    public void StreamLevel(string levelName)
    {
        bool isSceneFound = false;
        bool isRootMissing;

        // look for scene
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name == levelName.ToString())
                isSceneFound = true;
        }

        var isRootActive = ReturnIfRootIsActivated(levelName, out isRootMissing);

        // The unload callback runs before UnloadSceneAsync so listeners are notified while the
        // scene's objects still exist.
        if (isSceneFound && isRootActive)
        {
            LevelManager.Instance.TriggerCallBackEventForUnloadingScenes(new List<string>() { levelName });
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(levelName);
        }
        else if (isRootMissing)
            StartCoroutine(ActivateSceneRootGameObject(levelName));
        else
            LevelManager.Instance.EnableSceneRootPrefab(levelName, true);
    }

    /// <summary>
    /// Returns the active state of the first root tagged InitializeLevel in the scene with the
    /// given name. wasNotFound is true when no such scene is loaded, or when it has no root with
    /// that tag; the return value is then false.
    /// </summary>
    bool ReturnIfRootIsActivated(string levelName, out bool wasNotFound)
    {
        wasNotFound = false;

        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name == levelName)
            {
                // When a scene of that name has no tagged root, the loop continues, so another
                // scene with the same name can still supply one.
                var allRootObjects = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects().Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel))).ToList();
                if (allRootObjects.Count > 0)
                    return allRootObjects[0].activeSelf;
            }
        }

        wasNotFound = true;
        return false;
    }

    /// <summary>
    /// Loads the scene additively and waits frame by frame until it is done. It then activates
    /// every inactive root tagged InitializeLevel in all loaded scenes, not only the one just
    /// loaded.
    /// </summary>
    IEnumerator ActivateSceneRootGameObject(string sceneName)
    {
        // Load the scene asynchronously
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);

        //// Wait until the scene is fully loaded
        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // The scan covers every loaded scene, so inactive tagged roots elsewhere are activated as
        // a side effect.
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            // Get the loaded scene
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);

            // Find the root game objects in the scene
            var allRootObjects = scene.GetRootGameObjects().Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel)));

            // Activate the selected scene (container gameObject) to load it
            foreach (var go in allRootObjects.ToList())
            {
                if (!go.activeSelf)
                    go.SetActive(true);
            }
        }

        // end of coroutine
        yield return null;
    }

    /// <summary>
    /// Lists every spell in SpellsManager's reference dictionary inside the spell scroll content,
    /// placed after the show button's own sibling index. Clicking a clone spawns that spell in
    /// front of the player.
    /// </summary>
    public void ShowAllSpells()
    {
        int parentCount = showAllSpells.transform.GetSiblingIndex();
        int added = 0;

        if (!showSpells)
        {
            foreach (var keyString in SpellsManager.Instance.DictOfSpellsRef)
            {
                // The clones copy the show button itself, but the listeners added through
                // onClick.AddListener at runtime are not carried over by Instantiate, so a clone
                // only does what the listener below gives it.
                GameObject resource = Instantiate(showAllSpells.gameObject, spellScrollContent.transform);
                resource.transform.SetSiblingIndex(parentCount + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = keyString.Key.ToString();

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;

                // Dark red marks spells whose spellCombinaison is empty or null; all others are
                // gray.
                if (keyString.Value.spellCombinaison.IsEmptyOrNull())
                    resource.GetComponent<Image>().color = new Color32(150, 15, 15, 255);
                else
                    resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);

                resource.GetComponent<Button>().onClick.AddListener(() => SpawnSpell(keyString.Key));

                added++;

                spellsButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < spellsButton.Count; i++)
                Destroy(spellsButton[i]);

            spellsButton.Clear();
        }

        showSpells = !showSpells;
    }

    /// <summary>
    /// Instantiates the spell prefab 2.5 units in front of the player, raised by
    /// offsetSpellSpawnUp, with the player's rotation. It then configures the first ProjectileOwner
    /// found on it, inactive children included.
    /// </summary>
    public void SpawnSpell(string spellName)
    {
        Vector3 spawnPos = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * 2.5f + Vector3.up * PlayerMovement.Instance.offsetSpellSpawnUp;
        var magicalStaff = Instantiate(AssetsManager.Instance.ReturnSelectedGameObject(spellName, AssetsManager.Instance.mySpellsAssets), spawnPos, PlayerMovement.Instance.playerTr.rotation).GetComponentInChildren<ProjectileOwner>(true);
        var spellData = SpellsManager.Instance.ReturnSerializedSpell(spellName);

        // Prefabs with no ProjectileOwner are still instantiated but left unconfigured.
        if (magicalStaff)
        {
            magicalStaff.IsMagicalProjectile = true;
            magicalStaff.MySpell = spellData;
            magicalStaff.Player = PlayerManager.Instance.ReturnCharacterPlayer();
        }
    }


    /// <summary>
    /// Passes the selected character's maxMana as the amount to UpdateCurrentMana.
    /// </summary>
    public void MaxMana()
    {
        PlayerFormulas.UpdateCurrentMana(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.maxMana);
    }

    /// <summary>
    /// Passes the selected character's maxHealth as the amount to the same health update that
    /// KillPlayer uses with -1000.
    /// </summary>
    public void MaxHealth()
    {
        PlayerFormulas.UpdatePlayerHealth(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.maxHealth, false);
    }

    public void ToggleUnderwater()
    {
        WaterManager.Instance.ignoreWaterEffects = !WaterManager.Instance.ignoreWaterEffects;
    }

    /// <summary>
    /// Repeats the XP grant lvlCnt times. Each pass gives all players the amount returned by
    /// ReturnCurrentXPLevel for the selected character, re-read every pass, so the five-level
    /// button grants five successive amounts.
    /// </summary>
    public void PlayerLevelUp(int lvlCnt)
    {
        for (int i = 0; i < lvlCnt; i++)
            PlayerFormulas.UpdateAllPlayersXP(PlayerFormulas.ReturnCurrentXPLevel(PlayerManager.Instance.ReturnCurrentSelectedCharacter()), false);
    }

    /// <summary>
    /// Lists armor type names; clicking one gives the team every boot, chest, trousers, glove,
    /// helmet and bracer item whose name contains that type.
    /// </summary>
    public void AddArmorType()
    {
        int count = 0;
        // Names containing "None" are dropped by substring test, not by exact match.
        List<string> myArmors = ((ResourcesEnum.ArmorType[])System.Enum.GetValues(typeof(ResourcesEnum.ArmorType))).Cast<ResourcesEnum.ArmorType>().ToList().Select(x => x.ToString()).Where(x => !x.Contains("None")).ToList();

        ClearButtonList(allSubResourcesButton);

        if (!showArmors)
        {
            for (int i = 0; i < myArmors.Count; i++)
            {
                // Copy of the loop index for the closure. Capturing i directly would leave every
                // button reading the final value of i.
                int tempX = i;
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + i + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = myArmors[i];

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resource.GetComponent<Button>().onClick.AddListener(() => SpawnArmorType(myArmors[tempX]));

                armorsButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < armorsButton.Count; i++)
                Destroy(armorsButton[i]);

            armorsButton.Clear();
        }

        showArmors = !showArmors;
    }

    /// <summary>
    /// Collects matching items from six armor databases in a fixed order: boots, chest, trousers,
    /// gloves, helmet, bracers. It then hands them to UpdateInventory, which spreads them across
    /// the team.
    /// </summary>
    public void SpawnArmorType(string armorType)
    {
        var bootsSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Boots));
        var chestSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Chest));
        var trousersSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Trousers));
        var glovesSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Gloves));
        var helmetSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Helmet));
        var bracersSO = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Bracers));

        // Matching is a case-sensitive substring test, so an item name containing the type word
        // anywhere is included.
        List<ResourcesItem> items = new List<ResourcesItem>();

        for (int i = 0; i < bootsSO.Count; i++)
        {
            if (bootsSO[i].itemName.Contains(armorType))
                items.Add(bootsSO[i]);
        }

        for (int i = 0; i < chestSO.Count; i++)
        {
            if (chestSO[i].itemName.Contains(armorType))
                items.Add(chestSO[i]);
        }

        for (int i = 0; i < trousersSO.Count; i++)
        {
            if (trousersSO[i].itemName.Contains(armorType))
                items.Add(trousersSO[i]);
        }

        for (int i = 0; i < glovesSO.Count; i++)
        {
            if (glovesSO[i].itemName.Contains(armorType))
                items.Add(glovesSO[i]);
        }

        for (int i = 0; i < helmetSO.Count; i++)
        {
            if (helmetSO[i].itemName.Contains(armorType))
                items.Add(helmetSO[i]);
        }

        for (int i = 0; i < bracersSO.Count; i++)
        {
            if (bracersSO[i].itemName.Contains(armorType))
                items.Add(bracersSO[i]);
        }

        // An empty list still reaches UpdateInventory, which then adds nothing but still refreshes
        // the inventory UI.
        UpdateInventory(items);
    }
    #endregion

    #region Stats
    /// <summary>
    /// Increments the selected character's available skill points, then raises the inventory-change
    /// callback.
    /// </summary>
    public void AddSkillPoint()
    {
        PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.availableSkillPoints++;
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
    }

    /// <summary>
    /// Lists one "+5" button per ability type returned by ResourcesEnum, placed after the stat
    /// button's sibling index.
    /// </summary>
    public void DebugIncreaseStats()
    {
        int parentCount = debugIncreaseStat.transform.GetSiblingIndex();

        List<string> statsString = new List<string>();
        statsString.Add("Strength");
        statsString.Add("Dexterity");
        statsString.Add("Constitution");
        statsString.Add("Wisdom");
        statsString.Add("Luck");

        var abilities = ResourcesEnum.ReturnAllAbilityType();

        if (!showStats)
        {
            for (int i = 0; i < abilities.Count; i++)
            {
                int tempX = i;
                GameObject resource = Instantiate(debugIncreaseStat.gameObject, debugIncreaseStat.transform.parent);
                resource.transform.SetSiblingIndex(parentCount + i + 1);

                // The label is the ability's string form followed directly by "+5"; IncreaseStats
                // applies the same 5.
                resource.GetComponentInChildren<TextMeshProUGUI>().text = ResourcesEnum.ReturnAbilityString(abilities[i]) + "+5";

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resource.GetComponent<Button>().onClick.AddListener(() => IncreaseStats(abilities[tempX]));

                statsButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < statsButton.Count; i++)
                Destroy(statsButton[i]);

            statsButton.Clear();
        }

        showStats = !showStats;
    }

    /// <summary>
    /// Adds 5 to the given ability through PlayerManager, passing null as the first argument.
    /// </summary>
    public void IncreaseStats(ResourcesEnum.AbilityType abilityType)
    {
        PlayerManager.Instance.IncreaseCurrentPlayerStat(null, abilityType, 5);
    }

    /// <summary>
    /// Logs, for each armor type name plus "Shield", the summed weight of every armor or shield
    /// item whose name contains that key. It also logs each shield item's own weight. Nothing in
    /// the game state changes.
    /// </summary>
    public void DebugEncombrance()
    {
        Dictionary<string, float> encombranceItemsDictionary = new Dictionary<string, float>();
        Dictionary<string, float> encombranceTotalDictionary = new Dictionary<string, float>();

        var armorTypes = ((ResourcesEnum.ArmorType[])System.Enum.GetValues(typeof(ResourcesEnum.ArmorType))).Cast<ResourcesEnum.ArmorType>().ToList();
        for (int i = 0; i < armorTypes.Count; i++)
        {
            encombranceItemsDictionary.Add(armorTypes[i].ToString(), 0);
            encombranceTotalDictionary.Add(armorTypes[i].ToString(), 0);
        }

        // "Shield" is added by hand because it is not an ArmorType value. Dictionary.Add would
        // throw if the enum ever contained a value with the same name.
        encombranceItemsDictionary.Add("Shield", 0);
        encombranceTotalDictionary.Add("Shield", 0);

        foreach (var resourceDB in ResourceManager.Instance.DictOfResourcesItemRef)
        {
            if (!ResourceManager.Instance.ReturnIfClassIsArmorOrShield(resourceDB.Key))
                continue;

            foreach (var item in resourceDB.Value)
            {
                foreach (var encombranceVariable in encombranceItemsDictionary)
                {
                    // An item whose name contains several keys adds its weight to each of them, so
                    // totals can overlap.
                    if (item.itemName.Contains(encombranceVariable.Key))
                        encombranceTotalDictionary[encombranceVariable.Key] += item.weight;
                }
            }

            // Shield items get a second, per-item log after the shared totals pass.
            if (resourceDB.Key == typeof(Shield))
            {
                foreach (var item in resourceDB.Value)
                    Debug.Log(item.itemName + " " + item.weight);
            }
        }

        // log
        foreach (var encombranceVariable in encombranceTotalDictionary)
            Debug.Log(encombranceVariable.Key + " " + encombranceVariable.Value);
    }
    #endregion
    #region ResourcesAndBankAndInventory
    /// <summary>
    /// Unlocks every hideout, then raises the bank capacity.
    /// </summary>
    public void AddBankCharacter()
    {
        HideoutManager.Instance.UnlockAllHideouts();
        BankManager.instance.IncreaseHideoutCapacity();
    }

    /// <summary>
    /// Adds to the backpack the quantities shown on every visible crafting slot, in full stacks
    /// plus one remainder stack. For 25 required and maxStackable 10: quotient 2 and remainder 5
    /// give stacks of 10, 10 and 5.
    /// </summary>
    public void SpawnCurrentIngredients()
    {
        var resourcesToUpdate = Object.FindObjectsByType<UICraftingSlotUpdate>(FindObjectsSortMode.None).ToList();
        for (int i = 0; i < resourcesToUpdate.Count; i++)
        {
            // int.Parse throws on any required-text that isn't a plain integer, which stops the
            // remaining slots from being filled.
            int valueToAdd = int.Parse(resourcesToUpdate[i].textRequired.text);
            var item = ResourceManager.Instance.ReturnItemInstance(resourcesToUpdate[i].name);

            if (item != null)
            {
                // A maxStackable below 1 is treated as 1, so 25 required becomes 25 single adds
                // instead of a division by zero.
                int stackable = item.maxStackable;
                if (stackable < 1)
                    stackable = 1;

                int remainder = (valueToAdd % stackable);
                int quotient = (valueToAdd / stackable);

                for (int j = 0; j < quotient; j++)
                    InventoryManager.Instance.UpdateInventory(item, stackable, InventoryManager.InventorySection.BackPack);

                if (remainder > 0)
                    InventoryManager.Instance.UpdateInventory(item, remainder, InventoryManager.InventorySection.BackPack);
            }
        }
    }

    /// <summary>
    /// Uses the sprite name of the first active crafting result slot as the item key, builds a new
    /// serialized instance, and gives it to the team.
    /// </summary>
    public void SpawnCurrentRecipe()
    {
        var craftedItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(Object.FindObjectOfType<UICraftingResultSlotInstance>().spriteResult.name);

        UpdateInventory(new List<ResourcesItem>() { craftedItem });
    }

    /// <summary>
    /// Unlocks every recipe and refreshes the recipe tab list; the warning tells the tester to
    /// reopen the crafting panel.
    /// </summary>
    public void UnlockAllRecipes()
    {
        ResourceManager.Instance.UnlockAllRecipes();
        UICraftingTabManager.Instance.RefreshListOfRecipes();
        Debug.LogWarning("Please close and open your crafting panel");
    }

    /// <summary>
    /// Empties only the selected character's inventory, then raises the inventory-change callback;
    /// the message asks for the inventory UI to be reopened.
    /// </summary>
    public void ClearInventory()
    {
        // don't bother cleaning stats data, we are suppose to get rid of an ennemy or something
        PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory.Clear();
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "CLEANING INV - If the inventory is opened, please close it and reopen it to empty the inventory UI", Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Same as ClearInventory but for every team member.
    /// </summary>
    public void ClearAllInventories()
    {
        var team = PlayerManager.Instance.ReturnAllCharacterInTeam();

        for (int i = 0; i < team.Count; i++)
            team[i].inventory.Clear();

        // don't bother cleaning stats data, we are suppose to get rid of an ennemy or something
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "CLEANING INV - If the inventory is opened, please close it and reopen it to empty the inventory UI", Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Queues a UI message containing Time.time, so each click produces distinct text.
    /// </summary>
    public void AddMessageButton()
    {
        UIMessageContainer.Instance.AddMessage("Debug Message! " + Time.time, false);
    }

    /// <summary>
    /// Gives the team every Raw item and then every Refined item, each at full stack size, through
    /// UpdateInventory.
    /// </summary>
    public void AddAllResources()
    {
        var rawOnly = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Raw));
        UpdateInventory(rawOnly);

        var refinedOnly = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Refined));
        UpdateInventory(refinedOnly);
    }

    /// <summary>
    /// Sends every Raw and then every Refined item to the bank at full stack. Quantity 1 divides
    /// the item count by one, so nothing is skipped. The open inventory views are then refreshed.
    /// </summary>
    public void AddRandomResourceBank()
    {
        var rawOnly = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Raw));
        UpdateBankInventory(rawOnly, 1);

        var refinedOnly = ResourceManager.Instance.ReturnItemsDataBaseFromClass(typeof(Refined));
        UpdateBankInventory(refinedOnly, 1);

        RefreshInventory();
    }

    /// <summary>
    /// Only active UIPlayerInventory components are found here, because the default search excludes
    /// inactive objects, unlike the search in UpdateInventory.
    /// </summary>
    public void RefreshInventory()
    {
        var inventories = Object.FindObjectsByType<UIPlayerInventory>(FindObjectsSortMode.None);

        if (inventories.Length > 0)
        {
            foreach (var inventory in inventories)
                inventory.RefreshInventoryOnCharacterSwitch();
        }
    }

    /// <summary>
    /// Adds the first items.Count / quantity entries, each at its maxStackable. For 10 items and
    /// quantity 2 that is the first 5. A quantity of 0 throws DivideByZeroException.
    /// </summary>
    public void UpdateBankInventory(List<ResourcesItem> items, int quantity)
    {
        for (int i = 0; i < items.Count / quantity; i++)
            BankManager.instance.AddItemToBank(items[i], items[i].maxStackable);
    }

    /// <summary>
    /// Hands items to team members in order, moving to the next member when the current inventory
    /// is full. For 10 items and a first member who fills after 6, the second member gets items 6
    /// to 9. Items that fit no one are dropped, and every UIPlayerInventory, inactive included, is
    /// refreshed afterwards.
    /// </summary>
    public void UpdateInventory(List<ResourcesItem> items)
    {
        var team = PlayerManager.Instance.ReturnAllCharacterInTeam();

        int sessionCnt = 0;
        int itemCnt = 0;

        for (int p = 0; p < team.Count; p++)
        {
            // sessionCnt holds the index at which the previous member filled up, so the next
            // member resumes from that item instead of restarting.
            for (int i = sessionCnt; i < items.Count; i++)
            {
                // Fullness is checked before every add, so a member whose inventory is already
                // full passes the same start index on to the next member.
                if (InventoryManager.Instance.ReturnIfInventoryFull(team[p], out _))
                {
                    sessionCnt = i;
                    break;
                }

                InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(default, InventoryManager.Instance.ReturnNewItemWithSerializedResource(items[i]), items[i].maxStackable, InventoryManager.InventorySection.None, team[p]);
                itemCnt++;
            }

            // itemCnt counts only successful adds, so the outer loop stops as soon as every item
            // has been placed.
            if (itemCnt >= items.Count)
                break;
        }

        // The refresh runs even when nothing was added.
        var allUiInventory = Object.FindObjectsByType<UIPlayerInventory>(FindObjectsInactive.Include, FindObjectsSortMode.None).ToList();

        for (int i = 0; i < allUiInventory.Count; i++)
            allUiInventory[i].RefreshInventoryOnCharacterSwitch();
    }
    #endregion

    #region Localization
    /// <summary>
    /// Lists one button per entry of languagesList, cloned from the loadLevel button and placed
    /// after the loadLanguage button's sibling index. Clicking one switches the I2 localization
    /// language.
    /// </summary>
    public void LoadLanguage()
    {
        int parentCount = loadLanguage.transform.GetSiblingIndex();

        if (!showLanguages)
        {
            for (int i = 0; i < languagesList.Count; i++)
            {
                int tempX = i;
                // The template is the level button rather than the language button, so the clones
                // take the level button's look.
                GameObject resource = Instantiate(loadLevel.gameObject, loadLevel.transform.parent);
                resource.transform.SetSiblingIndex(parentCount + i + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = languagesList[i];

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resource.GetComponent<Button>().onClick.AddListener(() => LoadLanguage(tempX));

                languageButton.Add(resource);
            }
        }
        else
        {
            for (int i = 0; i < languageButton.Count; i++)
                Destroy(languageButton[i]);

            languageButton.Clear();
        }

        showLanguages = !showLanguages;
    }

    /// <summary>
    /// Sets I2's current language by name. The index must be within languagesList, which the
    /// generated buttons guarantee.
    /// </summary>
    public void LoadLanguage(int x)
    {
        I2.Loc.LocalizationManager.CurrentLanguage = languagesList[x];
    }

    /// <summary>
    /// For every active enemy, sets the special ability to always use its success override and
    /// clears disableSpecialMove. Enemies without a CreatureSpecialAbility in their hierarchy are
    /// skipped.
    /// </summary>
    public void ForceSpecialAbilityButton()
    {
        var listOfEnemies = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy));
        foreach (var enemy in listOfEnemies)
        {
            var specialAbility = enemy.GetComponentInChildren<CreatureSpecialAbility>();
            if (specialAbility)
            {
                specialAbility.shouldOverrideSuccessPercentForSpecialMove = true;
                specialAbility.disableSpecialMove = false;
            }
        }
    }

    /// <summary>
    /// Sets disableSpecialMove on every enemy's special ability; ForceSpecialAbilityButton is the
    /// counterpart that clears it.
    /// </summary>
    public void DisableSpecialAbilityButton()
    {
        var listOfEnemies = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy));
        foreach (var enemy in listOfEnemies)
        {
            var specialAbility = enemy.GetComponentInChildren<CreatureSpecialAbility>();
            if (specialAbility)
                specialAbility.disableSpecialMove = true;
        }
    }

    /// <summary>
    /// Starts a delayed kill for every active enemy that has a BehaviorTree with a non-empty id.
    /// Enemies without one are left alive.
    /// </summary>
    public void KillCreatures()
    {
        var listOfEnemies = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy));

        foreach (var enemy in listOfEnemies)
        {
            if (enemy == null)
                continue;

            var btComponent = enemy.GetComponentInChildren<BehaviorTree>();
            // An empty _Id excludes the creature as well, not just a missing BehaviorTree.
            if (btComponent == null || string.IsNullOrEmpty(btComponent._Id))
                continue;

            StartCoroutine(DelayKillCreatures(enemy));
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then a random 0.1 to 0.35 s, so kills are staggered instead
    /// of all landing in one frame. It then passes 1000 to the creature's HP update.
    /// </summary>
    IEnumerator DelayKillCreatures(GameObject creature)
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(Random.Range(0.1f, 0.35f));

        // The creature may have been destroyed during the wait; Unity's null check catches that
        // and ends the coroutine.
        if (creature == null)
            yield break;

        var hpComponent = creature.GetComponentInChildren<CreatureHP>();
        if (hpComponent)
        {
            hpComponent.UpdateHP(1000, false, false, false, false);
        }
    }

    /// <summary>
    /// Sets the debug path-finding flag on every AStar component in the scene to the given value.
    /// </summary>
    public void TogglePathFinding(bool isEnable)
    {
        var allCreatures = Object.FindObjectsByType<Solvetec.AStar>(FindObjectsSortMode.None).ToList();
        if (allCreatures != null)
        {
            for (int i = 0; i < allCreatures.Count; i++)
                allCreatures[i].enableDebugPathFinding = isEnable;
        }
    }

    /// <summary>
    /// Inverts NightmareManager's flag for forcing the player into the nightmare.
    /// </summary>
    public void ForceNightmare()
    {
        NightmareManager.Instance.shouldForcePlayerIntoNightmare = !NightmareManager.Instance.shouldForcePlayerIntoNightmare;
    }

    /// <summary>
    /// Removes the debug primitives created by Utils, such as those drawn while path-finding debug
    /// is on.
    /// </summary>
    public void DeletePathFindingDebugPrimitive()
    {
        Utils.ClearDebugPrimitives();
    }

    /// <summary>
    /// Marks every even-indexed enemy (0, 2, 4…) in FindGameObjectsWithTag's order as friendly.
    /// Each tagged enemy must carry an AStar on its root, because GetComponent is used without a
    /// check.
    /// </summary>
    public void SetCreaturesFriend()
    {
        List<GameObject> creatures = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).ToList();
        for (int i = 0; i < creatures.Count; i++)
        {
            // With 5 enemies, indices 0, 2 and 4 become friendly and 1 and 3 keep their state.
            if (i % 2 == 0)
                creatures[i].GetComponent<Solvetec.AStar>().isCreatureFriendly = true;
        }
    }

    /// <summary>
    /// Lists creature types sorted by name; clicking one spawns that creature two grid sizes in
    /// front of the player.
    /// </summary>
    public void DisplayCreatures()
    {
        int parentCount = creaturesButton.transform.GetSiblingIndex();

        creaturesList.Clear();
        // The list is rebuilt and sorted identically on every call, so indices captured by earlier
        // buttons still map to the same names.
        creaturesList = ((Creatures.CreatureType[])System.Enum.GetValues(typeof(Creatures.CreatureType))).Cast<Creatures.CreatureType>().ToList().Select(x => x.ToString()).Where(x => !x.Contains("None")).ToList();
        creaturesList.Sort();

        // Clear the list
        ClearButtonList(allSubResourcesButton);

        if (!showCreatures)
        {
            for (int i = 0; i < creaturesList.Count; i++)
            {
                int tempX = i;
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(parentCount + i + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = creaturesList[i];

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                // tempX is the index into creaturesList that InstantiateCreature reads.
                resource.GetComponent<Button>().onClick.AddListener(() => InstantiateCreature(tempX));

                creatureButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < creatureButton.Count; i++)
                Destroy(creatureButton[i]);

            creatureButton.Clear();
        }

        showCreatures = !showCreatures;
    }

    /// <summary>
    /// Spawns a new character through the Village component on the object tagged Village. It only
    /// logs a warning when no such object is active.
    /// </summary>
    public void SpawnNewCharacter()
    {
        var village = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Village));

        if (village != null)
            village.GetComponent<Village>().SpawnCharacterAtPosition(null, false, PlayerLocation.PlayerLocationEnum.Village);

        else
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "The player is not in the village, so we can't spawn a character!", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Destroys enemy-tagged objects whose name contains "CreatureDummy", which covers instances
    /// named with Unity's "(Clone)" suffix.
    /// </summary>
    public void RemoveDummyCreature()
    {
        var creatures = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).Where(x => x.name.Contains("CreatureDummy")).ToList();

        for (int i = 0; i < creatures.Count; i++)
            Destroy(creatures[i]);
    }

    /// <summary>
    /// ReturnPlayerPosition doubles its argument, so the dummy appears 6 units in front of the
    /// player.
    /// </summary>
    public void InstantiateDummyCreature()
    {
        Instantiate(AssetsManager.Instance.dummyCreature, ReturnPlayerPosition(3), Quaternion.identity);
    }

    /// <summary>
    /// Spawns the prefab for the listed creature name 2 × gridSize units in front of the player,
    /// with no rotation.
    /// </summary>
    public void InstantiateCreature(int x)
    {
        GameObject creature = AssetsManager.Instance.ReturnSelectedGameObject(creaturesList[x], AssetsManager.Instance.myCreaturesAssets);
        // Strips "(Clone)" from the name of the object returned by the asset lookup before
        // instantiating it.
        creature.name = creature.name.Replace("(Clone)", "");

        Instantiate(creature, ReturnPlayerPosition(PlayerMovement.Instance.gridSize), Quaternion.identity);
    }

    /// <summary>
    /// Returns the player's position plus its forward direction times twice the offset; an offset
    /// of 3 gives 6 units ahead.
    /// </summary>
    Vector3 ReturnPlayerPosition(float forwardOffset)
    {
        return PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.forward * forwardOffset * 2;
    }

    /// <summary>
    /// Lists every trait in TraitsManager's reference dictionary after the show-traits button;
    /// clicking one applies it through ApplyTrait.
    /// </summary>
    public void ShowAllTraits()
    {
        var traits = TraitsManager.instance.DictOfTraitsRef;
        int parentCount = showAllTraits.transform.GetSiblingIndex();
        int added = 0;

        if (!showTraits)
        {
            foreach (var trait in traits)
            {
                GameObject resource = Instantiate(showAllTraits.gameObject, showAllTraits.transform.parent);
                resource.transform.SetSiblingIndex(parentCount + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = trait.Key.ToString();

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resource.GetComponent<Button>().onClick.AddListener(() => ApplyTrait(trait.Key));

                added++;

                allTraits.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < allTraits.Count; i++)
                Destroy(allTraits[i]);

            allTraits.Clear();
        }

        showTraits = !showTraits;
    }

    /// <summary>
    /// Flatulence is handled here directly: it plays the sound and passes 0.15 to the percentage
    /// health update for all players, logging traitStatus without changing it. Every other trait
    /// goes to TraitsManager with the shared traitStatus, which is then flipped.
    /// </summary>
    public void ApplyTrait(string trait)
    {
        if (trait.Contains("Flatulence"))
        {
            UIAudioManager.Instance.PlayFarts();
            PlayerFormulas.UpdatePlayersHealthBasedOnPercentage(0.15f, false);

            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, trait + " has been triggered through debug command. And is applied automatically: " + traitStatus.ToString(), Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        else
        {
            // Because traitStatus is shared, clicking trait A and then trait B passes true to A
            // and false to B.
            TraitsManager.instance.ApplyTraitDebugMode(trait, traitStatus);
            traitStatus = !traitStatus;
        }
    }
    #endregion

    /// <summary>
    /// Delegates saving of the current character info to DebugSaveCharacterCusto.
    /// </summary>
    public void SaveCusto()
    {
        DebugSaveCharacterCusto.SaveCurrentCharacterInfo();
    }

    /// <summary>
    /// Runs the save as a coroutine because the screenshot variant has to wait on DelayScreenShot.
    /// </summary>
    public void UpdateCusto(bool hasScreenshot)
    {
        StartCoroutine(StartSavCusto(hasScreenshot));
    }

    /// <summary>
    /// Copies the editor's state into CurrentNPC in order: colors from each color component, then
    /// part names from CharacterCustoTmp, stats if the points manager exists, traits, sex, name and
    /// class. It then marks the NPC ready, rebuilds its equipped items and optionally captures a
    /// portrait named after it.
    /// </summary>
    IEnumerator StartSavCusto(bool hasScreenshot)
    {
        // When an NPC was picked from the list, that Npc object itself is overwritten; a new one
        // is made only when none is selected.
        if (CurrentNPC == null)
            CurrentNPC = new Npc();

        // Inactive components are included so colors are read even from hidden panels. Components
        // whose colorSection is None are skipped.
        var list = Object.FindObjectsByType<UICharacterColorCustomization>(FindObjectsInactive.Include, FindObjectsSortMode.None).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].colorSection != PlayerManager.PlayerBodyType.None)
            {
                if (list[i].colorSection == PlayerManager.PlayerBodyType.Ears)
                    CurrentNPC.colorEars = list[i].EarsColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.Head)
                    CurrentNPC.colorHead = list[i].HeadColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.Beard)
                    CurrentNPC.colorBeard = list[i].BeardColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.BodyPaint)
                    CurrentNPC.colorBodyPaint = list[i].BodyPaintColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.EyeBrows)
                    CurrentNPC.colorEyeBrows = list[i].EyeBrowsColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.Eyes)
                    CurrentNPC.colorEyes = list[i].EyeBrowsColor.ToStringArrayFromColor();

                else if (list[i].colorSection == PlayerManager.PlayerBodyType.Hair)
                    CurrentNPC.colorHair = list[i].HairColor.ToStringArrayFromColor();
            }
        }

        // Uses the first UICharacterCustomization flagged as part of the debug panel and throws if
        // none exists. Its update must run first because the loop below reads
        // PlayerManager.CharacterCustoTmp.
        var characterCusto = Object.FindObjectsByType<UICharacterCustomization>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(x => x.isOnDebugPanelTools).FirstOrDefault();
        characterCusto.UpdateCharacterCustoForGeneration();

        // Only body types listed in this chain are copied; any other key in CharacterCustoTmp is
        // ignored.
        foreach (var kv in PlayerManager.Instance.CharacterCustoTmp)
        {
            if (kv.Key == PlayerBodyType.Beard)
                CurrentNPC.PlayerBodyTypeBeard = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Eyes)
                CurrentNPC.PlayerBodyTypeEyes = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Head)
                CurrentNPC.PlayerBodyTypeHead = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.EyeBrows)
                CurrentNPC.PlayerBodyTypeEyeBrows = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Ears)
                CurrentNPC.PlayerBodyTypeEars = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.BodyPaint)
                CurrentNPC.PlayerBodyTypeBodyPaint = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Hair)
                CurrentNPC.PlayerBodyTypeHair = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.HeadCoverHair)
                CurrentNPC.PlayerBodyTypeHeadCoverHair = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.HeadCoverHelmet)
                CurrentNPC.PlayerBodyTypeHeadCoverHelmet = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.HeadCoverNoFacialHair)
                CurrentNPC.PlayerBodyTypeHeadCoverNoFacialHair = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.HeadCoverNoHair)
                CurrentNPC.PlayerBodyTypeHeadCoverNoHair = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Chest)
                CurrentNPC.PlayerBodyTypeChest = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.BootsLeft)
                CurrentNPC.PlayerBodyTypeBootsLeft = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.BootsRight)
                CurrentNPC.PlayerBodyTypeBootsRight = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.BracersLeft)
                CurrentNPC.PlayerBodyTypeBracersLeft = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.BracersRight)
                CurrentNPC.PlayerBodyTypeBracersRight = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.GlovesLeft)
                CurrentNPC.PlayerBodyTypeGlovesLeft = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.GlovesRight)
                CurrentNPC.PlayerBodyTypeGlovesRight = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Trousers)
                CurrentNPC.PlayerBodyTypeTrousers = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.Helmet)
                CurrentNPC.PlayerBodyTypeHelmet = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.ShouldersLeft)
                CurrentNPC.PlayerBodyTypeShouldersLeft = kv.Value.itemName;

            else if (kv.Key == PlayerBodyType.ShouldersRight)
                CurrentNPC.PlayerBodyTypeShouldersRight = kv.Value.itemName;
        }

        if (UICharacterPointsManager.Instance)
        {
            UICharacterPointsManager.Instance.ReturnStatsForNewlyCreatedCharacter(out int str, out int dex, out int con, out int luck, out int wis, out string charName, out int skillPointsBonus, out string playerClass);

            // Stored as str, dex, wis, con, luck. UpdateMainMenuNPC pairs abilitiesPoints[i] with
            // abilities[i], so this order must match CurrentNPC.abilities.
            CurrentNPC.abilitiesPoints = new int[] { str, dex, wis, con, luck };
        }
        else Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "You need to save while in the stat panel to save the stats too!", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        // Traits are left as they were when the trait manager is absent; only the stats case logs
        // an error.
        if (UICharacterTraitManager.Instance != null)
            CurrentNPC.traits = UICharacterTraitManager.Instance.CharacterTraits.Select(x => x.traitName).ToArray();

        // Race index 0 is taken as male; any other index stores female.
        CurrentNPC.isCharacterMale = UICharacterCustomization.Instance.CurrentSelectedRaceIndex == 0;

        var inputField = ReturnNPCNameFieldInMainMenu();
        if (inputField != null)
            CurrentNPC.npcName = inputField.text;

        CurrentNPC.npcClass = Object.FindObjectOfType<UICharacterSelectProfession>(true).ReturnPlayerClass();
        CurrentNPC.npcClassEnum = Object.FindObjectOfType<UICharacterSelectProfession>(true).ReturnPlayerClassEnum();

        // Records the points as fully spent by setting the used count to the maximum.
        CurrentNPC.abilitiesPointsUsed = CurrentNPC.abilitiesPointsMax;
        CurrentNPC.isReady = true;

        AddEquippedItemsToNPC(CurrentNPC);

        // The nested yield makes this coroutine finish only after the screenshot coroutine has
        // finished.
        if (hasScreenshot)
            yield return StartCoroutine(DelayScreenShot(CurrentNPC.npcName));
    }
    #region DebugSerialize
    /// <summary>
    /// Rebuilds npc.equippedItems and npc.equippedAmount from the NPC's stored part names, aborting
    /// with an error when no NpcManager exists. Only the helmet variants, chest, trousers, and the
    /// left-side bracers, gloves and boots are looked up.
    /// </summary>
    void AddEquippedItemsToNPC(Npc npc)
    {
        var npcManager = FindObjectOfType<NpcManager>();
        if (npcManager == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No NPC Manager found! Aborting.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // adding existing item but as serialized item
        npc.equippedItems.Clear();
        // Both lists are cleared together because AddItem appends to them in pairs, keeping names
        // and amounts aligned by index.
        npc.equippedAmount.Clear();

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeHelmet))
            AddItem(npc, npcManager, ResourcesEnum.Class.Helmet, PlayerManager.PlayerBodyType.Helmet, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeHelmet);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeHeadCoverHelmet))
            AddItem(npc, npcManager, ResourcesEnum.Class.Helmet, PlayerManager.PlayerBodyType.Helmet, PlayerManager.PlayerBodyType.HeadCoverHelmet, npc.PlayerBodyTypeHeadCoverHelmet);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeHeadCoverNoFacialHair))
            AddItem(npc, npcManager, ResourcesEnum.Class.Helmet, PlayerManager.PlayerBodyType.Helmet, PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, npc.PlayerBodyTypeHeadCoverNoFacialHair);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeHeadCoverNoHair))
            AddItem(npc, npcManager, ResourcesEnum.Class.Helmet, PlayerManager.PlayerBodyType.Helmet, PlayerManager.PlayerBodyType.HeadCoverNoHair, npc.PlayerBodyTypeHeadCoverNoHair);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeHeadCoverHair))
            AddItem(npc, npcManager, ResourcesEnum.Class.Helmet, PlayerManager.PlayerBodyType.Helmet, PlayerManager.PlayerBodyType.HeadCoverHair, npc.PlayerBodyTypeHeadCoverHair);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeChest))
            AddItem(npc, npcManager, ResourcesEnum.Class.Chest, PlayerManager.PlayerBodyType.Chest, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeChest);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeTrousers))
            AddItem(npc, npcManager, ResourcesEnum.Class.Trousers, PlayerManager.PlayerBodyType.Trousers, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeTrousers);

        // Parts with an empty or null name are skipped, so unset slots add nothing.
        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeBracersLeft))
            AddItem(npc, npcManager, ResourcesEnum.Class.Bracers, PlayerManager.PlayerBodyType.BracersLeft, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeBracersLeft);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeGlovesLeft))
            AddItem(npc, npcManager, ResourcesEnum.Class.Gloves, PlayerManager.PlayerBodyType.GlovesLeft, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeGlovesLeft);

        if (!string.IsNullOrEmpty(npc.PlayerBodyTypeBootsLeft))
            AddItem(npc, npcManager, ResourcesEnum.Class.Boots, PlayerManager.PlayerBodyType.BootsLeft, PlayerManager.PlayerBodyType.None, npc.PlayerBodyTypeBootsLeft);
    }

    /// <summary>
    /// Resolves the manager's prefix and suffix for the item class, turns the customization name
    /// into an index, and looks for a matching item in that class's database. Only on a match does
    /// it append the name and its amount, so the two lists always grow together.
    /// </summary>
    void AddItem(Npc npc, NpcManager npcManager, ResourcesEnum.Class itemClass, PlayerManager.PlayerBodyType bodyType, PlayerManager.PlayerBodyType headType, string customizationItemName)
    {
        npcManager.ReturnCustomizationPrefixName(itemClass, bodyType, out string suffix, out string prefix);
        // The same index can miss in classes that have fewer entries, as the note below says; a
        // miss simply adds nothing.
        var itemIndex = customizationItemName.ReturnItemIndexFromSelectedBodyTypeItem();
        // even if there are more items in the other lists, there won't be the same amount of item in the other lists (The face has more options, the 
        // hat as less)
        if (Utils.ReturnIfItemExistsInListOfBodyType(Utils.ReturnListOfItemsFromDictSO(itemClass), itemIndex, false, headType, prefix, suffix, out var itemFound))
        {
            npc.equippedItems.Add(itemFound.itemName);
            // Stackable items get the manager's configured stack value; others get 1.
            npc.equippedAmount.Add(itemFound.stackable ? npcManager.ReturnCustomizationStackableItemValue() : 1);
        }
    }

    /// <summary>
    /// Writes a JSON line for each active LootRandomInstantiate near the player to a file named
    /// after the player's level. Each line holds the object's name, position, rotation and the
    /// level of its own position.
    /// </summary>
    void SerializeData()
    {
        var all = Object.FindObjectsByType<LootRandomInstantiate>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        // Keeps objects whose positions Utils.ArePositionsAlmostEqual treats as equal to the
        // player's with tolerance 6.
        var spawnedJSON = all.Where(x => Utils.ArePositionsAlmostEqual(x.transform.position, PlayerMovement.Instance.playerTr.position, 6)).ToList();
        List<SerializeSpawnedItem> serializeSpawnedItems = new List<SerializeSpawnedItem>();
        List<string> jsonItems = new List<string>();

        string levelToBeUpdated = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position).ToString();

        for (int i = 0; i < spawnedJSON.Count; i++)
        {
            serializeSpawnedItems.Add(new SerializeSpawnedItem()
            {
                itemName = spawnedJSON[i].name,
                pos = spawnedJSON[i].transform.position,
                rot = spawnedJSON[i].transform.eulerAngles,
                levelName = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(spawnedJSON[i].transform.position).ToString()
            });

            jsonItems.Add(JsonUtility.ToJson(serializeSpawnedItems[serializeSpawnedItems.Count - 1]));
        }

        // Time.time makes each file name distinct per save. A level "Forest" saved at time 12.5
        // writes "Forest_SpawnedItem_12.5.txt", and the final argument is passed as true.
        Utils.SaveJsonListToFileAppend(jsonItems, levelToBeUpdated + "_SpawnedItem_" + Time.time + ".txt", true);
    }

    /// <summary>
    /// Record serialized by JsonUtility in SerializeData; JsonUtility needs the attribute on nested
    /// types, and it writes the public fields.
    /// </summary>
    [System.Serializable]
    public class SerializeSpawnedItem
    {
        public string itemName;
        public string levelName;
        public Vector3 pos;
        public Vector3 rot;
    }

    /// <summary>
    /// Randomizes the editor character, or resets it when isResetVisual is true. For every body
    /// type except None, Male and Female it picks a color, from the pickers or a fixed default in
    /// reset mode, plus a part name from ReturnStringBodyPartName, and pushes the color to every
    /// color component. It then fills the name field from the male or female name list.
    /// </summary>
    public void GenerateRandomCharacterPic(bool isResetVisual = false)
    {
        var raceBodyType = GetComponentInChildren<UICharacterSelectRace>(true).ReturnRandomBodyType();
        var characterCustomization = UICharacterCustomization.Instance != null ? UICharacterCustomization.Instance : GetComponentInChildren<UICharacterCustomization>(true);
        var savedTmpCusto = new Dictionary<PlayerManager.PlayerBodyType, PlayerManager.Customization>();

        var values = System.Enum.GetValues(typeof(PlayerManager.PlayerBodyType));
        // The palette is the color of the first child Image of each color picker, inactive pickers
        // included. When not resetting it must hold at least one color, or the random pick below
        // throws.
        var listOfColors = Object.FindObjectsByType<UICharacterColorPicker>(FindObjectsInactive.Include, FindObjectsSortMode.None).Select(x => x.transform.GetChild(0).GetComponent<Image>().color).ToList();
        var listOfColorCustom = Object.FindObjectsByType<UICharacterColorCustomization>(FindObjectsInactive.Include, FindObjectsSortMode.None).ToList();

        // 253/196/169 divided by 255 gives the color used for every part in reset mode.
        Color defaultColor = new Color(253f / 255f, 196f / 255f, 169f / 255f, 1);

        foreach (PlayerManager.PlayerBodyType val in values)
        {
            string valName = val.ToString();
            // Compared by name, so these three values are skipped without touching the selectors.
            if (valName == "None" || valName == "Male" || valName == "Female")
                continue;

            // The set at index 0 is read on every pass if present but is not used afterwards; an
            // unpopulated dictionary is tolerated.
            characterCustomization.dictOfCharacterCustomSet.TryGetValue(0, out _);

            // Random.Range with ints excludes the upper bound, so every index of listOfColors can
            // be chosen.
            Color color = isResetVisual ? defaultColor : listOfColors[Random.Range(0, listOfColors.Count)];
            savedTmpCusto.Add(val, new PlayerManager.Customization() { color = new SerializableVector3(color.ToVector3()), itemName = ReturnStringBodyPartName(val, isResetVisual) });

            for (int i = 0; i < listOfColorCustom.Count; i++)
                listOfColorCustom[i].UpdateGeneratedColor(val, color);
        }

        var inputField = ReturnNPCNameFieldInMainMenu();
        List<string> strings;
        // The case-insensitive test checks for "female" only, so any body type string without it
        // uses the male names.
        if (raceBodyType.Contains("female", System.StringComparison.OrdinalIgnoreCase))
            strings = PlayerManager.Instance.npcFemaleNames.ToList();
        else
            strings = PlayerManager.Instance.npcMaleNames.ToList();

        if (inputField != null)
        {
            PlayerManager.Instance.UpdateRemainingStringNames(strings, out string selectedName);
            inputField.text = selectedName;
        }
    }

    /// <summary>
    /// Returns the TMP_InputField on the active object tagged PlayerNameCreateGame, or null when
    /// there is no such object or it has no input field.
    /// </summary>
    TMPro.TMP_InputField ReturnNPCNameFieldInMainMenu()
    {
        var gameObjectInputField = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame));
        var inputFieldComponent = gameObjectInputField != null ? gameObjectInputField.GetComponent<TMPro.TMP_InputField>() : null;

        if (inputFieldComponent != null)
            return inputFieldComponent;

        return null;
    }
    #endregion

    /// <summary>
    /// Lists every NPC: ready ones first, each group sorted by name, with a warning when a
    /// dictionary key differs from the NPC's own name. In main-menu mode a click loads the NPC into
    /// the editor; otherwise the click calls SpawnNPC.
    /// </summary>
    public void ShowAllNPCs(bool isMainMenu)
    {
        // LINQ OrderBy is stable, so the second sort by !isReady (false before true) puts ready
        // NPCs first and keeps the name order inside each group.
        var npcs = NpcManager.instance.DictOfNPCsRef.OrderBy(x => x.Value.npcName).OrderBy(x => !x.Value.isReady).ToList();
        int count = 0;

        // Clears the level buttons first; the NPC buttons themselves are kept in allNPCs.
        ClearButtonList(sceneButton);

        if (!showNPCs)
        {
            foreach (var npcs_kvp in npcs)
            {
                // A mismatch is only reported, and the button is still created.
                if (npcs_kvp.Key != npcs_kvp.Value.npcName)
                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "NPC SO file name doesn't match npc name variable: " + npcs_kvp.Key + " " + npcs_kvp.Value.npcName,
                        Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = npcs_kvp.Key + " (" + npcs_kvp.Value.npcClass + ")";

                resource.GetComponentInChildren<TextMeshProUGUI>().color = npcs_kvp.Value.isReady ? Color.white : Color.black;
                resource.GetComponent<Image>().color = npcs_kvp.Value.isReady ? new Color32(150, 150, 150, 255) : new Color32(250, 250, 250, 255);

                // npcs_kvp is captured per iteration, so each button acts on its own NPC.
                if (isMainMenu)
                    resource.GetComponent<Button>().onClick.AddListener(() => UpdateMainMenuNPC(npcs_kvp.Value));

                else
                    resource.GetComponent<Button>().onClick.AddListener(() => SpawnNPC(npcs_kvp.Value));

                count++;

                allNPCs.Add(resource);
            }
        }
        else
        {
            //  Clear the list
            ClearButtonList(allNPCs);
        }

        showNPCs = !showNPCs;
    }

    /// <summary>
    /// Destroys either the given objects or the tracked spawned NPCs. Only the tracked list is
    /// emptied afterwards; a passed list keeps its now-destroyed references.
    /// </summary>
    public void ClearAllSpawnedNPCS(List<GameObject> overrideGOList = null)
    {
        if (overrideGOList != null)
        {
            for (int i = 0; i < overrideGOList.Count; i++)
                Destroy(overrideGOList[i]);
        }
        else
        {
            for (int i = 0; i < allSpawnedNPCs.Count; i++)
                Destroy(allSpawnedNPCs[i]);

            allSpawnedNPCs.Clear();
        }

    }

    /// <summary>
    /// Loads an NPC into the character editor and makes it CurrentNPC, so a later save writes back
    /// into it. It sets sex, part names, slider labels, colors, stats, traits, class and name,
    /// reporting an error for each panel manager that is missing.
    /// </summary>
    public void UpdateMainMenuNPC(Npc npc)
    {
        CurrentNPC = npc;

        // The race is set first so the part updates below are applied on the chosen body type.
        GetComponentInChildren<UICharacterSelectRace>(true).SetBodyType(CurrentNPC.isCharacterMale);

        var allCustoColors = Object.FindObjectsOfType<UICharacterColorCustomization>(true).ToList();
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Ears, npc.PlayerBodyTypeEars);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.EyeBrows, npc.PlayerBodyTypeEyeBrows);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Eyes, npc.PlayerBodyTypeEyes);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Hair, npc.PlayerBodyTypeHair);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Head, npc.PlayerBodyTypeHead);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.BodyPaint, npc.PlayerBodyTypeBodyPaint);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Beard, npc.PlayerBodyTypeBeard);

        // new armor
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.GlovesLeft, npc.PlayerBodyTypeGlovesLeft);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.GlovesRight, npc.PlayerBodyTypeGlovesRight);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.BracersLeft, npc.PlayerBodyTypeBracersLeft);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.BracersRight, npc.PlayerBodyTypeBracersRight);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.BootsLeft, npc.PlayerBodyTypeBootsLeft);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.BootsRight, npc.PlayerBodyTypeBootsRight);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.ShouldersLeft, npc.PlayerBodyTypeShouldersLeft);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.ShouldersRight, npc.PlayerBodyTypeShouldersRight);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Chest, npc.PlayerBodyTypeChest);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Trousers, npc.PlayerBodyTypeTrousers);
        // Helmet falls in the no-op group of UpdateBodyPartOnCharacter; helmet visuals come from
        // the HeadCover calls below.
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.Helmet, npc.PlayerBodyTypeHelmet);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.HeadCoverHair, npc.PlayerBodyTypeHeadCoverHair);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.HeadCoverHelmet, npc.PlayerBodyTypeHeadCoverHelmet);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, npc.PlayerBodyTypeHeadCoverNoFacialHair);
        UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType.HeadCoverNoHair, npc.PlayerBodyTypeHeadCoverNoHair);

        // Searches from the parent transform so slider components beside this panel are also
        // relabeled.
        var listOfSliders = transform.parent.GetComponentsInChildren<UISettingsSelectDebug>(true).ToList();
        for (int i = 0; i < listOfSliders.Count; i++)
            listOfSliders[i].SetText();

        // Each color component receives all seven colors and is left to pick out the sections it
        // handles.
        for (int i = 0; i < allCustoColors.Count; i++)
        {
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.Ears, CurrentNPC.colorEars.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.Head, CurrentNPC.colorHead.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.Beard, CurrentNPC.colorBeard.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.BodyPaint, CurrentNPC.colorBodyPaint.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.EyeBrows, CurrentNPC.colorEyeBrows.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.Eyes, CurrentNPC.colorEyes.ToColorFromStringArray());
            allCustoColors[i].UpdateGeneratedColor(PlayerManager.PlayerBodyType.Hair, CurrentNPC.colorHair.ToColorFromStringArray());
        }

        // Stats are applied only when there is one point value per ability name; a saved NPC with
        // five points but six ability names is reported instead.
        if (CurrentNPC.abilitiesPoints.Length != CurrentNPC.abilities.Length)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No abilities points assigned yet on the character: " + npc.npcName, Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        else if (UICharacterPointsManager.Instance != null)
        {
            for (int i = 0; i < CurrentNPC.abilities.Length; i++)
            {
                UICharacterPointsManager.Instance.UpdateDebugStats((ResourcesEnum.AbilityType)System.Enum.Parse(typeof(ResourcesEnum.AbilityType), CurrentNPC.abilities[i]), CurrentNPC.abilitiesPoints[i]);
            }

            // The remaining-points update receives the total of all ability points, for example
            // 5+4+3+2+1 = 15.
            UICharacterPointsManager.Instance.UpdateRemainingPoints(CurrentNPC.abilitiesPoints.Sum());
        }
        else
        {
            if (UIMessageManager.Instance)
            {
                UIMessageManager.Instance.SpawnMessage("UICharacterPointsManager.Instance is null!", true, false, false, "", 1);
                UIMessageManager.Instance.SpawnMessage("Please display the stats panel!", true, false, false, "", 1);
            }

            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "UICharacterPointsManager.Instance is null! Please display the stats panel.", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (UICharacterTraitManager.Instance != null)
            UICharacterTraitManager.Instance.UpdateDebugTraits(CurrentNPC.traits);

        else
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "UICharacterTraitManager.Instance is null! Please display the trait panel.", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        // The class is set through the first UICharacterSelectProfession found, inactive objects
        // included.
        Object.FindObjectOfType<UICharacterSelectProfession>(true).SetDebugClass(CurrentNPC.npcClassEnum);

        var gameObjectInputField = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame));
        var inputFieldComponent = gameObjectInputField != null ? gameObjectInputField.GetComponent<TMPro.TMP_InputField>() : null;

        if (inputFieldComponent != null)
            inputFieldComponent.text = CurrentNPC.npcName;
    }
    #region SpawnNPCs

    public void SpawnNPC(Npc npc)
    {
    }

    /// <summary>
    /// Waits 0.25 s, then activates the Player3DCustomization child of the given object if it is
    /// inactive. A destroyed object would throw on the lookup.
    /// </summary>
    IEnumerator WaitToEnableNPC(GameObject spawnedItem)
    {
        yield return new WaitForSeconds(.25f);

        var get3Dcustomization = spawnedItem.GetComponentInChildren<Player3DCustomization>();

        if (get3Dcustomization && !get3Dcustomization.gameObject.activeSelf)
            get3Dcustomization.gameObject.SetActive(true);
    }

    public void SpawnNPC()
    {
    }
    #endregion

    #region AddCharacter
    /// <summary>
    /// Lists the NPC players not yet in the team; clicking one adds that player to the group and to
    /// the player characters list.
    /// </summary>
    private void AddNPCToTeam()
    {
        int count = 0;
        int added = 0;
        // The list is read at the time the panel is opened, so NPCs added afterwards keep their
        // buttons until the list is toggled.
        var npcList = PlayerManager.Instance.ReturnAllNPCsPlayerNotInTeam();

        // Clear the list
        ClearButtonList(allSubResourcesButton);

        if (!addNPCToTeam)
        {
            foreach (var npc in npcList)
            {
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + added + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = npc.attributes.name;

                resource.GetComponent<Image>().color = Color.gray;
                // npc is captured per iteration, so each button adds its own player.
                resource.GetComponent<Button>().onClick.AddListener(() => AddNPC(npc));
                added++;

                addNpcsButton.Add(resource);
            }
        }
        else
        {
            for (int i = 0; i < addNpcsButton.Count; i++)
                Destroy(addNpcsButton[i]);

            addNpcsButton.Clear();
        }

        addNPCToTeam = !addNPCToTeam;
    }

    /// <summary>
    /// Adds the player to the group first, then records the name in the player characters list.
    /// </summary>
    public void AddNPC(Player player)
    {
        PlayerManager.Instance.AddCharacterToGroup(player);
        PlayerManager.Instance.AddNPCToPlayerCharactersList(player.attributes.name);
    }
    #endregion

    /// <summary>
    /// Lists every resource class in ResourceManager's item dictionary; clicking one opens that
    /// class's item list. Hiding also clears the item list, so no item buttons are left behind.
    /// </summary>
    public void ShowAllResources()
    {
        var listOfResources = ResourceManager.Instance.DictOfResourcesItemRef;
        int parentCount = showAllResources.transform.GetSiblingIndex();
        int added = 0;

        if (!showResources)
        {
            foreach (var resource in listOfResources)
            {
                GameObject resourceList = Instantiate(showAllResources.gameObject, showAllResources.transform.parent);
                resourceList.transform.SetSiblingIndex(parentCount + added + 1);

                resourceList.GetComponentInChildren<TextMeshProUGUI>().text = resource.Key.ToString();

                resourceList.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resourceList.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resourceList.GetComponent<Button>().onClick.AddListener(() => AddResource(resource.Key));

                added++;

                allResourcesButton.Add(resourceList);
            }
        }
        else
        {
            // Clear the list
            ClearButtonList(allResourcesButton);
            ClearButtonList(allSubResourcesButton);
        }

        showResources = !showResources;
    }

    /// <summary>
    /// Forwards to AddResourceButton unchanged.
    /// </summary>
    public void AddResource(System.Type t)
    {
        AddResourceButton(t);
    }

    /// <summary>
    /// Toggles the list of items of the given class; clicking an item gives one full stack of it to
    /// the team. The shared showSubResources flag means clicking a second class while one list is
    /// open clears it instead of switching.
    /// </summary>
    public void AddResourceButton(System.Type t)
    {
        var listOfResources = ResourceManager.Instance.ReturnItemsDataBaseFromClass(t);
        int count = 0;

        // Clears the level and NPC buttons, which share sceneButton, so the two lists don't
        // overlap on screen.
        ClearButtonList(sceneButton);

        if (!showSubResources)
        {
            foreach (var resource in listOfResources)
            {
                GameObject resourceList = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resourceList.transform.SetSiblingIndex(count + 1);

                resourceList.GetComponentInChildren<TextMeshProUGUI>().text = resource.itemName;

                resourceList.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resourceList.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                resourceList.GetComponent<Button>().onClick.AddListener(() => SpawnResource(resource));

                count++;

                allSubResourcesButton.Add(resourceList);
            }
        }
        else
        {
            // Clear the list
            ClearButtonList(allSubResourcesButton);
        }

        showSubResources = !showSubResources;
    }

    /// <summary>
    /// Adds the item through UpdateInventory, which refreshes every inventory view, inactive ones
    /// included, then refreshes the active views again.
    /// </summary>
    public void SpawnResource(ResourcesItem item)
    {
        UpdateInventory(new List<ResourcesItem>() { item });
        RefreshInventory();
    }

    /// <summary>
    /// Lists every object tagged TeleportDebug, sorted by name; clicking one moves the player to
    /// it.
    /// </summary>
    public void Teleport()
    {
        int count = 0;

        // Only active tagged objects are found, and the list is fixed when the panel opens.
        List<GameObject> myTeleports = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.TeleportDebug)).OrderBy(x => x.name).ToList();

        // Clear the list
        ClearButtonList(allSubResourcesButton);

        if (!showTeleports)
        {
            for (int i = 0; i < myTeleports.Count; i++)
            {
                int tempX = i;
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                resource.transform.SetSiblingIndex(count + i + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = myTeleports[i].name;

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                resource.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                // The closure holds the list and the index, so the button teleports to the
                // object's position at click time.
                resource.GetComponent<Button>().onClick.AddListener(() => Teleport(myTeleports[tempX]));

                sceneTeleportButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            for (int i = 0; i < sceneTeleportButton.Count; i++)
                Destroy(sceneTeleportButton[i]);

            sceneTeleportButton.Clear();
        }

        showTeleports = !showTeleports;
    }

    /// <summary>
    /// Writes the transform position directly, with no movement or collision handling from
    /// PlayerMovement.
    /// </summary>
    public void Teleport(GameObject go)
    {
        PlayerMovement.Instance.playerTr.position = go.transform.position;
    }

    /// <summary>
    /// Lists every non-Nightmare level from scenesList. Names containing "background" or
    /// "mountains", in any case, get a semi-transparent red tint. Clicking a level loads it
    /// additively through LevelManager.
    /// </summary>
    public void LoadLevel()
    {
        int count = 0;
        // Clear the list
        ClearButtonList(allSubResourcesButton);

        if (!showLevels)
        {
            for (int i = 0; i < scenesList.Count; i++)
            {
                // Skipped levels still use up an index i, so the sibling positions of later
                // buttons have gaps.
                if (scenesList[i].ToString().Contains("Nightmare"))
                    continue;

                LevelManager.AllLevels levelName = scenesList[i];
                GameObject resource = Instantiate(resourceName.gameObject, resourceName.transform.parent);
                // i counts from the full scenesList, so with Nightmare entries skipped the clone
                // for entry 3 goes to sibling index 4 even when fewer buttons exist before it.
                resource.transform.SetSiblingIndex(count + i + 1);

                resource.GetComponentInChildren<TextMeshProUGUI>().text = scenesList[i].ToString();

                resource.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                // Alpha 200 makes these entries slightly transparent against the panel.
                resource.GetComponent<Image>().color = levelName.ToString().Contains("background", System.StringComparison.OrdinalIgnoreCase) ||
                                                        levelName.ToString().Contains("mountains", System.StringComparison.OrdinalIgnoreCase) ?
                                                        new Color32(200, 100, 100, 200) : new Color32(150, 150, 150, 255);
                resource.GetComponent<Button>().onClick.AddListener(() => LoadLevel(levelName));

                sceneButton.Add(resource);
            }
        }
        else
        {
            // Clear the list
            ClearButtonList(sceneButton);
        }

        showLevels = !showLevels;
    }

    /// <summary>
    /// Destroys every object in the list and then empties it, so a list can be cleared repeatedly
    /// without touching destroyed entries twice.
    /// </summary>
    public void ClearButtonList(List<GameObject> myButtonList)
    {
        for (int i = 0; i < myButtonList.Count; i++)
            Destroy(myButtonList[i]);

        myButtonList.Clear();
    }

    /// <summary>
    /// Takes the first loaded scene not named BaseLevel as the previous level, falling back to
    /// MainMenu when BaseLevel is the only scene loaded. It then has LevelManager load the target
    /// additively.
    /// </summary>
    public void LoadLevel(LevelManager.AllLevels levelToLoad)
    {
        int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
        LevelManager.AllLevels previousLevel = LevelManager.AllLevels.MainMenu;

        for (int i = 0; i < sceneCount; i++)
        {
            // Scenes: Level and Level Nightmare
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name != LevelManager.AllLevels.BaseLevel.ToString())
            {
                // Enum.Parse throws when that scene's name is not an AllLevels member, for example
                // a utility scene loaded before the level.
                previousLevel = (LevelManager.AllLevels)System.Enum.Parse(typeof(LevelManager.AllLevels), UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
                break;
            }
        }

        // The arguments after previousLevel are passed to LevelManager unchanged.
        LevelManager.Instance.UpdateLevelsInGame(levelToLoad, UnityEngine.SceneManagement.LoadSceneMode.Additive, previousLevel, true, true, false, null);
    }
}
