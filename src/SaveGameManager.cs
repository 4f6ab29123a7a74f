/*
 * Keeps every save slot's header in a static list, writes and reads complete save files with
 * protobuf-net, and runs quick save, quick load, New Game Plus, slot deletion and tutorial
 * progress. Each save file is a chain of Fixed32 length-prefixed records. The first is a
 * SaveGameStats header, and the rest hold the state of many game managers in a fixed order that
 * SaveGame, LoadSaveData and ReturnSaveGameInfo must all share. CurrentSaveGameName picks the
 * header in play. TimeSpentInGame holds a Time.time baseline, and the time since that baseline is
 * added to the header's play time. Loading runs ClearGame, then LoadSaveData, then refreshes
 * managers and raises SaveGameIsReloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
using System.IO;
using PixelCrushers.DialogueSystem;
using EZCameraShake;
using UnityEngine.UI;
using System.Linq;
using static UIPanelType;
using static WhisperManager;
using static ActionMonitoringManager;
using static SerializationManager;
using static SpellsManager;
using static NPCQuestUpdateAnimation;
using static QuestNPCUpdateStates;
using static LootGenerator;
using static AreaLocation;
using static DifficultyLevelManager;
using static SettingsManager;
using static VersionSO;

public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// ScriptableObject asset assigned in the Inspector. The three Return... getters read its
    /// strings, and headers built by CreateNewSaveGame or UpdateSaveGameDetails are stamped with
    /// its currentVersion.
    /// </summary>
    [SerializeField] private VersionSO gameVersionSO;

    public string ReturnCurrentGameVersion()
    {
        return gameVersionSO.currentVersion;
    }

    public string ReturnDialogueManagerQuestVersionForUpdate()
    {
        return gameVersionSO.dialogueManagerQuestFieldRequiredUpdateVersion;
    }

    public string ReturnAlchemistVillageRemoveItemsForUpdate()
    {
        return gameVersionSO.alchemistItems;
    }

    /// <summary>
    /// Compares dot-separated numeric versions part by part as integers and returns at the first
    /// part that differs. "1.10" against "1.9" gives 1 because 10 &gt; 9, which a string comparison
    /// would reverse. int.Parse throws FormatException on a non-numeric part such as "1.2b".
    /// </summary>
    public int CompareVersions(string version1, string version2)
    {
        string[] parts1 = version1.Split('.');
        string[] parts2 = version2.Split('.');

        int maxLength = System.Math.Max(parts1.Length, parts2.Length);

        for (int i = 0; i < maxLength; i++)
        {
            // A missing part counts as 0, so "1.2" and "1.2.0" compare as equal and trailing zeros
            // never change the result.
            int part1 = i < parts1.Length ? int.Parse(parts1[i]) : 0;
            int part2 = i < parts2.Length ? int.Parse(parts2[i]) : 0;

            if (part1 < part2) return -1; // version1 is older
            if (part1 > part2) return 1;  // version1 is newer
        }

        return 0; // versions are equal
    }

    public delegate void OnSaveGameIsReloaded();
    /// <summary>
    /// Raised at the end of LoadGame, after every manager holds its restored state and the UI
    /// refresh calls have run. The event is static, so it outlives any single SaveGameManager
    /// instance, and its subscribers stay referenced until they unsubscribe.
    /// </summary>
    public static event OnSaveGameIsReloaded SaveGameIsReloaded;

    /// <summary>
    /// The slot header. It is the first record of every save file and the only record read when
    /// slots are listed at startup. Its field tags are the file format: an existing tag must keep
    /// its number and type, and a new field needs an unused tag (12 to 19 are free here), or
    /// existing saves will misread.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class SaveGameStats
    {
        [ProtoMember(1)]
        public float timeSpentInGame;
        [ProtoMember(2)]
        public int lastTimePlayed;
        [ProtoMember(3)]
        public LevelManager.AllLevels currentLevel;
        [ProtoMember(4)]
        public string saveGameName;
        [ProtoMember(5)]
        public string saveGameDesc;
        [ProtoMember(6)]
        public AreaLocation.AreaLocationName currentAreaName = AreaLocation.AreaLocationName.PrisonCells;
        /// <summary>
        /// IsRequired makes protobuf-net write this value even when it equals the enum's zero
        /// value. Without it, that value could be omitted and read back as the Normal initializer.
        /// </summary>
        [ProtoMember(7, IsRequired = true)]
        public DifficultyLevelManager.DifficultyLevel difficultyLevel = DifficultyLevel.Normal;
        [ProtoMember(8)]
        public bool isQuickSave;
        [ProtoMember(9)]
        public List<string> spriteCharacterNames;
        [ProtoMember(10)]
        public List<int> levels;
        [ProtoMember(11)]
        public string pictureName;
        /// <summary>
        /// Index of the current run in currentBossKilledInNewGamePlus. CreateNewSaveGame starts it
        /// at 0 with the list [false], and CreateNewSaveGameForNG appends one entry per increment,
        /// so the list length stays at this value + 1.
        /// </summary>
        [ProtoMember(20)]
        public int currentNewGamePlusValue;
        [ProtoMember(21)]
        public List<bool> currentBossKilledInNewGamePlus = new();
        [ProtoMember(22)]
        public AreaLocation.AreaLocationName currentAreaSubName;
        [ProtoMember(23)]
        public string currentVersion;
        [ProtoMember(24)]
        public bool isNewGamePlusReadyToStart;
    }

    /// <summary>
    /// Set only while LoadGame or SaveGame runs. Update ignores the quick save and quick load keys
    /// while either flag is set.
    /// </summary>
    private bool IsGameLoading { get; set; }
    private bool IsGameSaving { get; set; }
    /// <summary>
    /// Assigned by the first Awake only. A later instance still runs the rest of Awake but leaves
    /// this reference unchanged.
    /// </summary>
    public static SaveGameManager Instance { get; set; } = null;
    /// <summary>
    /// File name of the slot in play. ReturnCurrentSaveGameInfo matches it against saveGameName, so
    /// play time, difficulty on load and New Game Plus progress all depend on it naming an existing
    /// header.
    /// </summary>
    public static string CurrentSaveGameName { get; set; } = string.Empty;
    public static int NextSaveIncrementValue { get; set; } = 1;
    /// <summary>
    /// Value of Time.time when play time was last banked into a header or reset by a create,
    /// update, load or clear. Play time since then is Time.time minus this value.
    /// </summary>
    public static float TimeSpentInGame { get; set; } = 0;
    /// <summary>
    /// Headers of all known slots. Awake fills it from disk, and it is kept in step as slots are
    /// created, updated and deleted. The list is static, so it survives scene loads.
    /// </summary>
    public static List<SaveGameStats> CurrentSaveGameStats { get; set; } = new();
    /// <summary>
    /// Copy of the header of the last deleted slot. It lets the slot in play still find its header
    /// and play time after its entry is removed. ClearGame sets it back to null.
    /// </summary>
    private static SaveGameStats DeletedSaveGameInfo { get; set; } = null;
    /// <summary>
    /// False while Awake scans the save folder, and true once the headers and tutorial progress are
    /// loaded.
    /// </summary>
    public bool SaveGameDetailsAreCompleted { get; set; }

    /// <summary>
    /// Must run before any save or load. It registers Unity value types with protobuf-net and
    /// rebuilds the slot list from the files on disk.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        SaveGameDetailsAreCompleted = false;

        // Unity structs carry no ProtoContract, so protobuf-net is told which fields to write. The
        // names passed to Add take tags 1, 2, 3 in order, so reordering them changes how every
        // stored vector, colour or rotation is encoded. RuntimeTypeModel.Default is process-wide,
        // and the IsDefined checks keep each registration to once, even when Awake runs again.
        if (!RuntimeTypeModel.Default.IsDefined(typeof(Vector2)))
        {
            RuntimeTypeModel.Default.Add(typeof(Vector2), false).Add("x", "y");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Vector3)))
        {
            RuntimeTypeModel.Default.Add(typeof(Vector3), false).Add("x", "y", "z");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Vector3Int)))
        {
            RuntimeTypeModel.Default.Add(typeof(Vector3Int), false).Add("x", "y", "z");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Quaternion)))
        {
            RuntimeTypeModel.Default.Add(typeof(Quaternion), false).Add("x", "y", "z", "w");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Vector2Int)))
        {
            RuntimeTypeModel.Default.Add(typeof(Vector2Int), false).Add("x", "y");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Color)))
        {
            RuntimeTypeModel.Default.Add(typeof(Color), false).Add("r", "g", "b", "a");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(Color32)))
        {
            RuntimeTypeModel.Default.Add(typeof(Color32), false).Add("r", "g", "b", "a");
        }

        if (!RuntimeTypeModel.Default.IsDefined(typeof(SerializableVector3)))
        {
            RuntimeTypeModel.Default.Add(typeof(SerializableVector3), false).Add("x", "y", "z");
        }

        if (!File.Exists(PathsList.ReturnSaveGameFolder()))
        {
            Directory.CreateDirectory(PathsList.ReturnSaveGameFolder());
        }

        // Only *.sav files are listed, so other files in the folder, such as the portrait PNGs
        // written by WriteTextureBytes, are never read as saves.
        string[] files = Directory.GetFiles(PathsList.ReturnSaveGameFolder(), "*.sav");

        // The list is static, so it is cleared first; otherwise a repeated Awake would add every
        // header twice.
        CurrentSaveGameStats.Clear();
        InitSaveGameDetails(files);

        //Check Tutorial
        if (File.Exists(PathsList.ReturnTutorialPath()))
        {
            // Tutorial progress lives in its own file, separate from save slots. It replaces
            // TutorialManager's dictionary once at startup, whichever slot is later loaded.
            LoadTutorialProgress();
        }

        SaveGameDetailsAreCompleted = true;
    }

    #region MISCS

    private void DisplayMessageOnSaveGame()
    {
        UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.IsSaveConfirmed, false);
    }

    #endregion

    /// <summary>
    /// Builds CurrentSaveGameStats from the header of each given file, in the order
    /// Directory.GetFiles returns them. That order is not defined by the API, so
    /// ReturnLastSaveGamePlayed and ReturnCurrentSaveGameStats sort by lastTimePlayed.
    /// </summary>
    void InitSaveGameDetails(string[] files)
    {
        foreach (string file in files)
        {
            try
            {
                using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    // Only the first length-prefixed record, the slot header, is read; the rest of the
                    // file is left untouched so listing slots stays cheap. A file that fails to parse
                    // here is logged and skipped so the other slots are still listed.
                    SaveGameStats stats = Serializer.DeserializeWithLengthPrefix<SaveGameStats>(fileStream, PrefixStyle.Fixed32);
                    // protobuf-net returns null when the stream holds no record, for example in an
                    // empty file. Such a file is skipped rather than listed.
                    if (stats != null)
                    {
                        CurrentSaveGameStats.Add(stats);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Save header read error: " + file + " " + ex.Message);
            }
        }
    }

    #region QUICK SAVE
    /// <summary>
    /// Polls the quick save and quick load keys each frame, but only during gameplay. Nothing
    /// happens while the main menu exists, the game is paused, a loading screen is up, or a save or
    /// load is running.
    /// </summary>
    void Update()
    {
        if (UIMainMenu.Instance != null)
        {
            return;
        }

        if (PauseGame.GameIsPaused == true)
        {
            return;
        }

        if (PlayerMovement.Instance && PlayerMovement.Instance.IsLoadingScreen)
        {
            return;
        }

        if (IsGameSaving || IsGameLoading)
        {
            return;
        }

        // Quick save is refused with a message during a team action or chest view, special
        // navigation, crafting in progress, nightmare mode or combat. The checks run in that
        // order, and the first one that matches chooses the message.
        if (Input.GetKeyDown(InputsList.kbInputQuickSaveGame))
        {
            if (PlayerMovement.Instance.IsTeamDoingSomething() || PlayerMovement.Instance.IsInChestView)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantSaveDuringAction);
                return;
            }

            if (PlayerMovement.Instance.IsTeamUsingSpecialNavigation)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantSaveHere);
                return;
            }

            if (ResourceInProgress.IsResourceInProgress)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantSaveCrafting);
                return;
            }

            if (NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantSaveHere);
                return;
            }

            if (CombatManager.Instance.IsTeamInCombat)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantSaveDuringCombat);
                return;
            }

            // Refreshes the existing quick save header, or creates one, and then writes the file
            // at the fixed quick save path.
            SaveGameStats saveGameStats = ReturnQuickSaveFile(out bool isSaveGameFileExists);
            SaveGame(true, saveGameStats, PathsList.ReturnQuickSaveGameFile());
        }
        else if (Input.GetKeyDown(InputsList.kbInputQuickLoadGame))
        {
            if (PlayerMovement.Instance.IsLoadingScreen)
            {
                return;
            }

            // Quick load goes through LevelManager using the quick save header. If no header in
            // the list is flagged as a quick save, a message is shown instead.
            SaveGameStats saveGameStats = ReturnQuickLoadFile(out bool isSaveGameFileExists);

            if (isSaveGameFileExists)
            {
                LevelManager.Instance.ReloadGame(saveGameStats);
            }
            else
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NoQuickLoadAvailable);
            }
        }
    }

    /// <summary>
    /// Returns the first header flagged isQuickSave, or null with saveGameExists false. It reads
    /// only CurrentSaveGameStats, so a quick save file added to disk after Awake is not seen.
    /// </summary>
    SaveGameStats ReturnQuickLoadFile(out bool saveGameExists)
    {
        saveGameExists = false;

        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (CurrentSaveGameStats[i].isQuickSave == true)
            {
                saveGameExists = true;
                return CurrentSaveGameStats[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search as ReturnQuickLoadFile, but refreshes the found header from live state
    /// with the description "AutoSave". If none exists, a new quick save header is created and
    /// added. In both cases CurrentSaveGameName becomes the quick save name, so later play time is
    /// banked into the quick save slot.
    /// </summary>
    SaveGameStats ReturnQuickSaveFile(out bool saveGameExists)
    {
        saveGameExists = false;

        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (CurrentSaveGameStats[i].isQuickSave == true)
            {
                saveGameExists = true;
                return UpdateSaveGameDetails(CurrentSaveGameStats[i], "AutoSave", true);
            }
        }

        return CreateNewSaveGame(true, PathsList.ReturnQuickSaveGameFile(), "AutoSave");
    }

    #endregion

    #region SAVE NEW FILE

    /// <summary>
    /// Finds the lowest free slot number among the non-quick-save headers. For savegame1.sav and
    /// savegame3.sav the sorted list is [1, 3]; checking 1 and then 2 finds 2 missing, so 2 is
    /// returned. With [1, 2, 3] no gap is found and Count + 1 = 4 is returned.
    /// </summary>
    private int ReturnNextAvailableIncrement()
    {
        List<int> saveNumbers = new List<int>();

        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            // The quick save header is recognised by its name matching the quick save file name,
            // not by its isQuickSave flag. Every other name must reduce to digits after "savegame"
            // and ".sav" are stripped, or int.Parse throws FormatException.
            if (CurrentSaveGameStats[i].saveGameName != PathsList.ReturnQuickSaveGameFile())
            {
                saveNumbers.Add(int.Parse(CurrentSaveGameStats[i].saveGameName.Replace("savegame", "").Replace(".sav", "")));
            }
        }

        saveNumbers.Sort();

        int inNumberToReturn = saveNumbers.Count + 1;

        // Checking 1 to Count is enough. If no number in that range is missing, the Count numbers
        // fill it exactly, so Count + 1 is free.
        for (int i = 0; i < saveNumbers.Count; i++)
        {
            if (!saveNumbers.Contains(i + 1))
            {
                inNumberToReturn = i + 1;
                break;
            }
        }
        //save 1,2,3, delete numb2, then num4 exist, but dont have num 2, search each number to find if fileexist, instead of count

        return inNumberToReturn;
    }

    /// <summary>
    /// With no header, creates a new numbered slot and writes it. With a header, that slot is
    /// refreshed with the new description and its file is overwritten.
    /// </summary>
    public void SaveNewFile(string desc, SaveGameStats saveGameStats = null)
    {
        if (saveGameStats == null) //if a file is loaded, it already has a savegamestats.
        {
            // The number is chosen before CreateNewSaveGame appends the new header, so the new
            // slot's name does not count against itself.
            string saveGameFileName = PathsList.ReturnNewSaveGameFile(ReturnNextAvailableIncrement());
            SaveGame(false, CreateNewSaveGame(false, saveGameFileName, desc), saveGameFileName);
        }
        else
        {
            UpdateAndSaveGame(desc, saveGameStats);
        }
    }

    /// <summary>
    /// Refreshes the given header from live state and rewrites its file under its own name, keeping
    /// its quick save flag. When isNewGamePlusReadyToStart is true, the header keeps its stored
    /// level and area instead of the player's current ones.
    /// </summary>
    public void UpdateAndSaveGame(string desc, SaveGameStats saveGameStats, bool isNewGamePlusReadyToStart = false)
    {
        SaveGameStats updatedStats = UpdateSaveGameDetails(saveGameStats, desc, saveGameStats.isQuickSave, isNewGamePlusReadyToStart);
        SaveGame(saveGameStats.isQuickSave, updatedStats, saveGameStats.saveGameName);
    }

    #endregion

    #region NEW GAME PLUS

    /// <summary>
    /// Starts a New Game Plus run in a new numbered slot and leaves the source slot's file as it
    /// was. For example, a source at run 0 with the boss list [false] produces a slot at run 1 with
    /// [true, false].
    /// </summary>
    public void CreateNewSaveGameForNG(SaveGameStats saveGameStats)
    {
        // The copy has its level and areas reset to PrisonCells, and it keeps only the first team
        // member's sprite and level.
        SaveGameStats newGamePlusStats = DuplicateSaveGameStatesForNG(saveGameStats, true);

        newGamePlusStats.saveGameDesc += "+";
        // The copy carried the source's file name until this point. Numbering happens before the
        // copy is added to the list, so it gets a number no existing slot uses.
        newGamePlusStats.saveGameName = PathsList.ReturnNewSaveGameFile(ReturnNextAvailableIncrement());
        // Marks the boss of the run just finished and opens a false entry for the next run. The
        // list must be longer than currentNewGamePlusValue, or the indexer throws
        // ArgumentOutOfRangeException.
        newGamePlusStats.currentBossKilledInNewGamePlus[newGamePlusStats.currentNewGamePlusValue] = true;
        newGamePlusStats.currentNewGamePlusValue++;
        newGamePlusStats.currentBossKilledInNewGamePlus.Add(false);

        // Switched before ClearGame and SaveGame, so header lookups and play time refer to the new
        // slot from here on.
        CurrentSaveGameName = newGamePlusStats.saveGameName;

        CurrentSaveGameStats.Add(newGamePlusStats);
        // Clears with the New Game Plus flags. The world map, map notes, player position, bank,
        // recipes, crafting slots, NPC camps and buildings carry over, while dialogue, quests and
        // the other cleared collections reset. SaveGame below then writes that mixed state into
        // the new slot.
        ClearGame(false, true, true);
        SaveGame(false, newGamePlusStats, newGamePlusStats.saveGameName);
    }

    /// <summary>
    /// Copies a header with fresh play time and timestamp.
    /// </summary>
    private SaveGameStats DuplicateSaveGameStatesForNG(SaveGameStats saveGameStats, bool isForNGPlus)
    {
        // With isForNGPlus false, as used by DeleteGame, the copy keeps level, areas and the whole
        // team. Lists are copied with ToList, so later edits to the copy never reach the source
        // header.
        SaveGameStats duplicatedStats = new SaveGameStats();

        // Play time comes from the slot in play, not from the header passed in. A deleted slot's
        // copy therefore holds the total banked up to the moment of deletion.
        float time = ReturnCurrentTimeInGame();
        duplicatedStats.timeSpentInGame = time;
        DateTime now = DateTime.UtcNow;
        now = now.ToLocalTime();
        // Seconds since the Unix epoch as read on the local clock, so the value includes the UTC
        // offset. It is used only to order slots by recency.
        duplicatedStats.lastTimePlayed = (int)(now - new DateTime(1970, 1, 1)).TotalSeconds;
        duplicatedStats.saveGameName = saveGameStats.saveGameName;
        duplicatedStats.saveGameDesc = saveGameStats.saveGameDesc;
        duplicatedStats.currentLevel = isForNGPlus == true ? LevelManager.AllLevels.PrisonCells : saveGameStats.currentLevel;
        duplicatedStats.currentAreaName = isForNGPlus == true ? AreaLocationName.PrisonCells : saveGameStats.currentAreaName;
        duplicatedStats.currentAreaSubName = isForNGPlus == true ? AreaLocationName.PrisonCells : saveGameStats.currentAreaSubName;
        duplicatedStats.difficultyLevel = saveGameStats.difficultyLevel;
        duplicatedStats.isQuickSave = false;
        // Index 0 must exist. An empty team list throws ArgumentOutOfRangeException here in the
        // New Game Plus case.
        duplicatedStats.spriteCharacterNames = isForNGPlus == true ? new List<string>() { saveGameStats.spriteCharacterNames[0] } : saveGameStats.spriteCharacterNames.ToList();
        duplicatedStats.levels = isForNGPlus == true ? new List<int>() { saveGameStats.levels[0] } : saveGameStats.levels.ToList();
        duplicatedStats.pictureName = saveGameStats.pictureName;
        duplicatedStats.currentNewGamePlusValue = saveGameStats.currentNewGamePlusValue;
        duplicatedStats.currentBossKilledInNewGamePlus = saveGameStats.currentBossKilledInNewGamePlus.ToList();
        duplicatedStats.currentVersion = saveGameStats.currentVersion;
        duplicatedStats.isNewGamePlusReadyToStart = isForNGPlus;

        return duplicatedStats;
    }

    /// <summary>
    /// Builds a header from live game state, appends it to CurrentSaveGameStats and makes it the
    /// slot in play.
    /// </summary>
    private SaveGameStats CreateNewSaveGame(bool isQuickSave, string saveGameFileName, string desc)
    {
        // Read before CurrentSaveGameName changes, so New Game Plus progress and total play time
        // are inherited from the slot being played. When no header matches, the run count starts
        // at 0 with the boss list [false].
        SaveGameStats currentSave = ReturnCurrentSaveGameInfo();

        if (DebugPrintManager.Instance.enableSaveGameDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "CreateNewSaveGame: ReturnCurrentTimeInGame() " + ReturnCurrentTimeInGame() + " currentSave.name:  " + currentSave?.saveGameName + " currentSave.timeSpentInGame: " + currentSave?.timeSpentInGame, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        // Object initializers assign in written order, so the pictureName member, filled by the
        // out value of the sprite-name call, must stay after spriteCharacterNames.
        CurrentSaveGameStats.Add(new SaveGameStats
        {
            timeSpentInGame = ReturnCurrentTimeInGame(),
            lastTimePlayed = (int)(DateTime.UtcNow.ToLocalTime() - new DateTime(1970, 1, 1)).TotalSeconds,
            saveGameDesc = desc,
            saveGameName = saveGameFileName,
            isQuickSave = isQuickSave,
            currentLevel = ScenesManager.Instance.ReturnPlayerCurrentLevel(),
            currentAreaName = PlayerManager.AreaLocationName,
            currentAreaSubName = PlayerManager.AreaSubLocationName,
            difficultyLevel = SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel,
            levels = PlayerManager.Instance.ReturnAllCharactersLevelInTeam(),
            spriteCharacterNames = PlayerManager.Instance.ReturnAllCharactersSpriteNameInTeam(out string pictureName),
            pictureName = pictureName,
            currentNewGamePlusValue = currentSave != null ? currentSave.currentNewGamePlusValue : 0,
            currentBossKilledInNewGamePlus = currentSave == null ? new List<bool>() { false } : currentSave.currentBossKilledInNewGamePlus.ToList(),
            currentVersion = gameVersionSO.currentVersion,
            isNewGamePlusReadyToStart = false,
        });

        // The header above already includes the time since the old baseline, so the baseline moves
        // to now. Otherwise that time would be counted twice.
        TimeSpentInGame = Time.time;

        CurrentSaveGameName = saveGameFileName;
        return CurrentSaveGameStats[CurrentSaveGameStats.Count - 1];
    }

    /// <summary>
    /// Time.time keeps running across scene loads, so this difference is only correct because the
    /// baseline is reset on every save, load and clear.
    /// </summary>
    public static float ReturnTimeSpentInGameSinceLastSave()
    {
        if(DebugPrintManager.Instance.enableSaveGameDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "ReturnTimeSpentInGameSinceLastSave: " + (Time.time - TimeSpentInGame).ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        return Time.time - TimeSpentInGame;
    }

    /// <summary>
    /// Adds the time since the baseline to the stored timeSpentInGame of the slot in play. For
    /// example, stored 3600, baseline 200 and Time.time 260 give 3660. With no matching header,
    /// only the 60 seconds since the baseline are returned.
    /// </summary>
    public static float ReturnCurrentTimeInGame()
    {
        SaveGameStats currentSave = ReturnCurrentSaveGameInfo();
        float time = ReturnTimeSpentInGameSinceLastSave();

        if (currentSave != null)
        {
            return currentSave.timeSpentInGame + time;
        }

        if (DebugPrintManager.Instance.enableSaveGameDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "ReturnCurrentTimeInGame: " + time.ToString() + " is saveFile != null" + (currentSave != null).ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        return time;
    }

    /// <summary>
    /// Linear search of CurrentSaveGameStats by name, where the first match wins. If none matches,
    /// it falls back to the copy of a just-deleted slot with that name, and otherwise returns null.
    /// </summary>
    public static SaveGameStats ReturnCurrentSaveGameInfo()
    {
        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (CurrentSaveGameStats[i].saveGameName == CurrentSaveGameName)
            {
                if (DebugPrintManager.Instance.enableSaveGameDebug)
                {
                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "ReturnCurrentSaveGameInfo: " + CurrentSaveGameStats[i].saveGameName + " CurrentSaveGameStats[x].timeSpentInGame: " + CurrentSaveGameStats[i].timeSpentInGame, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                }

                return CurrentSaveGameStats[i];
            }
        }

        if (DeletedSaveGameInfo != null && DeletedSaveGameInfo.saveGameName == CurrentSaveGameName)
        {
            if (DebugPrintManager.Instance.enableSaveGameDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "Return DeletedSaveGameInfo: " + DeletedSaveGameInfo.saveGameName + " CurrentSaveGameStats[x].timeSpentInGame: " + DeletedSaveGameInfo.timeSpentInGame, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }

            return DeletedSaveGameInfo;
        }

        return null;
    }

    /// <summary>
    /// Returns a new list, newest first. Unlike ReturnCurrentSaveGameStats, it leaves the order of
    /// CurrentSaveGameStats alone.
    /// </summary>
    public List<SaveGameStats> ReturnLastSaveGamePlayed()
    {
        return CurrentSaveGameStats.OrderByDescending(x => x.lastTimePlayed).ToList();
    }

    /// <summary>
    /// Does nothing when no header matches CurrentSaveGameName. The player position is set before
    /// the new slot is created, and ClearGame keeps it in the New Game Plus case, so SaveGame
    /// writes that position into the new slot.
    /// </summary>
    public void IncreaseNGPlus()
    { 
        SaveGameStats saveGameStats = ReturnCurrentSaveGameInfo();

        if (saveGameStats != null)
        {
            PlayerPositionManager.Instance.SetPlayerPositionOnNGPlus();
            CreateNewSaveGameForNG(saveGameStats);
        }
    }
    /// <summary>
    /// Finds the given header by reference, not by name, and rewrites it from live state. Returns
    /// null when that object is not in CurrentSaveGameStats, such as a header removed by
    /// DeleteGame.
    /// </summary>
    private SaveGameStats UpdateSaveGameDetails(SaveGameStats saveGameStats, string desc, bool isQuickSave, bool isNewGamePlusReadyToStart = false)
    {
        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (CurrentSaveGameStats[i] == saveGameStats)
            {
                if (DebugPrintManager.Instance.enableSaveGameDebug)
                {
                    if (isQuickSave == true)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "Is quick save! ReturnCurrentTimeInGame() " + ReturnCurrentTimeInGame() + " CurrentSaveGameStats[x].saveGameName : " + CurrentSaveGameStats[i].saveGameName, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.SaveData, "UpdateSaveGameDetails: " + CurrentSaveGameStats[i].saveGameName + " CurrentSaveGameStats[x].timeSpentInGame: " + CurrentSaveGameStats[i].timeSpentInGame + " ReturnCurrentTimeInGame(): " + ReturnCurrentTimeInGame() + " TimeSpentInGame: " + TimeSpentInGame + " Time.time: " + Time.time, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    }
                }

                // This is the total play time of the slot in play, so quick saving or overwriting
                // another slot gives that header the playing slot's total. It must run before
                // TimeSpentInGame is reset below, or the time since the last save is lost.
                CurrentSaveGameStats[i].timeSpentInGame = ReturnCurrentTimeInGame();

                // When a New Game Plus start is being saved, the header keeps its own level and
                // area, so the slot opens where the new run begins.
                if (!isNewGamePlusReadyToStart)
                {
                    CurrentSaveGameStats[i].currentAreaName = PlayerManager.AreaLocationName;
                    CurrentSaveGameStats[i].currentAreaSubName = PlayerManager.AreaSubLocationName;
                    CurrentSaveGameStats[i].currentLevel = ScenesManager.Instance.ReturnPlayerCurrentLevel();
                }

                CurrentSaveGameStats[i].lastTimePlayed = (int)(DateTime.UtcNow.ToLocalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
                CurrentSaveGameStats[i].isQuickSave = isQuickSave;
                CurrentSaveGameStats[i].saveGameDesc = desc;
                CurrentSaveGameStats[i].saveGameName = saveGameStats.saveGameName;
                CurrentSaveGameStats[i].difficultyLevel = SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel;
                CurrentSaveGameStats[i].levels = PlayerManager.Instance.ReturnAllCharactersLevelInTeam();

                // The out value from the sprite-name call becomes the header's picture name, which
                // DeleteGame later uses to find the portrait file.
                List<string> spriteNames = PlayerManager.Instance.ReturnAllCharactersSpriteNameInTeam(out string pictureName);
                CurrentSaveGameStats[i].spriteCharacterNames = spriteNames;
                CurrentSaveGameStats[i].pictureName = pictureName;
                CurrentSaveGameStats[i].currentVersion = gameVersionSO.currentVersion;
                CurrentSaveGameStats[i].isNewGamePlusReadyToStart = isNewGamePlusReadyToStart;
                CurrentSaveGameStats[i].currentNewGamePlusValue = saveGameStats.currentNewGamePlusValue;
                CurrentSaveGameStats[i].currentBossKilledInNewGamePlus = saveGameStats.currentBossKilledInNewGamePlus.ToList();
                TimeSpentInGame = Time.time;
                // The updated slot becomes the slot in play, so later play time accrues to it.
                CurrentSaveGameName = CurrentSaveGameStats[i].saveGameName;

                return CurrentSaveGameStats[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sorts the shared list in place, newest first, and returns the most recently played header,
    /// or null when there are none. Any index into CurrentSaveGameStats held from before the call
    /// may point to a different header afterwards.
    /// </summary>
    public SaveGameStats ReturnCurrentSaveGameStats()
    {
        if (CurrentSaveGameStats.Count > 0)
        {
            CurrentSaveGameStats.Sort((x, y) => y.lastTimePlayed.CompareTo(x.lastTimePlayed));
            return CurrentSaveGameStats[0];
        }

        return null;
    }

    #endregion

    #region DELETE FILES

    /// <summary>
    /// Removes a slot by file name from the list and from disk. Its portrait PNG is deleted only
    /// when no remaining slot has the same pictureName.
    /// </summary>
    public void DeleteGame(string saveGameName)
    {
        int removeSaveFileAtIndex = -1;
        string pictureName = string.Empty;
        bool deletePicFile = true;

        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (CurrentSaveGameStats[i].saveGameName == saveGameName)
            {
                // If the deleted slot is the one in play, ReturnCurrentSaveGameInfo keeps
                // returning this copy. Play time then goes on adding up from it until the next
                // ClearGame.
                DeletedSaveGameInfo = DuplicateSaveGameStatesForNG(CurrentSaveGameStats[i], false);
                pictureName = CurrentSaveGameStats[i].pictureName;
                removeSaveFileAtIndex = i;
                break;
            }
        }

        // Removal waits until after the loop so the index stays valid. With no matching name
        // nothing is removed from the list, but the file path below is still tried.
        if (removeSaveFileAtIndex != -1)
        {
            CurrentSaveGameStats.RemoveAt(removeSaveFileAtIndex);
        }

        // Runs after the removal, so the deleted slot's own header does not count as a user of the
        // picture.
        for (int i = 0; i < CurrentSaveGameStats.Count; i++)
        {
            if (pictureName == CurrentSaveGameStats[i].pictureName)
            {
                deletePicFile = false;
                break;
            }
        }

        // The name is appended directly to the folder path, so saveGameName must be a bare file
        // name, like the ones stored in headers.
        string path = PathsList.ReturnSaveGameFolder() + saveGameName;

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        if (!deletePicFile)
        {
            return;
        }

        string picturePath = PathsList.ReturnSaveGameFolder() + pictureName + ".png";

        if (File.Exists(picturePath))
        {
            File.Delete(picturePath);
        }
    }
    #endregion

    #region TUTORIAL
    /// <summary>
    /// FileMode.Create truncates, so the file always holds exactly one record, the current
    /// dictionary of completed tutorials.
    /// </summary>
    public void SaveTutorialProgress()
    {
        using (FileStream fileStream = new FileStream(PathsList.ReturnTutorialPath(), FileMode.Create, FileAccess.Write))
        {
            Serializer.SerializeWithLengthPrefix(fileStream, TutorialManager.Instance.dictOfCompletedTutorials, PrefixStyle.Fixed32);
            fileStream.Flush();
        }
    }

    /// <summary>
    /// A missing file makes the FileStream constructor throw FileNotFoundException, which is why
    /// Awake checks File.Exists before calling this.
    /// </summary>
    public void LoadTutorialProgress()
    {
        using (FileStream fileStream = new FileStream(PathsList.ReturnTutorialPath(), FileMode.Open, FileAccess.Read))
        {
            TutorialManager.Instance.dictOfCompletedTutorials = Serializer.DeserializeWithLengthPrefix<Dictionary<TutorialManager.TutorialSection, bool>>(fileStream, PrefixStyle.Fixed32);
        }
    }

    #endregion

    #region SAVE

    /// <summary>
    /// Writes a whole save file: the header, then the live state of each persistent manager.
    /// FileMode.Create truncates an existing file first. An exception during the writes propagates
    /// after the stream is closed, leaving only the records written so far and skipping the
    /// confirmation message.
    /// </summary>
    private void SaveGame(bool isQuickSave, SaveGameStats saveGameStats, string saveName)
    {
        IsGameSaving = true;

        string saveGamePath = PathsList.ReturnSaveGameFolder();
        // For a quick save the name argument is ignored, and the fixed quick save file name is
        // used.
        string fullPath = isQuickSave == true ? saveGamePath + PathsList.ReturnQuickSaveGameFile() : saveGamePath + saveName;
        CreateCharacterImageOnSave();

        using (FileStream fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
        {
            // Record order is the file format. LoadSaveData reads these 46 records back in exactly
            // this order, and ReturnSaveGameInfo reads the first 25. A record added, removed or
            // moved here must change both readers the same way, and files written before the
            // change will then misread.
            Serializer.SerializeWithLengthPrefix(fileStream, saveGameStats, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.itemsDroppedList, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.movablesItemsList, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.creaturesItemsList, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.navigationsItemsList, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.creatureGeneratorLists, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SerializationManager.Instance.gameplayTriggerLists, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, GamePlayController.Instance.registerGameplay, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, WorldMapManager.Instance.visitedTilesAttributes, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, UIMapNotesManager.Instance.notesDictPerMapSection, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, PlayerPositionManager.Instance.MyPlayer, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, PlayerManager.Instance.charactersInfo, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, BankManager.instance.bankItems, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, ResourceManager.Instance.resourcesItemsFoundRecipe, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, DragHandler.ItemDraggedToSave, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, HideoutManager.Instance.DictOfHideoutsDiscovered, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, HideoutManager.Instance.CurrentHideoutLevel, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, UICraftingManualSlots.Instance.itemsInManualSlots, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, InventoryManager.Instance.IngredientCraftingSegmentations, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, HarvestingManager.Instance.DictOfHarvestingStatus, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, NPCLocationManager.Instance.dictOfPlayersCamp, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, LockedItemManager.Instance.DictOfLockedItems, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, BuildingManager.Instance.DictOfBuildings, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, PlayerManager.Instance.dictOfFoundSpellRunes, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, SpellsManager.Instance.currentSpellsBuff, PrefixStyle.Fixed32);
            // The Dialogue System's state is stored as the string GetSaveData returns, and
            // LoadSaveData hands it back to ApplySaveData.
            Serializer.SerializeWithLengthPrefix(fileStream, PersistentDataManager.GetSaveData(), PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, FireCampManager.Instance.DictOfSpawnedFireCamps, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, DigManager.Instance.DictOfSpawnedDugHoles, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, AreaManager.Instance.DictOfVisitedArea, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, TorchWallManager.Instance.DictOfTorchesOnHolders, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, LightManager.Instance.MyCurrentDirectionalClass, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, AudioManager.instance.audioEffectSelection, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, AudioLevelAmbianceManager.Instance.CurrentPlayingGUID, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, BindingStoneManager.Instance.DictOfBindingStonesDiscovered, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, JournalManager.Instance.dictOfJournalEntries, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, TooltipManager.Instance.dictOfEnabledTooltipHelpers, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, FracturedManager.Instance.dictOfFracturedMesh, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, MovingItemManager.Instance.dictOfMovingItems, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, GamePlayController.Instance.GameplayValidatorTriggerList, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, WhisperManager.Instance.myCreatureWhisperProperties, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, ActionMonitoringManager.Instance.dictOfActionMonitoringStatus, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, CharacterLightManager.Instance.characterLightChangesProperties, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, QuestAlertManager.Instance.questAlertProperties, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, LootManager.Instance.dictOfGeneratedLoot, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, QuestManager.Instance.CurrentPlayingAnimationQuestsInfo, PrefixStyle.Fixed32);
            Serializer.SerializeWithLengthPrefix(fileStream, QuestManager.Instance.NPCProperties, PrefixStyle.Fixed32);
            fileStream.Flush();
        }

        DisplayMessageOnSaveGame();
        IsGameSaving = false;
    }

    /// <summary>
    /// Writes a PNG only for characters flagged as players whose sprite file is not yet in the save
    /// folder. An existing file is never rewritten, so a changed sprite that keeps its name keeps
    /// its old image.
    /// </summary>
    private void CreateCharacterImageOnSave()
    {
        for (int i = 0; i < PlayerManager.Instance.charactersInfo.Count; i++)
        {
            if (PlayerManager.Instance.charactersInfo[i].attributes.isCharacterPlayer == false)
            {
                continue;
            }

            if (File.Exists(PathsList.ReturnSaveGameFolder() + PlayerManager.Instance.charactersInfo[i].attributes.spriteName + ".png"))
            {
                continue;
            }
       
            WriteTextureBytes(i);
        }
    }

    /// <summary>
    /// A missing SpriteImage is logged and skipped, so the save goes on without that portrait.
    /// File.WriteAllBytes replaces any file of the same name.
    /// </summary>
    private void WriteTextureBytes(int characterIndex)
    {
        if (PlayerManager.Instance.charactersInfo[characterIndex].attributes.SpriteImage == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Sprite Image is null! Can't save the sprite for the player!: player index : " + characterIndex, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        byte[] bytes = PlayerManager.Instance.charactersInfo[characterIndex].attributes.SpriteImage.texture.DeCompress().EncodeToPNG();
        File.WriteAllBytes(PathsList.ReturnSaveGameFolder() + PlayerManager.Instance.charactersInfo[characterIndex].attributes.spriteName + ".png", bytes);     
    }

    /// <summary>
    /// Writes only the SaveGameStats items of the list, each as its own length-prefixed record, and
    /// skips objects of any other type. FileMode.Create truncates, so an existing save of that name
    /// ends up holding only these headers.
    /// </summary>
    public void SaveData(List<object> objectsToSave, string saveName)
    {
        string saveGamePath = PathsList.ReturnSaveGameFolder();

        using (FileStream fileStream = new FileStream(saveGamePath + saveName, FileMode.Create, FileAccess.Write))
        {
            foreach (var item in objectsToSave)
            {
                if (item is SaveGameStats objType)
                {
                    Serializer.SerializeWithLengthPrefix(fileStream, objType, PrefixStyle.Fixed32);
                }
            }
            fileStream.Flush();
        }
    }

    #endregion

    #region LOAD

    /// <summary>
    /// CurrentSaveGameName must name a header in the list or the deleted-slot copy; otherwise
    /// currentSave is null and the difficulty line throws NullReferenceException. For a quick load
    /// the quick save file is read, but the header used is still the one named by
    /// CurrentSaveGameName.
    /// </summary>
    public void LoadGame(bool isQuickLoad)
    {
        IsGameLoading = true;

        // Clears first, so collections that LoadSaveData does not replace, and scene objects such
        // as projectiles, do not carry over from the previous game.
        ClearGame(false);

        string saveGamePath = PathsList.ReturnSaveGameFolder();
        string fullPath = isQuickLoad == true ? saveGamePath + PathsList.ReturnQuickSaveGameFile() : saveGamePath + CurrentSaveGameName;
        SaveGameStats currentSave = ReturnCurrentSaveGameInfo();
        // Difficulty comes from the in-memory header, because LoadSaveData reads the header record
        // and discards it.
        SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel = currentSave.difficultyLevel;
        SettingsManager.Instance.SettingsHaveChanged(false);

        // On a bad file this logs and rethrows, so the refresh calls and the reload event below do
        // not run.
        LoadSaveData(fullPath);

        // The refreshes run only after every record is in place. Each is guarded because its
        // manager may be absent from the current scene.
        if (PlayerManager.Instance)
        {
            PlayerManager.Instance.SetDefaultSelectedCharacterOnReload();
        }
        if (UICreateSkills.Instance)
        {
            UICreateSkills.Instance.GenerateUISkills();
        }
        if (ResourceManager.Instance)
        {
            ResourceManager.Instance.MatchFoundRecipeOnReload();
        }
        if (UICraftingPlayersInventory.Instance)
        {
            UICraftingPlayersInventory.Instance.EnableCraftingInventory();
        }
        if (InventoryManager.Instance)
        {
            InventoryManager.Instance.RefreshUIPlayerInventoryOnReload();
        }

        if (WorldMapManager.Instance != null)
        {
            WorldMapManager.Instance.UpdateTilesFromSO(true);
        }

        SaveGameIsReloaded?.Invoke();
        // Reset again after loading, so the time spent in ClearGame and in reading the file is not
        // counted as play.
        TimeSpentInGame = Time.time;
        IsGameLoading = false;
    }

    /// <summary>
    /// Reads a slot's team for display without touching live state. The first 11 records are read
    /// and dropped to reach the player list, and the records after it are also read and discarded
    /// before the stream closes. The type requested at each position must match what SaveGame wrote
    /// there, and a missing file throws FileNotFoundException.
    /// </summary>
    public void ReturnSaveGameInfo(string saveGameName, out List<PlayerManager.Player> currentPlayers)
    {
        string saveGamePath = PathsList.ReturnSaveGameFolder();

        using (FileStream fileStream = new FileStream(saveGamePath + saveGameName, FileMode.Open, FileAccess.Read))
        {
            Serializer.DeserializeWithLengthPrefix<SaveGameStats>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<DropItems>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<MovableItems>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<CreaturesItems>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<NavigationItems>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<CreatureGeneratorList>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<GameplayTriggerList>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<GamePlayController.KeyGameplay>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<Vector3Int, WorldMapManager.VisitedTilesAttributes>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<int, List<UIMapNotesManager.Notes>>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<PlayerPositionManager.PlayerPosition>(fileStream, PrefixStyle.Fixed32);
            currentPlayers = Serializer.DeserializeWithLengthPrefix<List<PlayerManager.Player>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<InventoryManager.Item>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<List<ResourcesItem>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<DragHandler.ItemDragged>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, HideoutManager.HideoutProperties>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<BuildingClass.BuildingLevel>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<int, InventoryManager.Item>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<InventoryManager.IngredientCraftingSegmentation>>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, HarvestingProgress.HarvestingStatus>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, NPCLocationManager.PlayerNPCLocation>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, LockedItemManager.LockedItemStatus>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, BuildingManager.BuildingStatus>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, bool>>(fileStream, PrefixStyle.Fixed32);
            Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<SpellBuff>>>(fileStream, PrefixStyle.Fixed32);
        }
    }
    /// <summary>
    /// Resets live game state before a load, a new game or a New Game Plus start. With
    /// isFromNewGamePlus, the world map, map notes, player position, bank, recipes, crafting slots
    /// and inventory, ingredient segmentations, NPC camps, buildings and fire camp walkability are
    /// kept; every other reset below always runs. The flags are also passed to
    /// PlayerManager.ResetPlayer, and isFromNewGamePlus goes to hideout clearing.
    /// </summary>
    public void ClearGame(bool isFromScratch, bool isFromNewGamePlus = false, bool resetSaveFromEndGame = false)
    {

        // Drops the deleted-slot copy, so from here a deleted slot that was in play no longer has
        // a header.
        DeletedSaveGameInfo = null;

        if (CameraShaker.Instance)
        {
            CameraShaker.Instance.StopCustomShake();
        }

        // Runs first among the scene resets, so no projectile, explosion or spell from the
        // previous state remains while managers are reset and new state is loaded.
        DestroyAllProjectiles();

        if (UIMessageManager.Instance)
        {
            UIMessageManager.Instance.ClearMessagesOnReload();
        }

        if (UICanvasManager.instance)
        {
            UICanvasManager.instance.ResetUIPanels();
        }

        //dialogue manager
        PersistentDataManager.Reset();
        // Called without null checks, so SerializationManager and GamePlayController must exist
        // whenever ClearGame runs.
        SerializationManager.Instance.Reset();
        GamePlayController.Instance.registerGameplay.Clear();
        GamePlayController.Instance.GameplayValidatorTriggerList.Clear();

        if (!isFromNewGamePlus)
        {
            if (UICraftingTabManager.Instance)
            {
                UICraftingTabManager.Instance.ResetCraftingListOnReloadGame();
            }
            if (WorldMapManager.Instance)
            {
                WorldMapManager.Instance.Reset();
            }
            if (UIMapNotesManager.Instance)
            {
                UIMapNotesManager.Instance.notesDictPerMapSection.Clear();
            }
            if (PlayerPositionManager.Instance)
            {
                PlayerPositionManager.Instance.MyPlayer = new PlayerPositionManager.PlayerPosition();
            }
        }

        if (PlayerManager.Instance)
        {
            PlayerManager.Instance.ResetPlayer(isFromScratch, isFromNewGamePlus, resetSaveFromEndGame);
        }

        if (CharacterLight.Instance)
        {
            CharacterLight.Instance.ResetCharacterLight();
        }

        if (CombatManager.Instance)
        {
            CombatManager.Instance.IsTeamInCombat = false;
        }

        if (HideoutManager.Instance)
        {
            HideoutManager.Instance.ClearDictOfDiscoveredHideouts(isFromNewGamePlus);
        }

        if (HideoutManager.Instance)
        {
            HideoutManager.Instance.CurrentHideoutLevel = BuildingClass.BuildingLevel.None;
        }

        if (HideoutManager.Instance)
        {
            HideoutManager.Instance.ResetHideoutListOnLoad();
        }

        // A static field, cleared whatever scene is loaded.
        DragHandler.ItemDraggedToSave = null;

        if (!isFromNewGamePlus)
        {
            if (BankManager.instance)
            {
                BankManager.instance.bankItems.Clear();
            }

            if (ResourceManager.Instance)
            {
                ResourceManager.Instance.resourcesItemsFoundRecipe.Clear();
            }

            if (ResourceManager.Instance)
            {
                ResourceManager.Instance.BuildDictionary();
            }

            if (BankManager.instance)
            {
                BankManager.instance.ResetBankSlots();
            }

            if (UICraftingManualSlots.Instance)
            {
                UICraftingManualSlots.Instance.itemsInManualSlots.Clear();
            }

            if (UICraftingPlayersInventory.Instance)
            {
                UICraftingPlayersInventory.Instance.ResetSlotContainer();
            }

            if (InventoryManager.Instance)
            {
                InventoryManager.Instance.IngredientCraftingSegmentations.Clear();
            }

            if (NPCLocationManager.Instance)
            {
                NPCLocationManager.Instance.dictOfPlayersCamp.Clear();
            }

            if (BuildingManager.Instance)
            {
                BuildingManager.Instance.DictOfBuildings.Clear();
            }

            if (FireCampManager.Instance)
            {
                FireCampManager.Instance.ResetFireCampTileWalkability();
            }
        }

        if (HarvestingManager.Instance)
        {
            HarvestingManager.Instance.DictOfHarvestingStatus.Clear();
        }

        if (LockedItemManager.Instance)
        {
            LockedItemManager.Instance.DictOfLockedItems.Clear();
        }

        if (SpellsManager.Instance)
        {
            SpellsManager.Instance.currentSpellsBuff.Clear();
        }

        if (DigManager.Instance)
        {
            DigManager.Instance.DictOfSpawnedDugHoles.Clear();
        }

        if (AreaManager.Instance)
        {
            AreaManager.Instance.DictOfVisitedArea.Clear();
        }

        if (TorchWallManager.Instance)
        {
            TorchWallManager.Instance.DictOfTorchesOnHolders.Clear();
        }

        if (LightManager.Instance)
        {
            LightManager.Instance.MyCurrentDirectionalClass = null;
        }

        if (AudioManager.instance)
        {
            AudioManager.instance.audioEffectSelection = AudioManager.AudioEffectSelection.Default;
        }

        if (AudioLevelAmbianceManager.Instance)
        {
            AudioLevelAmbianceManager.Instance.CurrentPlayingGUID = string.Empty;
        }

        if (BindingStoneManager.Instance)
        {
            BindingStoneManager.Instance.ResetBindingStonesPropertiesOnReload();
        }

        if (JournalManager.Instance)
        {
            JournalManager.Instance.dictOfJournalEntries.Clear();
        }

        if (FracturedManager.Instance)
        {
            FracturedManager.Instance.dictOfFracturedMesh.Clear();
        }

        if (MovingItemManager.Instance)
        {
            MovingItemManager.Instance.dictOfMovingItems.Clear(); 
        }

        if (QuestAlertManager.Instance)
        {
            QuestAlertManager.Instance.questAlertProperties.Clear();
        }

        if (LootManager.Instance)
        {
            LootManager.Instance.dictOfGeneratedLoot.Clear();
        }

        if (QuestManager.Instance)
        {
            QuestManager.Instance.CurrentPlayingAnimationQuestsInfo.Clear();
        }

        if (QuestManager.Instance)
        {
            QuestManager.Instance.NPCProperties.Clear();
        }

        if (CameraVFX.Instance)
        {
            CameraVFX.Instance.ResetCameraInTrigger();
        }

        NavigationBase.ResetAudioFootSteps();
        if (NavigationManager.instance)
        {
            NavigationManager.instance.ResetNavigationOnReload();
        }

        // Resets the play time baseline, so any time still to be banked must be read before this
        // call. CreateNewSaveGameForNG does this by taking the time into its copy first.
        TimeSpentInGame = Time.time;
    }

    /// <summary>
    /// Replaces each manager's state with the record at the same position in SaveGame's order. The
    /// header record is read and discarded because that header is already in CurrentSaveGameStats.
    /// Every target here is used without a null check, so each manager must exist in the scene.
    /// </summary>
    public void LoadSaveData(string currentLoadName)
    {
        using (FileStream fileStream = new FileStream(currentLoadName, FileMode.Open, FileAccess.Read))
        {
            try
            {
                Serializer.DeserializeWithLengthPrefix<SaveGameStats>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.itemsDroppedList = Serializer.DeserializeWithLengthPrefix<List<DropItems>>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.movablesItemsList = Serializer.DeserializeWithLengthPrefix<List<MovableItems>>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.creaturesItemsList = Serializer.DeserializeWithLengthPrefix<List<CreaturesItems>>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.navigationsItemsList = Serializer.DeserializeWithLengthPrefix<List<NavigationItems>>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.creatureGeneratorLists = Serializer.DeserializeWithLengthPrefix<List<CreatureGeneratorList>>(fileStream, PrefixStyle.Fixed32);
                SerializationManager.Instance.gameplayTriggerLists = Serializer.DeserializeWithLengthPrefix<List<GameplayTriggerList>>(fileStream, PrefixStyle.Fixed32);
                GamePlayController.Instance.registerGameplay = Serializer.DeserializeWithLengthPrefix<List<GamePlayController.KeyGameplay>>(fileStream, PrefixStyle.Fixed32);
                WorldMapManager.Instance.visitedTilesAttributes = Serializer.DeserializeWithLengthPrefix<Dictionary<Vector3Int, WorldMapManager.VisitedTilesAttributes>>(fileStream, PrefixStyle.Fixed32);
                UIMapNotesManager.Instance.notesDictPerMapSection = Serializer.DeserializeWithLengthPrefix<Dictionary<int, List<UIMapNotesManager.Notes>>>(fileStream, PrefixStyle.Fixed32);
                PlayerPositionManager.Instance.MyPlayer = Serializer.DeserializeWithLengthPrefix<PlayerPositionManager.PlayerPosition>(fileStream, PrefixStyle.Fixed32);
                PlayerManager.Instance.charactersInfo = Serializer.DeserializeWithLengthPrefix<List<PlayerManager.Player>>(fileStream, PrefixStyle.Fixed32);
                BankManager.instance.bankItems = Serializer.DeserializeWithLengthPrefix<List<InventoryManager.Item>>(fileStream, PrefixStyle.Fixed32);
                ResourceManager.Instance.resourcesItemsFoundRecipe = Serializer.DeserializeWithLengthPrefix<List<ResourcesItem>>(fileStream, PrefixStyle.Fixed32);
                DragHandler.ItemDraggedToSave = Serializer.DeserializeWithLengthPrefix<DragHandler.ItemDragged>(fileStream, PrefixStyle.Fixed32);
                HideoutManager.Instance.DictOfHideoutsDiscovered = Serializer.DeserializeWithLengthPrefix<Dictionary<string, HideoutManager.HideoutProperties>>(fileStream, PrefixStyle.Fixed32);
                HideoutManager.Instance.CurrentHideoutLevel = Serializer.DeserializeWithLengthPrefix<BuildingClass.BuildingLevel>(fileStream, PrefixStyle.Fixed32);
                UICraftingManualSlots.Instance.itemsInManualSlots = Serializer.DeserializeWithLengthPrefix<Dictionary<int, InventoryManager.Item>>(fileStream, PrefixStyle.Fixed32);
                InventoryManager.Instance.IngredientCraftingSegmentations = Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<InventoryManager.IngredientCraftingSegmentation>>>(fileStream, PrefixStyle.Fixed32);
                HarvestingManager.Instance.DictOfHarvestingStatus = Serializer.DeserializeWithLengthPrefix<Dictionary<string, HarvestingProgress.HarvestingStatus>>(fileStream, PrefixStyle.Fixed32);
                NPCLocationManager.Instance.dictOfPlayersCamp = Serializer.DeserializeWithLengthPrefix<Dictionary<string, NPCLocationManager.PlayerNPCLocation>>(fileStream, PrefixStyle.Fixed32);
                LockedItemManager.Instance.DictOfLockedItems = Serializer.DeserializeWithLengthPrefix<Dictionary<string, LockedItemManager.LockedItemStatus>>(fileStream, PrefixStyle.Fixed32);
                BuildingManager.Instance.DictOfBuildings = Serializer.DeserializeWithLengthPrefix<Dictionary<string, BuildingManager.BuildingStatus>>(fileStream, PrefixStyle.Fixed32);
                PlayerManager.Instance.dictOfFoundSpellRunes = Serializer.DeserializeWithLengthPrefix<Dictionary<string, bool>>(fileStream, PrefixStyle.Fixed32);
                SpellsManager.Instance.currentSpellsBuff = Serializer.DeserializeWithLengthPrefix<GenericDictionary<string, List<SpellBuff>>>(fileStream, PrefixStyle.Fixed32);
                // RevertToDefault resets the Dialogue System database to its defaults before the
                // saved string is applied, so no dialogue state from the previous game remains.
                PersistentDataManager.ApplySaveData(Serializer.DeserializeWithLengthPrefix<string>(fileStream, PrefixStyle.Fixed32), DatabaseResetOptions.RevertToDefault);
                FireCampManager.Instance.DictOfSpawnedFireCamps = Serializer.DeserializeWithLengthPrefix<Dictionary<string, FireCampManager.SpawnedFireCamp>>(fileStream, PrefixStyle.Fixed32);
                DigManager.Instance.DictOfSpawnedDugHoles = Serializer.DeserializeWithLengthPrefix<Dictionary<string, DigManager.SpawnedDugHoles>>(fileStream, PrefixStyle.Fixed32);
                AreaManager.Instance.DictOfVisitedArea = Serializer.DeserializeWithLengthPrefix<Dictionary<AreaLocation.AreaLocationName, bool>>(fileStream, PrefixStyle.Fixed32);
                TorchWallManager.Instance.DictOfTorchesOnHolders = Serializer.DeserializeWithLengthPrefix<Dictionary<string, ResourcesItem>>(fileStream, PrefixStyle.Fixed32);
                LightManager.Instance.MyCurrentDirectionalClass = Serializer.DeserializeWithLengthPrefix<LightManager.LightClass>(fileStream, PrefixStyle.Fixed32);
                AudioManager.instance.audioEffectSelection = Serializer.DeserializeWithLengthPrefix<AudioManager.AudioEffectSelection>(fileStream, PrefixStyle.Fixed32);
                AudioLevelAmbianceManager.Instance.CurrentPlayingGUID = Serializer.DeserializeWithLengthPrefix<string>(fileStream, PrefixStyle.Fixed32);
                BindingStoneManager.Instance.DictOfBindingStonesDiscovered = Serializer.DeserializeWithLengthPrefix<Dictionary<string, BindingStoneManager.BindingStoneProperties>>(fileStream, PrefixStyle.Fixed32);
                JournalManager.Instance.dictOfJournalEntries = Serializer.DeserializeWithLengthPrefix<Dictionary<int, List<JournalManager.JournalEntries>>>(fileStream, PrefixStyle.Fixed32);
                TooltipManager.Instance.dictOfEnabledTooltipHelpers = Serializer.DeserializeWithLengthPrefix<Dictionary<UIPanelType.PanelType, bool>>(fileStream, PrefixStyle.Fixed32);
                FracturedManager.Instance.dictOfFracturedMesh = Serializer.DeserializeWithLengthPrefix<Dictionary<string, bool>>(fileStream, PrefixStyle.Fixed32);
                MovingItemManager.Instance.dictOfMovingItems = Serializer.DeserializeWithLengthPrefix<Dictionary<string, MovingItemManager.MovingItemProperties>>(fileStream, PrefixStyle.Fixed32);
                GamePlayController.Instance.GameplayValidatorTriggerList = Serializer.DeserializeWithLengthPrefix<Dictionary<string, bool>>(fileStream, PrefixStyle.Fixed32);
                WhisperManager.Instance.myCreatureWhisperProperties = Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<CreatureWhisperProperties>>>(fileStream, PrefixStyle.Fixed32);
                ActionMonitoringManager.Instance.dictOfActionMonitoringStatus = Serializer.DeserializeWithLengthPrefix<Dictionary<string, ActionMonitoringProperties>>(fileStream, PrefixStyle.Fixed32);
                CharacterLightManager.Instance.characterLightChangesProperties = Serializer.DeserializeWithLengthPrefix<CharacterLightManager.CharacterLightChangesProperties>(fileStream, PrefixStyle.Fixed32);
                QuestAlertManager.Instance.questAlertProperties = Serializer.DeserializeWithLengthPrefix<Dictionary<string, QuestAlertManager.AlertProperties>>(fileStream, PrefixStyle.Fixed32);
                LootManager.Instance.dictOfGeneratedLoot = Serializer.DeserializeWithLengthPrefix<Dictionary<string, List<GeneratedLootProperties>>>(fileStream, PrefixStyle.Fixed32);
                QuestManager.Instance.CurrentPlayingAnimationQuestsInfo = Serializer.DeserializeWithLengthPrefix<List<CurrentPlayingAnimationQuestInfo>>(fileStream, PrefixStyle.Fixed32);
                QuestManager.Instance.NPCProperties = Serializer.DeserializeWithLengthPrefix<List<NPCProperty>>(fileStream, PrefixStyle.Fixed32);
            }
            catch (System.Exception ex)
            {
                // A failure here is logged and thrown on to the caller: every record read before the
                // failing one has already replaced live state and every later one keeps whatever
                // ClearGame left, so the game must not continue as if the save had loaded.
                Debug.LogError("Deserialization error: " + ex.Message + " Error Stream Position: " + fileStream.Position);
                throw;
            }
        }
    }

    /// <summary>
    /// Tagged projectiles are destroyed only when their Mover is present and enabled, and spells
    /// only when their ProjectileOwner is. Every tagged explosion is destroyed. Unity's Destroy
    /// takes effect at the end of the frame, so these objects still exist for the rest of the
    /// current one.
    /// </summary>
    private void DestroyAllProjectiles()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive tagged objects are left
        // in place.
        List<GameObject> projectiles = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)).ToList();
        List<GameObject> projectilesExplosion = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ProjectileExplosion)).ToList();

        for (int i = 0; i < projectiles.Count; i++)
        {
            Mover mover = projectiles[i].GetComponent<Mover>();
            if (mover != null && mover.enabled == true)
            {
                Destroy(projectiles[i]);
            }
        }

        for (int i = 0; i < projectilesExplosion.Count; i++)
        {
            Destroy(projectilesExplosion[i]);
        }

        List<GameObject> spells = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Spell)).ToList();
        for (int i = 0; i < spells.Count; i++)
        {
            ProjectileOwner projectileOwner = spells[i].GetComponent<ProjectileOwner>();
            if (projectileOwner != null && projectileOwner.enabled == true)
            {
                Destroy(spells[i]);
            }
        }

    }

    #endregion
}
