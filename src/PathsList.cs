/*
 * Keeps the project's asset, prefab, sprite and save-file locations as constants and static
 * strings, and builds full paths from them through static Return methods. Two kinds of base are
 * mixed: project-relative "Assets/..." strings, and absolute ones from Application.dataPath (the
 * project's Assets folder in the editor) and Application.persistentDataPath (the per-user writable
 * data folder). Some methods return a bare file name that the caller must join to a folder.
 * CreateFolderPath can make a folder before files are written into it.
 */
using System.IO;
using UnityEngine;

public class PathsList : MonoBehaviour
{
    public static string baseAssetsPath = "Assets";
    /// <summary>
    /// Static initializers run in textual order, so this must stay below baseAssetsPath; moved
    /// above it, it would read null and become just "/Prefabs/".
    /// </summary>
    public static string baseAssetsPrefabPath = baseAssetsPath + "/Prefabs/";
    public static string baseAssetsPrefabDecorationPath = baseAssetsPrefabPath + "Environment/Decorations/";

    //ScriptableObjects paths
    public const string skillsSO = "Assets/ScriptableObjects/Skills/";
    public const string classesSO = "Assets/ScriptableObjects/Classes/";
    public const string spellsSO = "Assets/ScriptableObjects/Spells/";
    public const string creaturesSO = "Assets/ScriptableObjects/Creatures/";
    public const string NPCsSO = "Assets/ScriptableObjects/NPCs/";
    public const string resourceItemsSO = "Assets/ScriptableObjects/ResourceItems/";
    public const string npcQuestsSO = "Assets/ScriptableObjects/NPCQuests/";
    /// <summary>
    /// The other ScriptableObject folders spell out this root in full rather than building on it,
    /// so changing the root means editing each one.
    /// </summary>
    public const string scriptableObjectsSO = "Assets/ScriptableObjects/";
    public const string lootItemsSO = "Assets/ScriptableObjects/Loots/";
    public const string lootGeneratorItemsSO = "Assets/ScriptableObjects/LootGenerator/";
    public const string recipeItemsSO = "Assets/ScriptableObjects/Recipes/";

    //Folder paths
    public const string spriteExtensionName = ".png";
    public const string spritePrefixName = "Sc_";
    /// <summary>
    /// The leading slash lets it be appended directly to dataPath, giving
    /// "&lt;dataPath&gt;/Art/Sprites/".
    /// </summary>
    public const string spritesIconPath = "/Art/Sprites/";
    public const string traitTexturesPath = "Sprites/Traits/";
    public const string iconItem = "InventorySlotIconFromGround";
    public const string saveGameExtension = ".sav";
    //Dynamic load
    private const string basePathCreaturesPrefab = "Assets/Prefabs/Creatures/";
    private const string basePathCrittersPrefab = "Assets/Prefabs/Critters/";
    private const string basePathMeshItems = "Assets/Prefabs/MeshItems/";
    private const string basePathSprites = "Assets/Art/Sprites/Pictures/";
    private const string basePathAudioSources = "Assets/Prefabs/Audio/";
    private const string basePathDebugSprites = "Assets/Art/DebugSpritesItems/";
    public const string saveGameFolder = "/savegames/";
    private const string saveQuickGameName = "quicksave.sav";
    /// <summary>
    /// Names with a leading slash are joined straight onto persistentDataPath, which has no
    /// trailing separator; saveQuickGameName has none and is returned on its own.
    /// </summary>
    private const string tutorialSaveGameName = "/extra.set";
    /// <summary>
    /// ReturnNewSaveGameFile appends the slot number and saveGameExtension to this.
    /// </summary>
    public const string saveGameName = "savegame"; //+ slot + .sav
    private const string saveGamePortaitName = "portrait";
    private const string saveSettingsFile = "/settings.set";
    private const string confirmLanguageFile = "/lang.set";
    private const string saveCinematicIntro = "/cinematicIntro.set";
    private const string saveCinematicOutro = "/cinematicOutro.set";

    //Dynamic generated
    private const string generatedContentPath = "/GeneratedContent/";

    //materials
    public const string materialsPath = "Assets/Art/Materials/Environments/";

    //Paths access
    private static string basePathSaveAssets = Application.dataPath;
    /// <summary>
    /// Save, settings, language and cutscene files all resolve under this folder.
    /// </summary>
    private static string basePathSaveGame = Application.persistentDataPath;
    private static string basePathSaveGameEditor = Application.persistentDataPath + "/Dravivan2Editor";
    private static string basePathPrefab = Application.dataPath + "/Prefabs/";
    /// <summary>
    /// Holds the same value as basePathPrefab, so ReturnPrefabItemsPath and
    /// ReturnPrefabCategoryPath give identical results for the same subFolder.
    /// </summary>
    private static string basePathMeshItemsPrefab = Application.dataPath + "/Prefabs/";
    public static string ReturnTutorialPath()
    {
        return basePathSaveGame + tutorialSaveGameName;
    }
    public static string ReturnGeneratedItems()
    {
        return basePathSaveAssets + spritesIconPath;
    }
    public static string ReturnSpritePath()
    {
        return basePathSprites;
    }
    public static string ReturnDebugSpritePath()
    {
        return basePathDebugSprites;
    }
    public static string ReturnAudioSourcePath()
    {
        return basePathAudioSources;
    }
    public static string ReturnGeneratedContentPath()
    {
        return basePathSaveAssets + generatedContentPath;
    }
    public static string ReturnSaveGameFolder()
    {
        return basePathSaveGame + saveGameFolder;
    }
    public static string ReturnPrefabCategoryPath(string subFolder)
    {
        return basePathPrefab + subFolder;
    }
    public static string ReturnPrefabCreaturePath()
    {
        return basePathCreaturesPrefab;
    }
    public static string ReturnPrefabCrittersPath()
    {
        return basePathCrittersPrefab;
    }
    public static string ReturnPrefabItemsPath(string subFolder)
    {
        // subFolder is appended as given: "Swords" yields "<dataPath>/Prefabs/Swords", while
        // "/Swords" would give a doubled separator.
        return basePathMeshItemsPrefab + subFolder;
    }
    public static string ReturnPrefabItemsBasePath()
    {
        // Unlike ReturnPrefabItemsPath, this is project-relative and points into MeshItems.
        return basePathMeshItems;
    }
    public static string ReturnPortraitName()
    {
        // Gives "<persistentDataPath>/savegames/portrait" with no extension, so callers add the
        // slot or extension.
        return ReturnSaveGameFolder() + saveGamePortaitName ;
    }
    public static string ReturnQuickSaveGameFile()
    {
        // Only the file name; callers must combine it with ReturnSaveGameFolder themselves.
        return saveQuickGameName;
    }
    public static string ReturnSettingsFile()
    {
        return basePathSaveGame + saveSettingsFile;
    }
    public static string ReturnCinematicsFile(Cutscenes.CutsceneType cutsceneType)
    {
        // Any value other than Intro selects the outro file.
        return basePathSaveGame + (cutsceneType == Cutscenes.CutsceneType.Intro ? saveCinematicIntro : saveCinematicOutro);
    }
    public static string ReturnConfirmLanguageMsgFile()
    {
        return basePathSaveGame + confirmLanguageFile;
    }
    //Method to retrieve a savegame file name
    public static string ReturnNewSaveGameFile(int incValue)
    {
        // For slot 3 this gives "savegame3.sav", a bare name with no folder.
        return saveGameName + incValue.ToString() + saveGameExtension;
    }
    //method create folder if not exist
    public static void CreateFolderPath(string path)
    {
        // Tests for a file, not a directory: if a file already has this path nothing is created.
        // Directory.CreateDirectory also makes missing parent folders and does nothing when the
        // directory already exists.
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
}
