/*
 * Clickable rift portal. Mouse enter and exit scale the listed items along Y up to
 * multiplyScaleValue times their default height and back. A click asks TeleportManager to fade and
 * move the player to destinationSpawnPoint, switching levelsToShow and levelsToHide. Every handler
 * returns early while the player is already teleporting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RiftTransition : MonoBehaviour
{
    [Tooltip("The levels you want to enable during the fade.")]
    public List<LevelManager.AllLevels> levelsToShow = new List<LevelManager.AllLevels>();
    /// <summary>
    /// Levels switched off during the fade.
    /// </summary>
    public List<LevelManager.AllLevels> levelsToHide = new List<LevelManager.AllLevels>();

    [SerializeField] Transform destinationSpawnPoint;
    [SerializeField] [Space(12)] float delayBeforeFade = 0.25f;
    [SerializeField] float delayBetweenFade = 0.25f;
    [SerializeField] float fadeSpeed = 0.75f;
    [ConditionalHide("isFadeColorCustom", true)] [Tooltip("The color of the fade screen if needed.")]
    public Color fadeColor = Color.black;
    [SerializeField] TeleportManager.AudioFadeProperties audioFadeProperties = new TeleportManager.AudioFadeProperties();

    [Tooltip("If TRUE, can customize the color for the fade screen")] public bool isFadeColorCustom = false;

    [SerializeField] List<GameObject> scalableItems = new List<GameObject>();
    /// <summary>
    /// Filled in Awake from scalableItems; index i holds the starting scale of scalableItems[i], so
    /// the two lists must stay the same length after Awake.
    /// </summary>
    List<Vector3> defaultScalableItems = new List<Vector3>();
    [SerializeField] float multiplyScaleValue = 1.5f;
    [SerializeField] float scaleSpeed = 1.5f;

    /// <summary>
    /// Together with mouseIsOutside, these flags keep repeated enter or exit events from restarting
    /// the same scaling direction.
    /// </summary>
    private bool mouseIsOver = false;
    bool mouseIsOutside = false;

    void Awake()
    {
        defaultScalableItems.AddRange(scalableItems.Select(x => x.transform.localScale));
    }

    #region Player interaction

    public void OnPlayerMouseClick()
    {
        if (PlayerMovement.Instance.IsTeleporting) return;

        TeleportPlayerToRiftLevel();
    }

    public void OnPlayerMouseEnter()
    {
        if (PlayerMovement.Instance.IsTeleporting) return;

        if (!mouseIsOver)
        {
            ScaleItems(true);
        }

        mouseIsOver = true;
        mouseIsOutside = false;
    }

    public void OnPlayerMouseExit()
    {
        if (PlayerMovement.Instance.IsTeleporting) return;

        if (!mouseIsOutside)
        {
            ScaleItems(false);
        }

        mouseIsOutside = true;
        mouseIsOver = false;
    }
    #endregion

    #region Scaling


    void ScaleItems(bool isScalingUp)
    {
        // StartCoroutine fails on an inactive object, so scaling is skipped then.
        if (!gameObject.activeInHierarchy) return;

        // Stop all scaline coroutines
        StopAllCoroutines();

        // Start all scaling process
        for (var i = 0; i < scalableItems.Count; i++)
        {
            // StopAllCoroutines beforehand means switching between enter and exit cancels the
            // opposite scaling before it finishes.
            StartCoroutine(ProgressiveScaleItems(isScalingUp, i));
        }
    }

    IEnumerator ProgressiveScaleItems(bool isScalingUp, int index)
    {
        float scaleMultiplicator = isScalingUp ? multiplyScaleValue : 1f;
        // The target height comes from the default scale, not the current one. Example: default y
        // 1 and multiplyScaleValue 1.5 give 1.5 going up and 1 going down.
        float scaleEndY = defaultScalableItems[index].y * scaleMultiplicator;

        // We just get the current y, because of canvas rect.
        float currentScaleY = scalableItems[index].transform.localScale.y;

        Vector3 endScale = new Vector3(defaultScalableItems[index].x, scaleEndY, defaultScalableItems[index].z);

        if (isScalingUp)
        {
            // Grows by scaleSpeed units per second; from 1 to 1.5 at speed 1.5 takes about a third
            // of a second.
            while (scalableItems[index].transform.localScale.y <= scaleEndY)
            {
                currentScaleY += Time.deltaTime * scaleSpeed;
                scalableItems[index].transform.localScale = new Vector3(scalableItems[index].transform.localScale.x, currentScaleY, scalableItems[index].transform.localScale.z);
                yield return null;
            }
        }
        else
        {
            while (scalableItems[index].transform.localScale.y >= scaleEndY)
            {
                currentScaleY -= Time.deltaTime * scaleSpeed;
                scalableItems[index].transform.localScale = new Vector3(scalableItems[index].transform.localScale.x, currentScaleY, scalableItems[index].transform.localScale.z);
                yield return null;
            }
        }

        // The loops overshoot by up to one frame's step, so the final scale is snapped to the
        // default x and z and the exact target y.
        scalableItems[index].transform.localScale = endScale;
    }
    #endregion

    #region Methods

    void TeleportPlayerToRiftLevel()
    {
        // Cast string to enum
        AreaLocation.AreaLocationName areaLocation = AreaLocation.AreaLocationName.None;

        // Converts by name: the first level's enum name must also exist in AreaLocationName, or
        // None is used. levelsToShow must have at least one entry.
        if (!System.Enum.TryParse(levelsToShow[0].ToString(), out areaLocation))
        {
            areaLocation = AreaLocation.AreaLocationName.None;
        }

        // Teleport Player
        TeleportManager.Instance.StartTeleportPlayerCoroutine(destinationSpawnPoint, delayBeforeFade, delayBetweenFade, fadeSpeed,
            fadeColor, audioFadeProperties, levelsToShow, levelsToHide, true, areaLocation);
    }

    #endregion
}
