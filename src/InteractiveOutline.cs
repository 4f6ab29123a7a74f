using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reference script that initializes an Outline component for any other script in your game when the mouse is over.
/// </summary>		
public class InteractiveOutline : MonoBehaviour
{
    #region Public And Private Variables        
    [SerializeField] private bool isInteractableFromMainMenu = false;

    [SerializeField][Tooltip("If we need to pick a specific object or parent object, we add it here.")]
    private GameObject customAssetOutline = null;

    [SerializeField][Tooltip("If we need to select a group of object.")]   
    private GameObject[] customAssetGroupdOutline = null;

    public bool IsMouseInsideObject { get; set; }
    public bool MouseIsInsideLoop { get; set; }

    public OutlineManager OutlineManager { get; set; }
    #endregion

    void Start()
    {
        // The property has the same name as the OutlineManager type, so global:: is needed to
        // reach the type's static instance. The reference is taken only here, so the manager must
        // exist by the time Start runs.
        OutlineManager = global::OutlineManager.instance;
    }

    /// <summary>
    /// Initialize an Outline component if not of already present, if we are inside any other panels, don't activate the 
    /// interactive mouse behind the panels, the loop isn't started yet
    /// </summary>
    void OnMouseEnter()
    {
        // The flag allows only one polling loop per hover, and main menu objects never start one.
        // The flag is set before the UI check below, so an early return still leaves the loop
        // running; it can then add the outline once the cursor leaves the UI.
        if (!isInteractableFromMainMenu && !MouseIsInsideLoop)     
            StartCoroutine(MouseIsInside());

        MouseIsInsideLoop = true;

        if (UIUtils.IsCursorOverUserInterface()) return;

        // With no player instance the distance check is skipped and the outline is always added.
        if (PlayerMovement.Instance != null)
            if (!isInteractableFromMainMenu && !Utils.IsPlayerCloseToDistance(transform, PlayerMovement.Instance.maxMouseOverDistance)) return;

        // Falls back to this object when no custom target is set.
        if (customAssetOutline == null)
            customAssetOutline = gameObject;

        OutlineManager.AddObjectOutline(customAssetOutline, global::OutlineManager.OutlineEnum.InteractableOutline);

        if (customAssetGroupdOutline != null)
            foreach (var go in customAssetGroupdOutline)
                OutlineManager.AddObjectOutline(go, global::OutlineManager.OutlineEnum.InteractableOutline);

        IsMouseInsideObject = true;
    }

    /// <summary>
    /// If we move from an object to another without going to the Mouse Exit, we need to validate the outline, so we check every few milliseconds
    /// if something needs to be updated.
    /// </summary>
    /// <returns></returns>
    IEnumerator MouseIsInside()
    {
        if (UIUtils.IsCursorOverUserInterface())
        {
            UpdateOutline(false);
        
        } else if (Utils.IsPlayerCloseToDistance(transform, PlayerMovement.Instance.maxMouseOverDistance))
        {
            UpdateOutline(true);
        } else
        {
            UpdateOutline(false);
        }

        // Re-arms itself every quarter second by starting a fresh coroutine. Only
        // StopAllCoroutines in OnMouseExit ends the chain.
        yield return new WaitForSeconds(.25f);
        StartCoroutine(MouseIsInside());
    }

    /// <summary>
    /// If something changes like closin an UI panel or pulling a weapon in the air and getting the
    /// mouse out of the range, we update the outline by passing a bool to this function.
    /// </summary>
    /// <param name="shouldAdd"></param>
    void UpdateOutline(bool shouldAdd)
    {
        if (shouldAdd)
            OutlineManager.AddObjectOutline(customAssetOutline, global::OutlineManager.OutlineEnum.InteractableOutline);
        else
            OutlineManager.RemoveObjectOutline(customAssetOutline, global::OutlineManager.OutlineEnum.InteractableOutline);

        if (customAssetGroupdOutline != null)
            UpdateGroupOutline(shouldAdd);
    }

    void UpdateGroupOutline(bool shouldAdd)
    {
        foreach (var go in customAssetGroupdOutline)
        {
            if (shouldAdd)
            {
                // Inactive group members are left as they are, whether adding or removing.
                if (go.activeSelf)
                    OutlineManager.AddObjectOutline(go, global::OutlineManager.OutlineEnum.InteractableOutline);

            } else
            {
                if (go.activeSelf)
                    OutlineManager.RemoveObjectOutline(go, global::OutlineManager.OutlineEnum.InteractableOutline);
            }
        }
    }

    /// <summary>
    /// Function from Unity, when we remove the mouse from an object, we disable the Outline component.
    /// </summary>
    void OnMouseExit()
    {
        // Stopped first so a pending tick can't re-add the outline after it is removed.
        StopAllCoroutines();

        IsMouseInsideObject = false;

        MouseIsInsideLoop = false;

        UpdateOutline(false);
    }
}
