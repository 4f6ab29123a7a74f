/*
 * Drives the building upgrade panel. DisplayBuildingCraftingMenu opens it for a building type and
 * level, sets the title and level text, and fills one requirement row per material of the recipe
 * named by type plus level. MaxReached shows the max-tier message instead. Campfires also get
 * extra buttons whose state follows the team's rest. While the panel is active, inventory and bank
 * change events rebuild the requirement rows and the craft button's interactable state from the
 * stored type and level.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public  class UICraftingBuilding : MonoBehaviour
{
    /// <summary>
    /// Only the first instance enabled is stored; later ones never replace it.
    /// </summary>
    public static UICraftingBuilding Instance;
    #region Fire Camp
    [SerializeField] GameObject fireCampButtonsOnMaxTier;
    [SerializeField] GameObject fireCampDestroyButton;
    #endregion
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI currentLevel;
    [SerializeField] private GameObject craftingUpgradePanel;
    public Button craftButton;
    public Button craftMenuButton;
    public Button exitButton;
    [SerializeField] private GameObject result;
    [SerializeField] private GameObject maxReachedMessage;
    [SerializeField] private TextMeshProUGUI maxTierReachedMessage;
    [SerializeField] private GameObject craftingPanelOnReached;

    public FireCamp SelectedFireCamp { get; set; } 

    private BuildingClass.BuildingType BuildingType;
    private BuildingClass.BuildingLevel BuildingLevel;
    public string GUID { get; set; }
    public delegate void OnCraftingUIClosedSilently();
    public static event OnCraftingUIClosedSilently CraftingUIIsClosedSilently;
    /// <summary>
    /// Events are removed before they are added, so repeated enables never subscribe twice.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;

        craftButton.onClick.AddListener(() => { Clicked(); });
        exitButton.onClick.AddListener(() => { Exit(); });
        craftMenuButton.onClick.AddListener(() => { CraftMenu(); });

        BankManager.InventoryBankChanged -= BankInventoryChanged;
        InventoryManager.InventoryChanged -= InventoryChanged;
        BankManager.InventoryBankChanged += BankInventoryChanged;
        InventoryManager.InventoryChanged += InventoryChanged;
    }
    private void OnDisable()
    {
        craftButton.onClick.RemoveAllListeners();
        exitButton.onClick.RemoveAllListeners();
        craftMenuButton.onClick.RemoveAllListeners();

        BankManager.InventoryBankChanged -= BankInventoryChanged;
        InventoryManager.InventoryChanged -= InventoryChanged;
    }

    private void BankInventoryChanged(bool isReset)
    {
        InventoryChanged();
    }
    /// <summary>
    /// Closing goes through the exit button's own UIButtonBase click handler.
    /// </summary>
    private void Exit()
    {
        exitButton.GetComponentInChildren<UIButtonBase>(true).ButtonClicked();
    }
    public void SilentlyClosePanelEvent()
    {
        CraftingUIIsClosedSilently?.Invoke();
    }
    private void CraftMenu()
    {
        UIButtonOpenCraftStation uIButtonOpenCraftStation = craftMenuButton.GetComponentInChildren<UIButtonOpenCraftStation>(true);
        if (uIButtonOpenCraftStation != null)
        {
            uIButtonOpenCraftStation.buildingType = BuildingType;
            uIButtonOpenCraftStation.ButtonClicked();
        }
    }
    private void Clicked()
    {
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.UI, "Upgrade Building", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    public void UpdateTitleText(string textName)
    {
        titleText.text = textName;
    }
    /// <summary>
    /// Writes the raw level enum name into the max-tier message. UpdateSelectedPanel(true) runs
    /// after the display call, so the max panel is shown even if reachedMax is false.
    /// </summary>
    public void MaxReached(BuildingClass.BuildingType buildingType, bool openWindow, BuildingClass.BuildingLevel buildingLevel, bool reachedMax = false)
    {
        DisplayBuildingCraftingMenu(buildingType, openWindow, buildingLevel, reachedMax);
        UpdateSelectedPanel(true);
        maxTierReachedMessage.text = buildingLevel.ToString();
    }

    /// <summary>
    /// openWindow false closes the panel through Exit. Type and level are stored either way for
    /// later refreshes. Titles and rows update only while the panel is active in the hierarchy. The
    /// recipe key is the type name followed by the level name. The craft menu button is hidden for
    /// the bank.
    /// </summary>
    public void DisplayBuildingCraftingMenu(BuildingClass.BuildingType buildingType, bool openWindow, BuildingClass.BuildingLevel buildingLevel, bool reachedMax = false)
    {
        if (openWindow)
        {
            if(!craftingUpgradePanel.activeSelf)
                craftingUpgradePanel.SetActive(openWindow);
        }
        else Exit();

        BuildingType = buildingType;
        BuildingLevel = buildingLevel;

        if(!reachedMax)
        {
            UpdateSelectedPanel(reachedMax);
        }

        if (craftingUpgradePanel.activeInHierarchy)
        {
            UpdateTitleText(I2.Loc.LocalizationManager.GetTranslation(buildingType.ToString() + UICraftingTextTemplate.instance.station, true, 0, true, false, null, null, true).ToUpper());
            currentLevel.text = I2.Loc.LocalizationManager.GetTranslation(buildingLevel.ToString(), true, 0, true, false, null, null, true);


            if (!reachedMax)
            {
                UpdateRecipeRequirement(buildingType.ToString() + buildingLevel.ToString());
            }
            craftMenuButton.gameObject.SetActive(BuildingType != BuildingClass.BuildingType.Bank);
        }
    }
    private void UpdateSelectedPanel(bool maxReached)
    {
        maxReachedMessage.SetActive(maxReached);
        craftingPanelOnReached.SetActive(!maxReached);
        UpdateCampFireButtons(maxReached);
    }

    /// <summary>
    /// For a campfire, the destroy button is hidden while the team rests. Other buildings hide both
    /// campfire controls.
    /// </summary>
    private void UpdateCampFireButtons(bool maxReached)
    {
        if(BuildingType == BuildingClass.BuildingType.Campfire)
        {
            fireCampButtonsOnMaxTier.SetActive(maxReached);

            if(PlayerMovement.Instance.IsTeamResting)
            {
                fireCampDestroyButton.SetActive(false);
            }
            else
            {
                fireCampDestroyButton.SetActive(true);
            }
        }
        else
        {
            fireCampButtonsOnMaxTier.SetActive(false);
            fireCampDestroyButton.SetActive(false);
        }
    }
    /// <summary>
    /// Resting needs the camp's free places to cover the whole team. For example, with MaxNPC 6 and
    /// 2 assigned NPCs, a team of 4 gives 0 and may rest, while a team of 5 gives -1 and may not.
    /// SelectedFireCamp must be set first.
    /// </summary>
    public bool ReturnIfPlayerCanRestAtFireCamp()
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        if (SelectedFireCamp.MaxNPC - SelectedFireCamp.AssignedNPCRef.Count - players.Count >= 0)
        {
            return true;
        }
        else return false;
    }
    public void UpdateFireCampButtonOnRest(bool isHidden)
	{
        fireCampDestroyButton.SetActive(!isHidden);
    }
    private void InventoryChanged()
    {
        if (!craftingUpgradePanel.activeInHierarchy) return;
        UpdateRecipeRequirement(BuildingType.ToString() + BuildingLevel.ToString());
    }

    /// <summary>
    /// Shows the first rows, one for each required material, and hides the rest, so there must be
    /// at least as many rows as materials. Each shown row is renamed to its material key, which it
    /// then uses to look up its own counts. The craft button is enabled only when the inventory
    /// holds every required amount.
    /// </summary>
    private void UpdateRecipeRequirement(string recipeName)
    {
        UICraftingBuildingUpdate[] itemUpdates = GetComponentsInChildren<UICraftingBuildingUpdate>(true);
        Dictionary<string, int> requiredMaterials = ResourceManager.Instance.ReturnRequirementForCrafting(recipeName);
        int index = 0;
        for (int i = 0; i < itemUpdates.Length; i++)
        {
			if (i < requiredMaterials.Count)
			{
                itemUpdates[i].transform.parent.gameObject.SetActive(true);
            }
			else
			{
                itemUpdates[i].transform.parent.gameObject.SetActive(false);
			}
		}
        
        foreach (var recipe in requiredMaterials)
        {
            itemUpdates[index].name = recipe.Key;
            itemUpdates[index].DisplayRequirementForCraftingBuilding(recipeName);
            index++;
        }

        result.name = recipeName;
        craftButton.interactable = InventoryManager.Instance.ReturnIfMinRequiredItemsInInventory(requiredMaterials).isComplete;
	}
}
