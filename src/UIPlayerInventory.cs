using System.Collections;
using TMPro;
using UnityEngine;
using static UIPanelType;

/// <summary>
/// This handles the UI for the Player's current inventory. InventoryManager should update the icons directly, and not go through this to call all the SetImages
/// with a forced loop that runs through all Inventory slots, including the equipped slots.
/// </summary>
[RequireComponent(typeof(UIDisableNPCItem))]
public class UIPlayerInventory : MonoBehaviour
{
  [Tooltip("The icon prefab that is added to the button instance")]
  [SerializeField] private GameObject iconSlotInstance = null;
  [Tooltip("The parent that will receive the icon for the inventory. Must have a tag")]
  [SerializeField] private GameObject inventoryParentTag = null;

  public bool debugInvNewSetup = false;
  public bool debugInvShouldDestroyIcon = true;
  public bool debugInvRecreateInv = true;

  private Transform[] inventorySlots;
  private InventoryManager.InventorySection[] inventorySections;
  private UIDisableNPCItem uIDisableNPCItem;

  [Header("Set the inventory slot type dynamically")]
  public bool shouldSetInventorySection = true;
  public InventoryManager.InventorySection inventorySection;

  private void OnEnable()
  {
      if (!uIDisableNPCItem)
      {
          uIDisableNPCItem = GetComponent<UIDisableNPCItem>();
      }

        // Removing before adding keeps a handler from being subscribed twice across repeated
        // enables.
        InventoryManager.ConsumableHaveBeenUsed -= ConsumableHaveBeenUsed;
        InventoryManager.InventoryChanged -= InventoryChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= RefreshInventoryOnCharacterSwitch;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;

        UICraftingPlayersInventory.CraftingInventoryChanged -= RefreshInventoryOnCharacterSwitch;
        UICraftingPlayersInventory.CraftingInventoryChanged += RefreshInventoryOnCharacterSwitch;
        InventoryManager.ConsumableHaveBeenUsed += ConsumableHaveBeenUsed;
        InventoryManager.InventoryChanged += InventoryChanged;
        UICharacterIconCreation.CharacterSelectionChanged += RefreshInventoryOnCharacterSwitch;
        UIMainWindow.PanelHasChanged += PanelHasChanged;

        // Rebuilds the icons every time the panel opens.
        RefreshInventoryOnCharacterSwitch();
    }

    private void OnDisable()
    {
        UICraftingPlayersInventory.CraftingInventoryChanged -= RefreshInventoryOnCharacterSwitch;
        InventoryManager.ConsumableHaveBeenUsed -= ConsumableHaveBeenUsed;
        InventoryManager.InventoryChanged -= InventoryChanged;
        UICharacterIconCreation.CharacterSelectionChanged -= RefreshInventoryOnCharacterSwitch;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;

    }

    /// <summary>
    /// Called when the player selects a new character to control
    /// </summary>
    public void RefreshInventoryOnCharacterSwitch()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(StartPlayerManagerInstance());
    }

    /// <summary>
    /// Refresh on load
    /// </summary>
    public void RefreshInventoryOnReload()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(StartPlayerManagerInstance());
    }

    /// <summary>
    /// A full refresh destroys and rebuilds all icons, then updates drag handling on them.
    /// </summary>
    private IEnumerator StartPlayerManagerInstance()
    {
        yield return StartCoroutine(WaitForPlayerManagerInstance(true));
        uIDisableNPCItem.SetDragHandlderActivation();
    }

    /// <summary>
    /// Called when InvetoryChanged is called ( showing the new icons for the inventory slots )
    /// </summary>
    private void InventoryChanged()
    {
        StartCoroutine(WaitForPlayerManagerInstance(false));
    }

    private void PanelHasChanged(PanelType panelType)
    {
      //refresh the inventory when you go back to the inventory panel.
         if (panelType == PanelType.Inventory)
        {
            StartCoroutine(WaitForPlayerManagerInstance(false));
        }
    }

    /// <summary>
    /// Waits for the player manager and loading to finish and for the end of frame, then caches the
    /// slots and rebuilds icons for the selected character; it stops before the icons if the main UI
    /// panel is closed.
    /// </summary>
    private IEnumerator WaitForPlayerManagerInstance(bool isForceRefreshInventory)
    {
        //This will prevent all consumable icons to display at the start of the game. Since we add a consumable using gameobject.transform.dotween, it makes the object active at the start
        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        //Wait until the player has been created in PlayerManager
        while (PlayerManager.Instance == null)
        {
            yield return null;
        }

        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();

      //Get all of the Slot used for the inventory - version 3

      if (inventorySlots == null)
      {
        Transform[] allSlots = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, inventoryParentTag.tag, false);
        inventorySlots = new Transform[allSlots.Length];
        inventorySections = new InventoryManager.InventorySection[allSlots.Length];
        int index = 0;
        foreach (Transform allSlot in allSlots)
        {
          //we get the first child, because the object that has been found is the parent which contains the tag
          if (allSlot != transform)
          {
            if (shouldSetInventorySection)
            {
              allSlot.gameObject.GetComponentInChildren<Slot>().inventorySection = inventorySection;
              allSlot.gameObject.GetComponentInChildren<Slot>().inventorySectionPickedUp = inventorySection;
            }

            inventorySlots[index] = allSlot;
            inventorySections[index] = allSlot.gameObject.GetComponentInChildren<Slot>().inventorySection;
            index++;
          }
        }
      }

        if (!UIMainWindow.instance.IsMainUIPanelEnabled)
        {
            yield break;
        }

      // Destroying every icon first means each present item is re-created below.
      if (debugInvShouldDestroyIcon || isForceRefreshInventory)
      {
        //destroy all slot icons
        foreach (Transform inventorySlot in inventorySlots)
        {
          if (inventorySlot == null)
          {
            continue;
          }
          if (inventorySlot.childCount > 0)
          {
            for (var i = 0; i < inventorySlot.childCount; i++)
            {
              Destroy(inventorySlot.GetChild(i).gameObject);
            }
          }
        }
      }

      if (!debugInvRecreateInv)
      {
        yield break;
      }

      GameObject itemIcon = null;

      // CurrentSelectedPlayer is used as an index into charactersInfo, so it must be below its
      // count.
      if ((PlayerManager.Instance.charactersInfo != null) &&
         (PlayerManager.CurrentSelectedPlayer < PlayerManager.Instance.charactersInfo.Count))
      {
            PlayerManager.Player currentCharacterInfo = ReturnCurrentSelectedPlayer();
          
            // The quest panel always shows the character returned by ReturnCharacterPlayer, not
            // the selected one.
            if(inventorySection == InventoryManager.InventorySection.Quests)
            {
                currentCharacterInfo = PlayerManager.Instance.ReturnCharacterPlayer();
            }

            if (currentCharacterInfo == null)
                {
                yield break;
                }

            for (int index = 0; index < currentCharacterInfo.inventory.Count; index++)
      
            {
          
            bool ShouldInstantiateInventory = false;

            Transform currentInventorySlot = null;

            // Items of other sections are not drawn here, but a pending removal aimed at this
            // section still clears its slot and resets the removal marks.
            if (currentCharacterInfo.inventory[index].inventorySection != inventorySection && shouldSetInventorySection)
            {
                if (currentCharacterInfo.inventory[index].shouldRemoveFromInventory)
                {
                    if (currentCharacterInfo.inventory[index].removeItemFromInventorySection == inventorySection)
                    {
                        // removeItemFromInventoryAtIndex must be a valid index into inventorySlots
                        // here.
                        currentInventorySlot = inventorySlots[currentCharacterInfo.inventory[index].removeItemFromInventoryAtIndex];
                        for (int j = 0; j < currentInventorySlot.childCount; j++)
                        {
                            Destroy(currentInventorySlot.GetChild(j).gameObject);
                        }

                        currentCharacterInfo.inventory[index].shouldRemoveFromInventory = false;
                        currentCharacterInfo.inventory[index].removeItemFromInventorySection = InventoryManager.InventorySection.None;
                        currentCharacterInfo.inventory[index].removeItemFromInventoryAtIndex = -1;
                    }
                }
            }
            else
            {
                if (inventorySection != InventoryManager.InventorySection.None && shouldSetInventorySection)
                {
                    // slotIndex is used as an index into inventorySlots and must be within its
                    // length.
                    currentInventorySlot = inventorySlots[currentCharacterInfo.inventory[index].slotIndex];
                    ShouldInstantiateInventory = true;
                }

                // In the manual setup the item is drawn only if some slot on this panel carries
                // its section.
                if (!shouldSetInventorySection)
                {
                    ShouldInstantiateInventory = false;
                //This is for the manual inspector setup, inside the prefabs inventory.

                    foreach (InventoryManager.InventorySection inventorySection in inventorySections)
                    {
                        //section are the same type, assigned manually within the prefab
                        if (inventorySection == currentCharacterInfo.inventory[index].inventorySection)
                        {
                            currentInventorySlot = inventorySlots[currentCharacterInfo.inventory[index].slotIndex];
                            ShouldInstantiateInventory = true;
                            break;
                        }

                        if (currentCharacterInfo.inventory[index].shouldRemoveFromEquipped)
                        {
                            if (currentCharacterInfo.inventory[index].removeItemFromInventorySection == inventorySection)
                            {
                                currentInventorySlot = inventorySlots[currentCharacterInfo.inventory[index].removeItemFromInventoryAtIndex];
                                for (int j = 0; j < currentInventorySlot.childCount; j++)
                                {
                                    Destroy(currentInventorySlot.GetChild(j).gameObject);
                                }

                                // This resets shouldRemoveFromInventory, not
                                // shouldRemoveFromEquipped, so the equipped flag stays set after
                                // the slot is cleared.
                                currentCharacterInfo.inventory[index].shouldRemoveFromInventory = false;
                                currentCharacterInfo.inventory[index].removeItemFromInventorySection = InventoryManager.InventorySection.None;
                                currentCharacterInfo.inventory[index].removeItemFromInventoryAtIndex = -1;
                            }
                        }
                    }
                }
            }

            //The Instance id have been distroyed, therefor we nust instantiate a new one
            if (ShouldInstantiateInventory)
            {
              // With the new setup on and the icons not destroyed above, a slot already holding the
              // same item keeps its icon and is skipped.
              if (debugInvNewSetup && !isForceRefreshInventory && !debugInvShouldDestroyIcon && currentInventorySlot != null)
              {
                DragHandler checkSlotItem = currentInventorySlot.GetComponentInChildren<DragHandler>();
                if(checkSlotItem != null && checkSlotItem.Item != null && checkSlotItem.Item.resourcesItem == currentCharacterInfo.inventory[index].resourcesItem)
                {
                  continue;
                }
              }
              // Any old icon in the target slot is removed so a slot never shows two icons.
              if (currentInventorySlot != null)
              {
                for (int j = 0; j < currentInventorySlot.childCount; j++)
                {
                  Destroy(currentInventorySlot.GetChild(j).gameObject);
                }
              }
              //instantiate the itemIcon - version 3
              itemIcon = Instantiate(iconSlotInstance, currentInventorySlot);
              itemIcon.name = currentCharacterInfo.inventory[index].resourcesItem.itemName;
              //set icon in image to its current icon sprite

              itemIcon.GetComponent<UISetImageIcon>().SetImageIcon(currentCharacterInfo.inventory[index]);
              //set Image Background
              itemIcon.GetComponentInChildren<UISetImageBackground>(true).SetBackgroundImage(currentCharacterInfo.inventory[index]);
              itemIcon.GetComponent<DragHandler>().Item = currentCharacterInfo.inventory[index];

              if (!shouldSetInventorySection)
              {
                // Manual-setup panels use the equipped-item icon size.
                itemIcon.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconInventoryEquippedItemSize;
              }

              UISetSlotIndex getUISetSlotIndex = itemIcon.GetComponentInParent<UISetSlotIndex>();

              //Set the index
              if (getUISetSlotIndex)
              {
                string inventorySlotTagName = TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon);
                // The slot index is the sibling position of the nearest parent with the inventory
                // slot icon tag.
                getUISetSlotIndex.SlotIndex = Utils.FindParentWithTag(itemIcon, inventorySlotTagName).transform.GetSiblingIndex();
              }

              //version 3, If the item have originally been dropped as stackable, set the text correctly.
              if (currentCharacterInfo.inventory[index].resourcesItem.stackable)
              {
                itemIcon.GetComponentInChildren<TextMeshProUGUI>().text = currentCharacterInfo.inventory[index].resourcesItem.currentStackable.ToString();
              }
              else
              {
                itemIcon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
              }
            }
          }
      }
      else
      {
        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "PlayerManager.currentSelectedPlayer > PlayerManager.Instance.charactersInfo.Count or PlayerManager.Instance.charactersInfo == null " + PlayerManager.CurrentSelectedPlayer + " >  (?) " + (PlayerManager.Instance.charactersInfo != null ? PlayerManager.Instance.charactersInfo.Count : 0));
      }
    }

    private PlayerManager.Player ReturnCurrentSelectedPlayer()
    {
        return PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer];
    }

    /// <summary>
    /// Called when using a consumable. It will feed this script the item that has been used in inventory. It will then destroy the icon in inventory.
    /// </summary>
    /// <param name="player"></param>
    /// <param name="item"></param>
    /// <param name="stackValue"></param>
    private void ConsumableHaveBeenUsed(PlayerManager.Player player, InventoryManager.Item item, int? stackValue)
    {
        //Check if it is the current selected character. Can only consume consumable to the current player
        if (ReturnCurrentSelectedPlayer() != player)
        {
            return;
        }

        if (item == null)
        {
            return;
        }
       
        if (!shouldSetInventorySection)
        {
            // Guards the slot lookup below against an index past the cached slots.
            if(item.slotIndex >= inventorySlots.Length)
            {
                return;
            }

            //This is for the manual inspector setup, inside the prefabs inventory.

            foreach (InventoryManager.InventorySection inventorySection in inventorySections)
            {
                Transform currentInventorySlot = inventorySlots[item.slotIndex];
                //section are the same type, assigned manually within the prefab
                if (inventorySection == item.inventorySection && stackValue == null)
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, " Sibling Position: " + inventorySlots[item.slotIndex].GetSiblingIndex() + " item.slotIndex: " + item.slotIndex + " item.resourcesItem.itemName: " + item.resourcesItem.itemName);
                    for (int i = 0; i < currentInventorySlot.childCount; i++)
                    {
                        Destroy(currentInventorySlot.GetChild(i).gameObject);
                    }
                }
                else
                {
                    //version 3, this will change the item count only when consuming something, without destroying it
                    if (item.resourcesItem.stackable)
                    {
                        TextMeshProUGUI currentSlotTextStackable = currentInventorySlot.GetComponentInChildren<TextMeshProUGUI>();
                        if(currentSlotTextStackable)
                        {
                            currentSlotTextStackable.text = item.resourcesItem.currentStackable.ToString();
                        }
                    }
                }
            }

            return;
        }

        // In the dynamic setup only items of this panel's section are handled.
        if (item.inventorySection != inventorySection)
        {
            return;
        }

        Transform currentInventorySlot2 = inventorySlots[item.slotIndex];

        if (stackValue == null)
        {
            //This is for the dynamic setup using UISetIndex.cs
            for (int i = 0; i < currentInventorySlot2.childCount; i++)
            {
                Destroy(currentInventorySlot2.GetChild(i).gameObject);
            }
        }
        else
        {
            //version 3, this will change the item count only when consuming something, without destroying it
            if (item.resourcesItem.stackable)
            {
                TextMeshProUGUI currentSlotTextStackable = currentInventorySlot2.GetComponentInChildren<TextMeshProUGUI>();
                if (currentSlotTextStackable)
                {
                    currentSlotTextStackable.text = item.resourcesItem.currentStackable.ToString();
                }
            }
        }
    }
}
