/*
 * Chooses which ACE acoustics data the AcousticsManager uses when the player changes area or
 * reaches the main menu, and preloads interop data for each level. AreaLocation's area-change
 * event and main-menu scene loads both go through UpdateAceFile. UpdateAceFile picks an
 * AcousticsSO property by sub-area first and by area second, assigns its text asset, switches the
 * manager on or off, and may raise AcousticsAceFileChanged. The announced area is kept in
 * currentAreaLocationName for IsACEAcousticsLoaded. Preloading fills the manager's shared interop
 * dictionary one entry per frame.
 */
using Microsoft.Acoustics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AcousticsAceFilesUpdater : MonoBehaviour
{
    [SerializeField] private bool shouldDisposeInteropOnMainMenu;
    [SerializeField] private AcousticsSO AcousticsSO;
    [SerializeField] private AcousticsManager acousticsManager;
    [SerializeField] private AreaLocation.AreaLocationName currentAreaLocationName;
    [SerializeField] private bool ignoreNightmareLevel = true;

    //getters and setters
    public static AcousticsAceFilesUpdater Instance { get; set; }

    //events
    public delegate void OnAcousticAceFileChanges(bool levelHasChanged,string levelName);
    public static event OnAcousticAceFileChanges AcousticsAceFileChanged;

    #region Functions
    /// <summary>
    /// Removing each handler before adding it leaves one subscription per handler, even if OnEnable
    /// runs twice.
    /// </summary>
    private void OnEnable()
    {
        AreaLocation.OnAreaLocationChanged -= OnAreaLocationChanged;
        AreaLocation.OnAreaLocationChanged += OnAreaLocationChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnDisable()
    {
        AreaLocation.OnAreaLocationChanged -= OnAreaLocationChanged;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        SetDictOfAceFiles(new List<LevelManager.AllLevels> { LevelManager.AllLevels.MainMenu });
    }
    public void SetDictOfAceFiles(List<LevelManager.AllLevels> allLevels)
    {
        StartCoroutine(SetAceFiles(allLevels));
        
    }
    /// <summary>
    /// TryAdd keeps the first entry for a text asset name, but SetInteropData runs while the
    /// argument is built, before TryAdd checks the key. The wait after each added entry spreads the
    /// loading over frames.
    /// </summary>
    private IEnumerator SetAceFiles(List<LevelManager.AllLevels> allLevels)
    {
        foreach (var prop in AcousticsSO.acousticsProperties)
        {
            if (allLevels.Contains(prop.levelReferenceName))
            {
                // With ignoreNightmareLevel true, only level names without "Nightmare" pass. With
                // it false, the first operand is true, so every listed level passes.
                if(!ignoreNightmareLevel | !prop.levelReferenceName.ToString().Contains("Nightmare"))
                {
                    acousticsManager.dictOfAllAcousticsInteropMap.TryAdd(prop.textAsset.name, 
                        new AcousticsManager.AcousticsInteropData() { acousticsInterop = acousticsManager.SetInteropData(prop.textAsset) });
                    yield return new WaitForEndOfFrame();
                }
                    
            }
                
        }
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// A property matches when its level name occurs inside the string that Utils.ReturnEnumName
    /// returns for the requested level. This is a substring test rather than equality, and no match
    /// returns an empty list.
    /// </summary>
    private List<string>ReturnListOfAcoustics(LevelManager.AllLevels myLevelReference)
    {
        List<string> listOfAcoustics =new List<string> { };
        string levelEnum= Utils.ReturnEnumName(myLevelReference);
        foreach (var prop in AcousticsSO.acousticsProperties)
        {
            if (levelEnum.Contains(prop.levelReferenceName.ToString()))
            {
                listOfAcoustics.Add(prop.textAsset.name);
            }

        }
        return listOfAcoustics;
    }
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name.Contains("MainMenu"))
        {
            CameraCinematic myFoundCameraMainMenu = FindAnyObjectByType<CameraCinematic>();
            if (myFoundCameraMainMenu != null)
            {
                // No broadcast is made here, so on success currentAreaLocationName keeps its old
                // value. When nothing matches, UpdateAceFile still broadcasts a false change.
                UpdateAceFile(AreaLocation.AreaLocationName.StartNewGame,AreaLocation.AreaLocationName.None,false);
                acousticsManager.UpdateMainCamera(myFoundCameraMainMenu.GetComponent<Camera>());
                if (shouldDisposeInteropOnMainMenu)
                {
                    List<string> allDisposedNames = ReturnListOfAcoustics(LevelManager.AllLevels.BaseLevel);
                    allDisposedNames.AddRange(ReturnListOfAcoustics(LevelManager.AllLevels.MainMenu));
                    acousticsManager.DisposeAllInterop(allDisposedNames);
                }

            }
            else
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Audio,
                    "No main menu camera found! Can't set the Ace Acoustics File on the Manager");
        }
    }
    public void ForceAcousticsChangeOnStreamingLevel(AreaLocation.AreaLocationName areaLocationName,bool shouldBroadcast=true)
    {
        UpdateAceFile(areaLocationName, AreaLocation.AreaLocationName.None, shouldBroadcast);
    }
    public bool IsACEAcousticsLoaded(GameObject gameObject)
    {
        return Utils.ReturnEnumName(currentAreaLocationName) == gameObject.scene.name;
    }
    private void OnAreaLocationChanged(AreaLocation.AreaLocationName areaLocationName, AreaLocation.AreaLocationName subAreaName)
    {
        UpdateAceFile(areaLocationName,subAreaName);
    }
    /// <summary>
    /// Returns at once for area None. Example: (CastleVillage, None) first looks for a property
    /// whose area is None, then for one whose area is CastleVillage. The first hit becomes AceFile,
    /// and if neither exists the manager is disabled.
    /// </summary>
    private void UpdateAceFile(AreaLocation.AreaLocationName areaLocationName, AreaLocation.AreaLocationName subAreaName,bool shouldBroadcast=true)
    {

        if (areaLocationName == AreaLocation.AreaLocationName.None)
            return;
        var acousticProperty = AcousticsSO.acousticsProperties.FirstOrDefault(prop => prop.areaLocationName == subAreaName);
        if (acousticProperty != null)
        {
            acousticsManager.AceFile = acousticProperty.textAsset;
            SetAcousticsManager(true);
            if (shouldBroadcast)
                BroadcastAceFileChanges(true, areaLocationName);
            return;
        }
        var acousticPropertyArea = AcousticsSO.acousticsProperties.FirstOrDefault(prop => prop.areaLocationName == areaLocationName);
        if (acousticPropertyArea != null)
        {
            acousticsManager.AceFile = acousticPropertyArea.textAsset;
            SetAcousticsManager(true);
            if (shouldBroadcast)
                BroadcastAceFileChanges(true, areaLocationName);
            return;
        }
        SetAcousticsManager(false);
        Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Audio, "No acoustics file found! Muting the Acoustics Manager: " + areaLocationName + " " + subAreaName);
        BroadcastAceFileChanges(false, areaLocationName);
    }
    /// <summary>
    /// Acts only on a change of state: EnableAcousticsManager runs only when the manager goes from
    /// disabled to enabled.
    /// </summary>
    private void SetAcousticsManager(bool shouldEnable)
    {
        if(shouldEnable && !acousticsManager.enabled)//if we should enable and is disabled
        {
            acousticsManager.enabled = true;
            acousticsManager.EnableAcousticsManager();
        }
        if(!shouldEnable && acousticsManager.enabled)//if we should disable and is enabled
        {
            acousticsManager.enabled = false;
        }
    }
    /// <summary>
    /// Records the area even when isChanged is false, before raising the event.
    /// </summary>
    private void BroadcastAceFileChanges(bool isChanged,AreaLocation.AreaLocationName areaLocationName)
    {
        currentAreaLocationName = areaLocationName;
        AcousticsAceFileChanged?.Invoke(isChanged, Utils.ReturnEnumName(areaLocationName));
    }
    #endregion Functions
}
