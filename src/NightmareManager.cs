/*
 * Decides whether using a fire camp sends the player into a nightmare level, chooses which one,
 * and handles the bookkeeping around the trip. ReturnPlayerNightmareDestination checks the level
 * gates and walks nightmareLevelRules against the items the player holds or carries. It picks a
 * difficulty through ReturnRandomNightmareMap, which sets myLevelToLoad, and queues the items to
 * consume. SetupNightmare must run after that: it removes the queued items, snapshots every
 * character inventory as bytes and enables the nightmare player setup, and
 * RestoreCharactersInventories later hands the snapshot back. XP earned inside is collected per
 * player and for NPCs, then paid out together by GivePlayersXP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ProtoBuf;
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using System.IO;
using System.Linq;

public class NightmareManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first manager to be enabled and never cleared afterwards.
    /// </summary>
    public static NightmareManager Instance { get; set; }

    public Vector3 PlayerFireCampPosition { get; set; }

    public Quaternion PlayerFireCampRotation { get; set; }

    public Transform NightmareSpawnpoint { get; set; }

    public bool IsPlayerInNightmareMode { get; set; }

    public bool NightmareIntroIsPlaying { get; set; }

    public int CurrentCreaturesSpawnedByGenerator { get; set; }

    /// <summary>
    /// Filled by ReturnPlayerNightmareDestination and consumed by SaveCharactersInventories, so the
    /// destination check has to run before SetupNightmare.
    /// </summary>
    public List<ItemToRemoveProperty> ItemsToRemoveFromHands { get; set; } = new List<ItemToRemoveProperty>();

    /// <summary>
    /// Replaced by the list that InventoryManager builds for each rule. It is cleared when the hand
    /// path succeeds, so after a true result only one of the two removal lists holds entries.
    /// </summary>
    public List<ItemToRemoveProperty> ItemsToRemoveFromInventories { get; set; } = new List<ItemToRemoveProperty>();

    [Header("Audio Properties")]
    public AudioClip successAudioClip;
    public AudioClip failureAudioClip;

    [Tooltip("Transition time with the fall in %"), Range(0f, 1f)]
    public float failureClipTransitionTime = 0.8f;

    [Header("Nightmare Intro Properties"), SerializeField]
    [Tooltip("Gameobject to enable the Timeline sequence")]
    private GameObject nightmareCinematicSequence;

    [Tooltip("The timeline asset"), SerializeField]
    private TimelineAsset timelineAsset;

    [Tooltip("if TRUE, the nightmare intro sequence will play before entering the level")]
    public bool shouldPlayNightmareIntroSequence = true;

    [Tooltip("if TRUE, the nightmare outro sequence will play before going back to the fire camp")]
    public bool shouldPlayNightmareOutroSequence;

    [Tooltip("Delay before we trigger the nightmare sequence."), Space(8)]
    public float delayBeforeNighmareSequence = 0.25f;

    [Tooltip("Delay After the nightmare sequence is over, just before entering the level")]
    public float delayAfterNighmareSequence = 0.25f;

    [Header("Nightmare Level Properties")]
    public List<NightmareRules> nightmareLevelRules = new List<NightmareRules>();

    [Tooltip("List of areas where the nightmare is forbidden - usually early / starting levels "), Space(12)]
    public List<AreaLocation.AreaLocationName> listOfForbiddenNightmareArea = new List<AreaLocation.AreaLocationName>();
    /// <summary>
    /// Only applies together with listOfForbiddenNightmareArea. For example, with 5, a level 4
    /// player in a forbidden area is refused unless forced.
    /// </summary>
    public int minPlayerLevelToTriggerNightmareInArea = 5;

    [Tooltip("List of areas where the chance to go in the nightmare level is increased."), Space(12)]
    public List<AreaLocation.AreaLocationName> listOfIncreasedNightmareAreaPercent = new List<AreaLocation.AreaLocationName>()
    {
        AreaLocation.AreaLocationName.DungeonRift01,
        AreaLocation.AreaLocationName.DungeonRift02,
        AreaLocation.AreaLocationName.DungeonRift03,
        AreaLocation.AreaLocationName.DungeonRift04,
        AreaLocation.AreaLocationName.DungeonRift05,
    };
    [SerializeField, Tooltip("Additional % chance to go in the nightmare level based on the level the player is in from listOfIncreasedNightmareAreaPercent.")]
    private float increasedNightmarePercent = 0.35f;

    [Header("Nightmare DEBUG Properties"), Space(8)]
    [Tooltip("if TRUE, the palyer will jump in the nightmare map from the fircamp")]
    public bool shouldForcePlayerIntoNightmare;
    [SerializeField]
    private bool shouldOverrideLevelDifficulty;

    /// <summary>
    /// Written by ReturnRandomNightmareMap, unless shouldOverrideLevelDifficulty is set, in which
    /// case the inspector value is kept.
    /// </summary>
    [ConditionalHide(nameof(shouldOverrideLevelDifficulty), true)]
    public LevelManager.AllLevels myLevelToLoad = LevelManager.AllLevels.Nightmare_Easy;

    //When dropping an item in the scene in NIghtmare, keep track of it to destroy it afterwards.
    public List<GameObject> DroppedItemsInLevel { get; set; } = new List<GameObject>();

    /// <summary>
    /// Keyed by player _Id and summed by SavePlayersXP until GivePlayersXP or ClearXP empties it.
    /// </summary>
    private Dictionary<string, int> PlayersXP { get; set; } = new Dictionary<string, int>();

    private int NPCPlayersXPCount { get; set; }

    [SerializeField]
    public bool debugInventoryList;

    [SerializeField]
    public List<PlayerManager.Player> CharactersInventories = new List<PlayerManager.Player>();

    private const string nightmarePrefix = "Nightmare_";

    /// <summary>
    /// Inventory snapshot taken in SaveCharactersInventories and overwritten on each
    /// SetupNightmare. It is null until SetupNightmare first runs.
    /// </summary>
    private byte[] inventoryData;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDisable()
    {
        // Resets the intro flag so a disabled manager does not report an intro that is still
        // playing.
        NightmareIntroIsPlaying = false;
    }

    public void ClearItemsInLevel()
    {
        for (int i = 0; i < DroppedItemsInLevel.Count; i++)
        {
            Destroy(DroppedItemsInLevel[i]);
        }

        // The list is emptied right away, while Destroy removes the objects at the end of the
        // frame.
        DroppedItemsInLevel.Clear();
    }

    public void StartFadeTransition(bool isFadeIn, float speed, bool isLevelUp = true)
    {
        StartCoroutine(StartFade(isFadeIn, speed, isLevelUp));
    }

    /// <summary>
    /// Fading in goes to black and shows the Progress intro text; otherwise it fades back to the
    /// game and hides the text canvas. The fade is started, not awaited, so this coroutine ends
    /// after one frame.
    /// </summary>
    private IEnumerator StartFade(bool isFadeIn, float speed, bool isLevelUp)
    {
        if (isFadeIn)
        {
            StartCoroutine(LoadingScreen.Instance.FadeToCustomColor(Color.black, false, speed));

            if (NightmareTexts.Instance)
            {
                NightmareTexts.Instance.SetTextNightmareIntro(NightmareTexts.NightmareIntroChoices.Progress, false);
            }
        }
        else
        {
            StartCoroutine(LoadingScreen.Instance.FadeToGameCustomColor(Color.black, false, speed));

            if (NightmareTexts.Instance)
            {
                NightmareTexts.Instance.FadeCanvas(false);
            }
        }

        yield return null;
    }

    public void SetupNightmare()
    {
        // Items are removed before the snapshot is taken, so restoring the snapshot later does not
        // give back the consumed items.
        SaveCharactersInventories();

        EnableNightmarePlayerSetup();
        NPCBarksSetup.Instance.SetNightmareBark(NPCBarksSetup.BarkGroupType.Nightmare, NPCBarksSetup.BarkVariableType.Positive);
    }

    public void TriggerNightmareIntroSequence(bool shouldActivate)
    {
        NightmareIntroIsPlaying = shouldActivate;
        // Enabling the object plays the timeline, and the flag mirrors whether it is active.
        nightmareCinematicSequence.SetActive(shouldActivate);
    }

    public float ReturnTimelineDuration()
    {
        // The timeline asset's duration in seconds, narrowed from double to float.
        return (float)timelineAsset.duration;
    }

    private void SaveCharactersInventories()
    {
        for (int i = 0; i < ItemsToRemoveFromHands.Count; i++)
        {
            InventoryManager.Instance.RemoveItemFromHand(ItemsToRemoveFromHands[i].inventorySection, ItemsToRemoveFromHands[i].player, ItemsToRemoveFromHands[i].cnt);
        }

        for (int i = 0; i < ItemsToRemoveFromInventories.Count; i++)
        {
            // The inventory scan can report stacks that sit in hand slots. Those go through hand
            // removal, and the rest are removed by name and count. The (int) cast throws if cnt is
            // null, so entries outside the hands need a count.
            if (ItemsToRemoveFromInventories[i].inventorySection == InventoryManager.InventorySection.LeftHand || ItemsToRemoveFromInventories[i].inventorySection == InventoryManager.InventorySection.RightHand)
            {
                InventoryManager.Instance.RemoveItemFromHand(ItemsToRemoveFromInventories[i].inventorySection, ItemsToRemoveFromInventories[i].player, ItemsToRemoveFromInventories[i].cnt);
            }
            else
            {
                InventoryManager.Instance.RemoveItemFromPlayerInventory(ItemsToRemoveFromInventories[i].player, ItemsToRemoveFromInventories[i].itemName, (int)ItemsToRemoveFromInventories[i].cnt);
            }
        }

        InventoryManager.Instance.TriggerCallBackNightmareInventory();

        inventoryData = PlayerManager.Instance.SaveCharactersInventories();

        if (debugInventoryList)
        {
            //Debug to view the content of the byte[] 
            using (MemoryStream ms = new MemoryStream(inventoryData))
            {
                // Debug only: reads the snapshot back in the same protobuf List of Player format
                // so it can be inspected in CharactersInventories.
                CharactersInventories = Serializer.Deserialize<List<PlayerManager.Player>>(ms);
            }
        }
    }
    public void RestoreCharactersInventories()
    {
        PlayerManager.Instance.RestoreCharactersInventories(inventoryData);
    }

    public void ReturnPlayersToCampFire(bool isSuccessExit)
    {
        // Requires a fire camp to be selected in the crafting UI, since the return is handled by
        // that camp.
        UICraftingBuilding.Instance.SelectedFireCamp.ReturnFromNightmare(isSuccessExit);
    }


    /// <summary>
    /// Repeated calls for the same player add up. For example, 30 and then 20 leave 50.
    /// </summary>
    public void SavePlayersXP(PlayerManager.Player player, int xp)
    {
        if (PlayersXP.ContainsKey(player._Id))
        {
            PlayersXP[player._Id] += xp;
        }
        else
        {
            PlayersXP.Add(player._Id, xp);
        }
    }

    public void GivePlayersXP()
    {
        // Each player's total is applied by GUID, then the NPC pool goes to all NPC players at
        // once, and both totals are cleared so a second call grants nothing.
        foreach (KeyValuePair<string, int> pair in PlayersXP)
        {
            PlayerFormulas.UpdateXPFromPlayerGUID(pair.Key, pair.Value, true);
        }

        GiveNPCsXP();

        //All XP gave, clear the list
        ClearXP();
    }

    public void SaveNPCsXP(int xp)
    {
        NPCPlayersXPCount += xp;
    }

    private void GiveNPCsXP()
    {
        PlayerFormulas.UpdateAllNPCPlayers(NPCPlayersXPCount, true);
    }

    public void ClearXP()
    {
        PlayersXP.Clear();
        NPCPlayersXPCount = 0;
    }






    /// <summary>
    /// Returns false with no PlayerManager or player, below the level gate in a forbidden area, or
    /// when a nightmare was already entered at the current level; forcing skips the last two
    /// checks. Rules are tried in list order, and the first one that succeeds queues its removals
    /// and returns true.
    /// </summary>
    public bool ReturnPlayerNightmareDestination(bool forcePlayerIntoNightmare)
    {
        if (PlayerManager.Instance == null)
        {
            return false;
        }

        PlayerManager.Player myPlayerData = PlayerManager.Instance.ReturnCharacterPlayer();
       
        if (myPlayerData == null)
        {
            return false;
        }

        if (myPlayerData.attributes.currentLevel < minPlayerLevelToTriggerNightmareInArea && !forcePlayerIntoNightmare)
        {
            foreach (AreaLocation.AreaLocationName areaLocation in listOfForbiddenNightmareArea)
            {
                if (PlayerManager.AreaLocationName == areaLocation)
                {
                    return false;
                }
            }
        }

        float additionalChancePercent = 0.0f;
        if (listOfIncreasedNightmareAreaPercent.Contains(PlayerManager.AreaLocationName))
        {
            additionalChancePercent = increasedNightmarePercent;
        }

        ResourcesItem leftHand = InventoryManager.Instance.ReturnItemFromHandPosition(myPlayerData, InventoryManager.InventorySection.LeftHand);
        ResourcesItem rightHand = InventoryManager.Instance.ReturnItemFromHandPosition(myPlayerData, InventoryManager.InventorySection.RightHand);

        // Allows one nightmare per character level: success stores the current level, and the same
        // level is refused afterwards.
        if (myPlayerData.attributes.lastPlayerLevelEnteringNightmare == myPlayerData.attributes.currentLevel && !forcePlayerIntoNightmare)
        {
            return false;
        }

        //Iterate into all our player rules and select the one we can use
        for (int i = 0; i < nightmareLevelRules.Count; i++)
        {
            // Resets the queues for each rule so a rule that fails leaves nothing queued from an
            // earlier rule.
            ItemsToRemoveFromHands.Clear();
            ItemsToRemoveFromInventories.Clear();

            string rawType = nightmareLevelRules[i].rawType.ToString();

            // count is how many items of the rule's raw type are in the inventory. Because &&
            // binds tighter than ||, forcing bypasses both the result and the count check.
            bool result = InventoryManager.Instance.ReturnIfItemInInventory(rawType, nightmareLevelRules[i].nbOfItems, out int count, out List<ItemToRemoveProperty> itemsToRemove);
            ItemsToRemoveFromInventories = itemsToRemove;

            if (result && count >= nightmareLevelRules[i].nbOfItems || forcePlayerIntoNightmare)
            {
                int totalCntInHands = 0;
                int handLeftItemCnt = 0;

                // Only hand items whose name equals the rule's type string count. The left hand's
                // count is also kept apart so the removal can be split between the two hands.
                if (leftHand != null && leftHand.itemName == rawType)
                {
                    totalCntInHands += leftHand.currentStackable;
                    handLeftItemCnt = leftHand.currentStackable;
                }

                if (rightHand != null && rightHand.itemName == rawType)
                {
                    totalCntInHands += rightHand.currentStackable;
                }

                // Enough matching items held in the hands means entry without a random roll, and
                // the difficulty is then chosen from the held count.
                if (totalCntInHands >= nightmareLevelRules[i].nbOfItems || forcePlayerIntoNightmare)
                {
                    if (ReturnRandomNightmareMap(totalCntInHands, out int itemsToRemoveCnt, forcePlayerIntoNightmare))
                    {
                        //Now remove from the hands
                        ItemsToRemoveFromInventories.Clear();
                        // Splits the removal, starting with the left hand. Left 3, right 4, remove
                        // 5: 3-5 is below 1, so the left gives all 3 and the right gives 5-3=2.
                        // Left 6, remove 5: 6-5=1, so the left gives 5 and the right gives 0,
                        // which is not queued.
                        int leftHandCntToUse = handLeftItemCnt - itemsToRemoveCnt;
                        if (leftHandCntToUse < 1)
                        {
                            leftHandCntToUse = handLeftItemCnt;
                        }
                        else
                        {
                            leftHandCntToUse = itemsToRemoveCnt;
                        }

                        if (handLeftItemCnt > 0)
                        {
                            ItemsToRemoveFromHands.Add(new ItemToRemoveProperty()
                                {
                                    player = myPlayerData,
                                    inventorySection = InventoryManager.InventorySection.LeftHand,
                                    cnt = leftHandCntToUse,
                                }
                            );
                        }

                        int rightHandCntToUse = itemsToRemoveCnt - leftHandCntToUse;
                        if (rightHandCntToUse > 0)
                        {
                            ItemsToRemoveFromHands.Add(new ItemToRemoveProperty()
                                {
                                    player = myPlayerData,
                                    inventorySection = InventoryManager.InventorySection.RightHand,
                                    cnt = rightHandCntToUse,
                                }
                            );
                        }

                        // Recorded so the one-per-level check refuses this level next time.
                        myPlayerData.attributes.lastPlayerLevelEnteringNightmare = myPlayerData.attributes.currentLevel;

                        return true;
                    }                 
                }
                else
                {
                    // Items that are carried but not held in enough number only give a chance:
                    // Random.Range(0,1) must be at or below the rule chance plus any area bonus. A
                    // roll of 0.4 fails at 0.25 but passes in a rift at 0.60. The inventory
                    // removals stay queued, and a failed roll moves on to the next rule.
                    if (result && count >= nightmareLevelRules[i].nbOfItems && UnityEngine.Random.Range(0.0f, 1.0f) <= nightmareLevelRules[i].percentChanceToTriggerNightmare + additionalChancePercent)
                    {
                        if (ReturnRandomNightmareMap(count, out int itemsToRemoveCnt, forcePlayerIntoNightmare))
                        {
                            myPlayerData.attributes.lastPlayerLevelEnteringNightmare = myPlayerData.attributes.currentLevel;
                            return true;
                        }
                        
                    }
                }

            }
        }

        return false;
    }

    public void EnableRandomNightmareLevel(bool shouldEnable)
    {
        // Including inactive objects lets the nightmare level setup be found and toggled even
        // while it is disabled.
        NightmareLevels nightmareLevels = FindAnyObjectByType<NightmareLevels>(FindObjectsInactive.Include);

        if (nightmareLevels != null)
        {
            nightmareLevels.EnableNightmareLevelSetup(shouldEnable);
        }
    }

    private void EnableNightmarePlayerSetup()
    {
        NightmareLevels nightmareLevels = FindAnyObjectByType<NightmareLevels>(FindObjectsInactive.Include);

        if (nightmareLevels != null)
        {
            nightmareLevels.EnableNightmarePlayerSetup();
        }
    }

    /// <summary>
    /// Not random: every rule whose item count and minimum level are met overwrites the choice, so
    /// the last match in list order wins. With Easy(1 item, level 1), Normal(3, level 5) and
    /// Hard(5, level 10), 4 items at level 12 give Normal and remove 3. Forcing skips the loop and
    /// gives Easy with 1 item.
    /// </summary>
    private bool ReturnRandomNightmareMap(int totalItemCnt, out int itemsToRemove, bool forcePlayerIntoNightmare)
    {
        bool found = forcePlayerIntoNightmare ? true : false;
        itemsToRemove = 1;
        NightmareDifficultyLevel nightmareDifficultyLevel = NightmareDifficultyLevel.Easy;

        PlayerManager.Player myPlayerData = PlayerManager.Instance.ReturnCharacterPlayer();

        if (!forcePlayerIntoNightmare)
        {
            for (int i = 0; i < nightmareLevelRules.Count; i++)
            {
                if (totalItemCnt >= nightmareLevelRules[i].nbOfItems && myPlayerData.attributes.currentLevel >= nightmareLevelRules[i].minLevelReq)
                {
                    nightmareDifficultyLevel = nightmareLevelRules[i].nightmareDifficultyLevel;
                    itemsToRemove = nightmareLevelRules[i].nbOfItems;
                    found = true;
                }
            }
        }

        // With the override on, the inspector's myLevelToLoad is kept and the loaded scenes are
        // not checked.
        if (shouldOverrideLevelDifficulty)
        {
            return found;
        }

        // Builds the scene enum name from the difficulty, for example Nightmare_Normal. A failed
        // parse leaves the default AllLevels value.
        bool result = Enum.TryParse(nightmarePrefix + nightmareDifficultyLevel.ToString(), out LevelManager.AllLevels levelResult);
        bool levelAlreadyLoaded = ReturnIfSameLevelLoaded(levelResult, out LevelManager.AllLevels loadedNightmareLevel);

        // When the chosen level's scene is loaded it is used. Otherwise the fallback from
        // ReturnIfSameLevelLoaded is used: the last loaded scene whose name parses as any
        // AllLevels value, or the chosen level if none does.
        if (result && levelAlreadyLoaded)
        {
            myLevelToLoad = levelResult;
        }
        else
        {
            myLevelToLoad = loadedNightmareLevel;
        }

        return found;
    }

    /// <summary>
    /// Returns true on the first loaded scene named exactly like levelResult. Scenes scanned before
    /// that match can still have overwritten the out value.
    /// </summary>
    private bool ReturnIfSameLevelLoaded(LevelManager.AllLevels levelResult, out LevelManager.AllLevels loadedNightmareLevel)
    {
        loadedNightmareLevel = levelResult;

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);

            if (scene.name == levelResult.ToString())
            {
                return true;
            }
            else
            {
                //Attempt to return the level name that is being used in case a platform option is disabled.
                scene = SceneManager.GetSceneAt(i);
                // Any AllLevels name parses here, not only nightmare levels.
                bool nightmareLevelLoaded = Enum.TryParse(scene.name, out LevelManager.AllLevels result);

                if (nightmareLevelLoaded)
                {
                    loadedNightmareLevel = result;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Without a player, or at level 1, a fixed level is returned. Otherwise the rule list is read
    /// in ascending order of minLevelReq.
    /// </summary>
    public LevelManager.AllLevels ReturnNightmareLevelToLoad()
    {
        if (PlayerManager.Instance == null)
        {
            //This is EndofGame, return Nightnmare Normal.
            return LevelManager.AllLevels.Nightmare_Normal;
        }

        PlayerManager.Player myPlayerData = PlayerManager.Instance.ReturnCharacterPlayer();
        if (myPlayerData == null)
        {
            //This is EndofGame, return Nightnmare Normal.
            return LevelManager.AllLevels.Nightmare_Normal;
        }

        if (myPlayerData.attributes.currentLevel == 1)
        {
            return LevelManager.AllLevels.Nightmare_Easy;
        }

        //Iterate into all our player rules and select the one we can use
        for (int i = 0; i < nightmareLevelRules.Count; i++)
        {
            // The first rule whose minimum is above the player's level returns the rule before it:
            // at level 5, with Normal's minimum at 5 and Hard's at 10, Hard stops it and Normal is
            // returned.

            if (myPlayerData.attributes.currentLevel < nightmareLevelRules[i].minLevelReq && i - 1 >= 0)
            {
                bool result = Enum.TryParse(nightmarePrefix + nightmareLevelRules[i - 1].nightmareDifficultyLevel.ToString(), out LevelManager.AllLevels levelResult);

                if (result)
                {
                    return levelResult;
                }
            }
        }

        // Reached when the player meets every rule's minimum, or when no rule after the first sets
        // a minimum above the player's level.
        return LevelManager.AllLevels.Nightmare_Nightmare;
    }

  
    //Store Item to Remove 
    public class ItemToRemoveProperty
    {
        public InventoryManager.InventorySection inventorySection;
        public PlayerManager.Player player;
        public int? cnt;
        public string itemName;
    }

    /// <summary>
    /// Read in list order in two places: ReturnRandomNightmareMap keeps the last matching rule, and
    /// ReturnNightmareLevelToLoad expects minLevelReq to ascend.
    /// </summary>
    [Serializable]
    public class NightmareRules
    {
        public int nbOfItems;
        public ResourcesEnum.RawType rawType;
        public int minLevelReq;
        public NightmareDifficultyLevel nightmareDifficultyLevel;

        [Tooltip("The percent change to trigger the nightmare level each time we use the fire camp if no items are in the hands but in the inventory."), Range(0f, 1f)]
        public float percentChanceToTriggerNightmare = 0.25f;
    }

    /// <summary>
    /// Each name joined to the "Nightmare_" prefix must equal an AllLevels name, or the parse in
    /// ReturnRandomNightmareMap and ReturnNightmareLevelToLoad fails.
    /// </summary>
    public enum NightmareDifficultyLevel
    {
        Easy,
        Normal,
        Hard,
        VeryHard,
        Insane,
        Nightmare
    }

}
