/*
 * Loads, unloads, shows and hides additive scenes as streaming volumes are assigned. Assigning
 * CurrentStreamingVolume takes the volume's two level lists and starts coroutines. Levels to
 * stream are either loaded and shown or preloaded hidden, and levels to unstream are either
 * unloaded or only hidden. Showing and hiding toggle the scene's root objects tagged
 * InitializeLevel, so a hidden scene stays loaded and can be shown again without reloading. Loads
 * run one scene at a time, each awaited before the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;


public class StreamingManager : MonoBehaviour
{
    /// <summary>
    /// Applied to Application.backgroundLoadingPriority at the start of every load batch.
    /// </summary>
    [SerializeField] ThreadPriority threadPriorityLoadAsync;


    [Tooltip("Fade IN speed modifier")]
    [SerializeField] public float fadeInSpeedModifier = 1.15f;
    [Tooltip("Fade OUT speed modifier")]
    [SerializeField] public float fadeOutSpeedModifier = 2f;



    /// <summary>
    /// Seconds waited after each newly loaded scene; scenes that were already loaded skip it.
    /// </summary>
    [SerializeField] float streamingDelayBetweenScenes = 0.1f;

    /// <summary>
    /// Set by the first instance enabled; OnEnable never replaces it.
    /// </summary>
    public static StreamingManager Instance { get; set; }

    public List<LevelManager.AllLevels> levelsToStream = new List<LevelManager.AllLevels>();
    public List<LevelManager.AllLevels> levelsToUnstream = new List<LevelManager.AllLevels>();

    public StreamingVolume CurrentStreamingVolume
    {
        get
        {
            return currentStreamingVolume;
        }
        // The value must not be null. The lists are shared with the volume, not copied. The stream
        // and unstream work start without waiting on each other, so both can run in the same
        // frames. The stream branch passes this component's own areaLocationName.
        set
        {
            currentStreamingVolume = value;
            levelsToStream = currentStreamingVolume.levelToStream;
            levelsToUnstream = currentStreamingVolume.levelToUnstream;
            if (levelsToStream.Count > 0)
            {
                if(currentStreamingVolume.forceLoadLevels)
                    StartCoroutine(StreamAndActivateLevels(levelsToStream, this.areaLocationName));
                else
                    PreloadLevels();
            }
            if (levelsToUnstream.Count > 0)
            {
                if (currentStreamingVolume.isUnloadedFromGame)
                    UnloadLevels();
                else
                    StartCoroutine(HideLevels(levelsToUnstream));
            }
        }
    }

    private StreamingVolume currentStreamingVolume;

    [Tooltip("We add a delay when we have a transition zone with streaming level activation. Basically the delay is before the fade back to game appears (to give time to enable the levels).If is used with the Corridor Transition.")]
    [SerializeField] [Space(8f)] public float delayBeforeFadeToGame = 1f;
    public AreaLocation.AreaLocationName areaLocationName;

    public void OnEnable()
    {
        if (!Instance)
            Instance = this;
    }

    #region Load or Streaming Levels

    void PreloadLevels()
    {
        StartCoroutine(LoadAsync(levelsToStream));
    }
    /// <summary>
    /// The public overloads let a caller yield on them and resume once the whole list is done; the
    /// parameterless private ones start work on the current lists and return at once.
    /// </summary>
    public IEnumerator PreloadLevels(List<LevelManager.AllLevels> levelsToPreload)
    {
        yield return StartCoroutine(LoadAsync(levelsToPreload));
    }

    public IEnumerator ForcePreloadLevels(List<LevelManager.AllLevels> levelsToPreload)
    {
        yield return StartCoroutine(LoadAsync(levelsToPreload));
    }


    void UnloadLevels()
    {
        StartCoroutine(UnloadAsync(levelsToUnstream));
    }
    public IEnumerator UnloadLevels(List<LevelManager.AllLevels> allLevelsToUnload)
    {
        yield return StartCoroutine(UnloadAsync(allLevelsToUnload));
    }

    public IEnumerator HideLevels(List<LevelManager.AllLevels> allLevelsToHide)
    {
        yield return StartCoroutine(SetSceneRootPrefab(allLevelsToHide, false));
    }
    public IEnumerator UnhideLevels(List<LevelManager.AllLevels> allLevelsToUnhide)
    {
        yield return StartCoroutine(SetSceneRootPrefab(allLevelsToUnhide, true));
    }

    /// <summary>
    /// Calls ForceAcousticsChangeOnStreamingLevel for the area first when that updater exists, then
    /// loads every level with its roots shown.
    /// </summary>
    public IEnumerator StreamAndActivateLevels(List<LevelManager.AllLevels> allLevelsToUnhide, AreaLocation.AreaLocationName areaLocationName)
    {
        if (AcousticsAceFilesUpdater.Instance)
        {
            AcousticsAceFilesUpdater.Instance.ForceAcousticsChangeOnStreamingLevel(areaLocationName, true);
        }
        yield return StartCoroutine(ForceLoadLevels(allLevelsToUnhide));
    }

    IEnumerator ForceLoadLevels(List<LevelManager.AllLevels> levelsToStream)
    {
        yield return StartCoroutine(LoadAsync(levelsToStream, true));
    }
    #endregion

    #region Activate / Deactivate levels Or Load by Coroutine 
    /// <summary>
    /// A scene that is already loaded is only shown or hidden; that coroutine is started without
    /// waiting, and no delay follows. A new scene is loaded additively and polled once a frame
    /// until done. Its roots are then set to isVisible, which defaults to false, so plain preloads
    /// leave them hidden.
    /// </summary>
    IEnumerator LoadAsync(List<LevelManager.AllLevels> allLevels, bool isVisible = false)
    {
        Application.backgroundLoadingPriority = threadPriorityLoadAsync;
        for (int i = 0; i < allLevels.Count; i++)
        {
            if (IsSceneLoadedInWorld(allLevels[i].ToString()))
            {
                StartCoroutine(SetSceneRootPrefab(new List<LevelManager.AllLevels> { allLevels[i] }, isVisible));
                continue;
            }

            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(allLevels[i].ToString(), LoadSceneMode.Additive);
            if (asyncOperation != null)
            {
                while (!asyncOperation.isDone)
                {
                    yield return null;
                }
            }
            yield return StartCoroutine(SetSceneRootPrefab(new List<LevelManager.AllLevels> { allLevels[i] }, isVisible));
            yield return new WaitForSeconds(streamingDelayBetweenScenes);

            if (DebugPrintManager.Instance.enableStreamingDebug)
                Utils.DebugCustomDisplay(false, this.gameObject,
                Utils.DebugCode.Informative,
                allLevels[i].ToString() + " has been loaded in additive: " + Time.time);
        }
        yield return null;
    }


    /// <summary>
    /// The LevelManager callback receives the names before any scene is removed. Each listed scene
    /// that is loaded is unloaded and awaited in turn, plus one frame; scenes not loaded are
    /// skipped.
    /// </summary>
    IEnumerator UnloadAsync(List<LevelManager.AllLevels> allLevels)
    {

        List<string> allLevelsAsString = allLevels.Select(level => level.ToString()).ToList();

        LevelManager.Instance.TriggerCallBackEventForUnloadingScenes(allLevelsAsString);

        for (int i = 0; i < allLevelsAsString.Count; i++)
        {
            if (IsSceneLoadedInWorld(allLevelsAsString[i]))
            {
                AsyncOperation asyncOperation = SceneManager.UnloadSceneAsync(allLevelsAsString[i]);
                if (asyncOperation != null)
                {
                    while (!asyncOperation.isDone)
                    {
                        yield return null;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }
        yield return null;
    }
    /// <summary>
    /// Two different options are possible in this method. If we want to set the Root Prefabs visible
    /// or invisible.
    /// </summary>
    IEnumerator SetSceneRootPrefab(List<LevelManager.AllLevels> allLevels, bool isEnabled)
    {
        // When showing, each pass first loads any listed level not yet loaded. The first pass
        // loads them all, so later passes find none. LoadAsync calls back here with false, which
        // skips this step, so the nesting stops after one level.
        for (int i = 0; i < allLevels.Count; i++)
        {
            bool isSceneFound = false;
            string currentLevel = allLevels[i].ToString();

            if (isEnabled)
            {
                List<LevelManager.AllLevels> levelsNotLoaded = ReturnLevelsNotLoaded(allLevels);
                if (levelsNotLoaded.Count > 0)
                {
                    yield return StartCoroutine(LoadAsync(levelsNotLoaded));
                }
            }

            if (IsSceneLoadedInWorld(currentLevel))
            {
                for (int w = 0; w < SceneManager.sceneCount; w++)
                {
                    if (SceneManager.GetSceneAt(w).name == currentLevel)
                    {
                        Scene levelScene = SceneManager.GetSceneAt(w);
                        isSceneFound = true;

                        // Only root objects tagged InitializeLevel are toggled; the scene's other
                        // roots keep their state.
                        List<GameObject> rootPrefabs =
                        levelScene.GetRootGameObjects().Where(l => 
                        l.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel))).ToList();

                        foreach (GameObject rootPrefab in rootPrefabs)
                        {
                            rootPrefab.SetActive(isEnabled);
                        }

                    }
                    // Waits a frame for every loaded scene checked, not just the match: with five
                    // scenes loaded, each level costs six frames including the wait below.
                    yield return new WaitForEndOfFrame();
                }
            }

            yield return new WaitForEndOfFrame();

            if (!isSceneFound)
            {
                Utils.DebugCustomDisplay(true, null,
                Utils.DebugCode.Streaming,
                "The scene: " + currentLevel + " is not loaded in the world and cannot be " + (isEnabled ? "loaded" : "unloaded."));
            }
        }
        yield return null;
    }

    /// <summary>
    /// Matches by exact scene name among the scenes SceneManager currently lists.
    /// </summary>
    bool IsSceneLoadedInWorld(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == sceneName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the input order, and duplicates in the input stay duplicated.
    /// </summary>
    public List<LevelManager.AllLevels> ReturnLevelsNotLoaded(List<LevelManager.AllLevels> allLevels)
    {
        List<LevelManager.AllLevels> levels = new List<LevelManager.AllLevels>();
        foreach (LevelManager.AllLevels level in allLevels)
        {
            if (!IsSceneLoadedInWorld(level.ToString()))
            {
                levels.Add(level);
            }
        }
        return levels;
    }
    #endregion

}
