/*
 * Switches the shared player world objects between main-menu and in-level states, and clears
 * leftover UI and gameplay state on reload. Start hides the character and game canvas and turns
 * off NPC barks whenever a main-menu scene is among the loaded scenes. Activation takes a flag
 * that is true for levels. In both states it closes the death canvas and hides the options
 * background. Entering a level also resets camera, movement, ambiance and combat data, while
 * returning to the menu hides the inventory character and cleans skills. ResetUIComponents,
 * ResetComponents, CancelCrafting and HideGridMap are separate public entry points that forward to
 * whichever singletons currently exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerActivation : MonoBehaviour
{
    [Tooltip("To enable / disable the inventory 3d character")]
    [SerializeField] private GameObject characterInventoryRenderGroup;
    [SerializeField] private GameObject gridMap;
    [SerializeField] private GameObject character;
    [SerializeField] private GameObject gameCanvas;
    [SerializeField] private UICanvasWindowsMain uICanvasWindowsMain;
    [SerializeField] private Image OptionsMenuBackgroundImage;

    [SerializeField] private GameObject deathCanvas;

    void Start()
    {
        // Checks every loaded scene, not only the active one, so a main-menu scene loaded
        // alongside others is still found by name.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == LevelManager.AllLevels.MainMenu.ToString())
            {
                character.SetActive(false);
                gameCanvas.SetActive(false);

                NPCBarksSetup.Instance.SetBark(false);
            }
        }
    }

    /// <summary>
    /// This function activates all the elements from the Prefab_PlayerWorldComponents
    /// It will be active on Location_01 -> Location_0n and it will be deactivated on MainMenu
    /// </summary>
    public void Activation(bool isNotInMainMenu)
    {
        // This runs in both directions, so the death canvas is closed before either state is set
        // up.
        deathCanvas.SetActive(false);

        if (NewAreaDiscovered.Instance)
        {
            NewAreaDiscovered.Instance.DisableEnvironmentScreen();
        }

        if (PlayerMovement.Instance != null)
        {
            // Clears the team-dead flag that PlayerAllDeath sets when the whole team dies, so the
            // new state does not start out dead.
            PlayerMovement.Instance.IsTeamDead = false;
        }

        // The character follows the flag directly: active in levels, inactive in the menu.
        character.SetActive(isNotInMainMenu);

        if (isNotInMainMenu)
        {
            // Each manager is null-checked first because it may not exist in the loaded scenes,
            // and a missing one is simply skipped.
            if (PlayerMovement.Instance != null)
            {
                PlayerMovement.Instance.ResetCharacter();
            }

            if (CameraSetup.Instance != null)
            {
                CameraSetup.Instance.ResetCameraOnLoad();
            }

            if (CameraEffects.Instance != null)
            {
                CameraEffects.Instance.ResetPostFXEffect();
            }

            if (AudioLevelAmbianceManager.Instance != null)
            {
                AudioLevelAmbianceManager.Instance.DisableAmbiance();
            }

            if (CombatManager.Instance != null)
            {
                CombatManager.Instance.ClearCreatureInCombatDictionary();
            }         
        }

        if (!isNotInMainMenu)
        {
            characterInventoryRenderGroup.SetActive(false);
            if (UIResetSkills.Instance)
            {
                UIResetSkills.Instance.CleanSkills();
            }

        }

        // The options background is made fully transparent and disabled in both states, so it does
        // not cover the screen.
        OptionsMenuBackgroundImage.SetImageAlphaColor(0);
        OptionsMenuBackgroundImage.enabled = false;

        gameCanvas.SetActive(isNotInMainMenu);

        // Runs only when entering a level, after the game canvas has been reactivated.
        if (isNotInMainMenu)
        {
            uICanvasWindowsMain.DisableCanvas();
        }

        // Unlike the other singletons, NPCBarksSetup is called without a null check, so it must
        // exist whenever Activation or Start runs.
        NPCBarksSetup.Instance.SetBark(isNotInMainMenu);
    }

    public void CancelCrafting()
    {
        if (ResourceInProgress.instance)
        {
            ResourceInProgress.instance.CancelCrafting();
        }
    }

    public void ResetUIComponents()
    {
        if (UICanvasManager.instance)
        {
            // Sends an empty sign message with the flag false before the panels are reset.
            UICanvasManager.instance.SetSignMessage(string.Empty, false);
        }

        if (UICanvasManager.instance)
        {
            UICanvasManager.instance.ResetUIPanels();
        }

        if (UIMessageManager.Instance)
        {
            UIMessageManager.Instance.ClearMessagesOnReload();
        }

        if (ResourceInProgress.instance)
        {
            ResourceInProgress.instance.ResetCraftingUI();
        }

        if (UIToogleGroupSetDefaultButton.Instance)
        {
            UIToogleGroupSetDefaultButton.Instance.ResetDefaultToggleButtons();
        }

        // Skill cleanup goes through ResetSkills, which also reaches inactive skill panels.
        ResetSkills();

        if (UICreateSpells.Instance)
        {
            UICreateSpells.Instance.ResetSpellsOnReload();
        }

        if (UICreateRunes.Instance)
        {
            UICreateRunes.Instance.ResetRunesOnReload();
        }

        if (UIBindingStoneWindow.Instance)
        {
            UIBindingStoneWindow.Instance.BindingStoneCloseMenu();
        }

        if (UICraftingRecipeTabs.Instance)
        {
            UICraftingRecipeTabs.Instance.ResetFilterTogglesOnReload();
        }

        if (UICraftingTierTabs.Instance)
        {
            UICraftingTierTabs.Instance.ResetFilterTogglesOnReload();
        }

        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.ResetUITutorialOverlayOnLoad();
        }

        if (UICraftingTabManager.Instance)
        {
            UICraftingTabManager.Instance.ResetOnReload();
        }

        // This overload of FindObjectsByType returns only active objects, so UIImageResetState
        // components under inactive parents keep their current sprite.
        var imageResetStates = FindObjectsByType<UIImageResetState>(FindObjectsSortMode.None);
        if (imageResetStates != null)
        {
            foreach (var item in imageResetStates)
            {
                item.SetImageSpriteOnReload();
            }
        }
    }

    void ResetSkills()
    {
        // FindObjectsInactive.Include is needed because skill panels may sit in closed, inactive
        // windows and would otherwise keep their old skills.
        var uiSkills = FindObjectsByType<UIResetSkills>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        if (uiSkills != null)
        {
            foreach (var item in uiSkills)
            {
                item.CleanSkills();
            }
        }
    }

    public void ResetComponents()
    {
        // An item being dragged is a live object, so it is destroyed and the static reference is
        // cleared, which keeps later drag code from seeing a destroyed object.
        if (DragHandler.ItemBeingDragged != null)
        {
            Destroy(DragHandler.ItemBeingDragged);
            DragHandler.ItemBeingDragged = null;
        }

        if (FireCampManager.Instance)
        {
            FireCampManager.Instance.ResetFireCampTileWalkability();
        }
    }

    public void HideGridMap()
    {
        gridMap.SetActive(false);
    }
}
