using Dravivan.Items;
using UnityEngine;
using TMPro;
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine.UI;
using I2.Loc;
using System.Collections;

/// <summary>
/// OnEnable fetches UICharacterInGame, LootGrab and PlayerUseWeapon from this same object. The
/// attribute makes Unity add PlayerAttack, PlayerHarvest and PlayerUseWeapon when the component is
/// added.
/// </summary>
[RequireComponent(typeof(PlayerAttack), typeof(PlayerHarvest), typeof(PlayerUseWeapon))]
public class UICharacterInGameUpdate : MonoBehaviour
{
    /// <summary>
    /// While this is true, a Shield-class item does not take the parry branch on right click. An
    /// item whose canParryProjectile flag is set still parries either way.
    /// </summary>
    [SerializeField]
    [Tooltip("If the shield gameplay mechanic is disabled, we don't use it")]
    [Header("Shield Section")]
    private bool IsShieldGameplayDisabled = true;
    /// <summary>
    /// ThrowItem instantiates this prefab for every throw, arrow, bolt and bullet. Its children
    /// must hold a ProjectileThrow and a LootRandomInstantiate, plus a ProjectileOwner that
    /// AssignOwner waits for.
    /// </summary>
    [SerializeField]
    [Header("Projectile Prefab")]
    private GameObject projectile = default;
    /// <summary>
    /// Height above the player where projectiles spawn. offsetPos stays zero until Start sets it to
    /// Vector3.up times this value, after PlayerMovement exists.
    /// </summary>
    private readonly float offsetPrefabY = 1.5f;
    private Vector3 offsetPos = Vector3.zero;
    /// <summary>
    /// ThrowItem multiplies this by the player's forward direction. With 1 here and 1.5 for the
    /// height, a projectile appears 1 unit ahead of the player and 1.5 units up.
    /// </summary>
    [SerializeField]
    [Header("Will spawn the prefab at this distance in front of the player")]
    private float offsetPrefabZ = 1f;
    /// <summary>
    /// PlayerIsDead enables this overlay while the watched player is dead and disables it on
    /// revival.
    /// </summary>
    [Header("Death Assets")]
    [SerializeField]  
    private Image deathPlayerUIOverlay = default;
    /// <summary>
    /// Seconds the both-hands overlay stays up when SwitchPanel is given an optionalText, as
    /// DisplayCantUsedItem does for CantUse and NoAmmo. It replaces any weapon cooldown for that
    /// message.
    /// </summary>
    [SerializeField]
    [Tooltip("When the player is trying to use a weapon but doesn't have enough skill points")]
    private float defaultHandBusyDelayForCantUseItem = 1f;
    /// <summary>
    /// Found once in OnEnable, including inactive children, under the object carrying the player
    /// tag. The parry branch sets its ShieldDuration and triggers it.
    /// </summary>
    private PlayerUseShield PlayerShield { get; set; } = default;
    /// <summary>
    /// Set in Start from PlayerMovement.Instance. ThrowItem reads its position, forward direction
    /// and rotation for each projectile.
    /// </summary>
    private Transform PlayerTr { get; set; } = default;
     
    #region Right hand Public Variables       
    /// <summary>
    /// Placeholder image shown while the right hand is empty. DisableRightHandWeaponSprite always
    /// sets it to the opposite visibility of the item image and its background.
    /// </summary>
    [Header("Data for panel usage")]
    [SerializeField]
    private Image defaultRightHandSprite = default;
    [SerializeField]
    private Image rightHandSprite = default;
    [SerializeField]
    private Image rightHandBackground = default;
    [SerializeField]
    private UISetImageBackground uISetImageBackgroundRight = default;
    /// <summary>
    /// Count label found in OnEnable under rightHandSprite. It shows currentStackable for stackable
    /// items and is blank otherwise, and UpdateStackBasedOnQuantity adds to its parsed number in
    /// place.
    /// </summary>
    private TextMeshProUGUI RightHandText { get; set; }
    /// <summary>
    /// Name given to a hand image object when the hand is emptied. A filled hand's image object
    /// takes the item name instead, so the object name tracks the content.
    /// </summary>
    private readonly string defaultSpriteName = "item";
    #endregion

    #region Left hand Public Variables
    [SerializeField]
    private Image defaultLeftHandSprite = default;
    [SerializeField]
    private Image leftHandSprite = default;
    [SerializeField]
    private Image leftHandBackground = default;
    [SerializeField]
    private UISetImageBackground uISetImageBackgroundLeft = default;
    private TextMeshProUGUI LeftHandText { get; set; }    
    #endregion

    /// <summary>
    /// Reset at the start of each left click and set when the click pushed an existing hand item
    /// out onto an icon. TriggerEvent passes it unchanged to CharacterAddItem.
    /// </summary>
    private bool IsSwap { get; set; }= default;
    private LootGrab LootGrab { get; set; }
    /// <summary>
    /// Source of MyPlayer and of CharacterInGameSlotCurrentPosition, which drive backstab,
    /// projectile height and parry checks. OnEnable fetches it only if nothing assigned it first.
    /// </summary>
    public UICharacterInGame UICharacterInGame { get; set; }

    /// <summary>
    /// Busy overlays, one per hand and one for both hands. SwitchPanel turns on the one that
    /// matches the hand status and ResetHandsAndPanel turns it off. bothHandUsePanel is also kept
    /// up while the player is dead.
    /// </summary>
    [SerializeField]
    private Image leftHandUsePanel = default;
    [SerializeField]
    private Image rightHandUsePanel = default;
    [SerializeField]
    private Image bothHandUsePanel = default;

    /// <summary>
    /// A two-handed weapon in the right hand shows its sprite on the left panel, and a two-handed
    /// left weapon shows on the right panel. While a panel is active, dropping a dragged item into
    /// that empty hand does nothing.
    /// </summary>
    [SerializeField]
    [Header("When we equip a two handed weapon")]
    private GameObject twoHandLeftPanel = default;
    [SerializeField]
    private Image twoHandLeftPanelImage = default;
    [SerializeField]
    private GameObject twoHandRightPanel = default;
    [SerializeField]
    private Image twoHandRightPanelImage = default;


    /// <summary>
    /// Opened when a spell caster right-clicks an empty hand and the hand checks allow it.
    /// </summary>
    [SerializeField]
    [Header("Spell Panel")]
    private GameObject spellPanel = default;
    /// <summary>
    /// The Scroll branch uses this for the not-enough-intellect feedback, the trait failure check
    /// and to cast the scroll's spell.
    /// </summary>
    [SerializeField]
    private UISpellRuneBehavior uISpellRuneBehavior = default;

    /// <summary>
    /// Opened by UpdateSelectedHandForProjectilePanel when an arrow or bolt in a hand is
    /// right-clicked.
    /// </summary>
    [SerializeField]
    [Header("Projectile Panel")]
    private GameObject projectilePanel = default;

    /// <summary>
    /// Delegate. We process the item update here if the player needs to make a swap or dismiss the item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="section"></param>
    /// <param name="uICharacterInGame"></param>
    /// <param name="IsSwap"></param>
    public delegate void OnCharacterAddItem(InventoryManager.Item item, InventoryManager.InventorySection section, UICharacterInGame uICharacterInGame, bool isSwap, bool isUpdate, int quantityToUpdate);
    /// <summary>
    /// Raised only from TriggerEvent, at the end of a left click. It carries the hand's current
    /// item, the section, this UI's UICharacterInGame, the swap flag, whether only the stack
    /// changed, and the signed amount: -1 for a split, or the units merged.
    /// </summary>
    public static event OnCharacterAddItem CharacterAddItem;

    public delegate void OnDestroyDragHandler();
    /// <summary>
    /// Raised by AddStackToItem when the whole dragged stack fit into the hand, so nothing should
    /// remain on the mouse.
    /// </summary>
    public static event OnDestroyDragHandler DestroyDragHandler;
    /// <summary>
    /// The hand contents as this UI knows them; null means empty. Paths that empty a hand also hide
    /// its image, either with UpdateRightHandItem(false, null, null) or with
    /// DisableRightHandWeaponSprite(false).
    /// </summary>
    public InventoryManager.Item RightHandItem { get; set; } = default;
    public InventoryManager.Item LeftHandItem { get; set; } = default;
    /// <summary>
    /// Set together with ClickedRightHandItem when an arrow or bolt is right-clicked, recording
    /// which stack and which hand the projectile panel refers to.
    /// </summary>
    public InventoryManager.Item ClickedItem { get; set; } = default;
    public bool ClickedRightHandItem { get; set; } = default;

    /// <summary>
    /// Delegate. Triggers when the player is using a gameplay use item (rope, dig, campfire, or is experiencing hallucination)
    /// </summary>
    /// <param name="item"></param>
    public delegate void OnGameplayItemUsed(InventoryManager.Item item);
    /// <summary>
    /// Invoked in the right-click path only for items whose isWhispering flag is set. Rope, shovel
    /// and camp fire are handled directly in HandButtonPressed instead.
    /// </summary>
    public static event OnGameplayItemUsed GameplayItemIsUsed;

    #region Text feedback for using weapons
    [Header("Text feedback for using weapons")]
    [SerializeField]
    private GameObject feedbackAttackText = default;
    [SerializeField]
    private GameObject feedbackAttackTextLeft = default;
    [SerializeField]
    private GameObject feedbackAttackTextRight = default;

    /// <summary>
    /// Cached in Start from the three feedback objects. SwitchPanel writes damage, Missed, Throw,
    /// Fire or can't-reach text into them, so it must not run before Start gets this far.
    /// </summary>
    private TextMeshProUGUI feedbackAttackTextMessage = default;
    private TextMeshProUGUI feedbackAttackTextLeftMessage = default;
    private TextMeshProUGUI feedbackAttackTextRightMessage = default;
    private PlayerUseWeapon PlayerUseWeapon { get; set; }
    /// <summary>
    /// Busy state of each hand, where None means free. The value is also the overlay that
    /// SwitchPanel opens and ResetHandsAndPanel clears: the hand itself for an ambidextrous use,
    /// Both when one action occupies both hands.
    /// </summary>
    private PlayerUsingHands PlayerUsingHandLeft { get; set; } = PlayerUsingHands.None;
    private PlayerUsingHands PlayerUsingHandRight { get; set; } = PlayerUsingHands.None;
    /// <summary>
    /// Localization keys passed to LocalizationManager.GetTranslation, in SwitchPanel or through
    /// the optionalText of DisplayCantUsedItem.
    /// </summary>
    private const string cantReachText = "CantReach";
    private const string missedText = "Missed";
    private const string throwText = "Throw";
    private const string fireText = "Fire";
    private const string cantUseText = "CantUse";
    private const string noAmmoText = "NoAmmo";
    #endregion
    /// <summary>
    /// Selects a busy overlay: None is idle, Both is the shared overlay, LeftHand and RightHand are
    /// the per-hand overlays.
    /// </summary>
    public enum PlayerUsingHands
    {
        None,
        Both,
        LeftHand,
        RightHand,
    }

    /// <summary>
    /// Used for the characters UI, we detect player or team changes and sets the according UI for the portrait
    /// </summary>
    /// <param name="player"></param>
    /// <param name="isPlayerDead"></param>
    private void PlayerIsDead(PlayerManager.Player player, bool isPlayerDead)
    {              
        // This handler receives death events for every player, so it does nothing until MyPlayer
        // is known and ignores events about anyone else.
        if(UICharacterInGame.MyPlayer == null)
        {
            return;
        }

        if(UICharacterInGame.MyPlayer._Id != player._Id)
        {
            return;
        }

        // Stopping all coroutines ends this component's pending cooldown waits, multi-throws and
        // projectile owner assignments before the per-hand panels are hidden.
        if(isPlayerDead)
        {
            // We interrupt attacks if the player is dying   
            StopAllCoroutines();
            SetPanelsOnDeath();
        }
        // On death the both-hands overlay is shown and made to catch raycasts, and on revival it
        // is hidden. GetComponentInChildren also checks the panel object itself first, so the
        // Image found may be the panel's own.
        deathPlayerUIOverlay.enabled = isPlayerDead;      
        bothHandUsePanel.gameObject.SetActive(isPlayerDead);
        bothHandUsePanel.GetComponentInChildren<Image>(true).raycastTarget = isPlayerDead;
    }

    /// <summary>
    /// If the player is dead we disable panels
    /// </summary>
    private void SetPanelsOnDeath()
    {
        // Hides the per-hand overlays and all three feedback texts. The caller handles
        // bothHandUsePanel, showing it while the player is dead.
        rightHandUsePanel.gameObject.SetActive(false);          
        leftHandUsePanel.gameObject.SetActive(false);
        feedbackAttackText.SetActive(false);
        feedbackAttackTextLeft.SetActive(false);
        feedbackAttackTextRight.SetActive(false);
    }

    /// <summary>
    /// Delegate to know if there is a projectile on the ground that the player collected
    /// </summary>
    /// <param name="player"></param>
    private void ProjectileOnGroundCollected(PlayerManager.Player player)
    {
        // Only pickups by the watched player matter. Each hand that still has a non-empty stack is
        // redrawn, which re-reads currentStackable from the hand item into its count label.
        if(player == UICharacterInGame.MyPlayer)
        {
            if (RightHandItem != null && RightHandItem.resourcesItem != null && RightHandItem.resourcesItem.currentStackable > 0)
            {
                UpdateRightHandItem(true, ResourceManager.Instance.GetSprite(RightHandItem.resourcesItem.itemName), RightHandItem.resourcesItem.itemName);
            }
            if (LeftHandItem != null && LeftHandItem.resourcesItem != null && LeftHandItem.resourcesItem.currentStackable > 0)
            {
                UpdateLeftHandItem(true, ResourceManager.Instance.GetSprite(LeftHandItem.resourcesItem.itemName), LeftHandItem.resourcesItem.itemName);
            }
        }
    }

    private void OnEnable()
    {
        // Each lookup runs only while its reference is still empty, so re-enabling the component
        // keeps what was found or assigned before.
        if (!UICharacterInGame)
        {
            UICharacterInGame = GetComponent<UICharacterInGame>();
        }
        if(!LootGrab)
        {
            LootGrab = GetComponent<LootGrab>();
        }
        if(!PlayerUseWeapon)
        {
            PlayerUseWeapon = GetComponent<PlayerUseWeapon>();
        }
        if (!RightHandText)
        {
            RightHandText = rightHandSprite.gameObject.GetComponentInChildren<TextMeshProUGUI>(true);
        }
        if (!LeftHandText)
        {
            LeftHandText = leftHandSprite.gameObject.GetComponentInChildren<TextMeshProUGUI>(true);
        }
        
        // This needs an object carrying the player tag to exist when the component is first
        // enabled; the shield is searched under it including inactive children.
        if(PlayerShield == null)
        {
            PlayerShield = GameObject.FindGameObjectWithTag(TagsList.ReturnPlayerTag()).GetComponentInChildren<PlayerUseShield>(true);
        }

        // Removing before adding keeps exactly one subscription even if OnEnable runs twice
        // without OnDisable. Delegates built from the same instance method compare equal, so the
        // removal matches.
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        PlayerFormulas.PlayerIsDead += new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        InventoryManager.ProjectileOnGroundHaveBeenCollected -= new InventoryManager.OnCollectProjectileOnGround(ProjectileOnGroundCollected);
        InventoryManager.ProjectileOnGroundHaveBeenCollected += new InventoryManager.OnCollectProjectileOnGround(ProjectileOnGroundCollected);
    }

    private void OnDisable()
    {
        // Drops the two subscriptions made in OnEnable, so a disabled UI stops reacting to deaths
        // and projectile pickups.
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        InventoryManager.ProjectileOnGroundHaveBeenCollected -= new InventoryManager.OnCollectProjectileOnGround(ProjectileOnGroundCollected);
    }

    private IEnumerator Start()
    {
        // Start runs as a coroutine so it can wait frame by frame until saved data is loaded; the
        // hands are then read from the restored inventory.
        while(!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        // MyPlayer must be set by now. A null section result leaves that hand untouched.
        RightHandItem = InventoryManager.Instance.ReturnItemInInventorySection(UICharacterInGame.MyPlayer, InventoryManager.InventorySection.RightHand);
        LeftHandItem = InventoryManager.Instance.ReturnItemInInventorySection(UICharacterInGame.MyPlayer, InventoryManager.InventorySection.LeftHand);
        
        if (RightHandItem != null)
        {
            UpdateRightHandItem(RightHandItem);
        }

        if (LeftHandItem != null)
        {
            UpdateLeftHandItem(LeftHandItem);
        }

        #region weapon attack feedback text
        // SwitchPanel writes to these text components, so any use before this point has nowhere to
        // show its feedback.
        feedbackAttackTextMessage = feedbackAttackText.GetComponent<TextMeshProUGUI>();
        feedbackAttackTextRightMessage = feedbackAttackTextRight.GetComponent<TextMeshProUGUI>();
        feedbackAttackTextLeftMessage = feedbackAttackTextLeft.GetComponent<TextMeshProUGUI>();
        #endregion

        // PlayerTr and offsetPos stay unset until PlayerMovement exists. ThrowItem depends on
        // both.
        while (PlayerMovement.Instance ==  null)
        {
            yield return null;
        }

        PlayerTr = PlayerMovement.Instance.playerTr;
        offsetPos = Vector3.up * offsetPrefabY;

        // A player who is already dead when loaded gets the same death overlay that the event
        // would have set.
        if(UICharacterInGame.MyPlayer.IsPlayerDead)
        {
            PlayerIsDead(UICharacterInGame.MyPlayer, true);
        }
    }
    #region Right Hand
    public void UpdateRightHandItem(InventoryManager.Item item)
    {
        // Looks up the sprite by item name and shows the hand. A null item leaves the hand as it
        // was instead of clearing it.
        if (item != null)
        {
            UpdateRightHandItem(true, ResourceManager.Instance.GetSprite(item.resourcesItem.itemName), item.resourcesItem.itemName);            
        }       
    }

    public void UpdateRightHandItem(bool isEnabled, Sprite sprite, string itemName)
    {
        // Showing a hand requires a name. Hiding is allowed with a null sprite and name, which is
        // how ResetHand and the spending paths clear a hand.
        if(isEnabled && string.IsNullOrEmpty(itemName))
        {
            return;
        }

        if(rightHandSprite != null)
        {
            rightHandSprite.sprite = sprite;
        }

        // The label and the two-hand mirror follow RightHandItem, not the arguments, so callers
        // set the field before showing a new item. When clearing, the field usually still holds
        // the old item here; the false branch below then hides both two-hand panels anyway.
        if (RightHandItem != null)
        {
            if (RightHandItem.resourcesItem.stackable)
            {
                RightHandText.text = RightHandItem.resourcesItem.currentStackable.ToString();
            }
            else
            {
                RightHandText.text = "";
            }
            SetHandWithTwoHandWeaponEquipped(InventoryManager.InventorySection.RightHand, true, sprite);
        }
        if (rightHandSprite != null)
        {
            if (isEnabled)
            {
                rightHandSprite.gameObject.name = itemName;
            }
            else
            {
                rightHandSprite.gameObject.name = defaultSpriteName;
                SetHandWithTwoHandWeaponEquipped(InventoryManager.InventorySection.RightHand, false, null);
            }
            // Swaps the placeholder for the item image and background, or back again.
            DisableRightHandWeaponSprite(isEnabled);
        }      
    }

    private void DisableRightHandWeaponSprite(bool isEnabled)
    {
        // The background is chosen from RightHandItem, so that field must already hold the new
        // item when isEnabled is true.
        defaultRightHandSprite.gameObject.SetActive(!isEnabled);
        if(isEnabled)
        {
            uISetImageBackgroundRight.SetBackgroundImage(RightHandItem);
        }
        rightHandSprite.gameObject.SetActive(isEnabled); 
        rightHandBackground.gameObject.SetActive(isEnabled);
    }
    #endregion

    public void UpdateLeftHandItem(InventoryManager.Item item)
    {
        // Same lookup as the right-hand overload; a null item is ignored.
        if (item != null)
        {
            UpdateLeftHandItem(true, ResourceManager.Instance.GetSprite(item.resourcesItem.itemName), item.resourcesItem.itemName);           
        }       
    }

    #region Left Hand
    public void UpdateLeftHandItem(bool isEnabled, Sprite sprite, string itemName)
    {
        if (isEnabled && string.IsNullOrEmpty(itemName))
        {
            return;
        }
        // Follows the same steps and ordering rules as UpdateRightHandItem, using LeftHandItem and
        // the left-side objects.
        if(leftHandSprite)
        {
            leftHandSprite.sprite = sprite;
        }
        if (LeftHandItem != null)
        {
            if (LeftHandItem.resourcesItem.stackable)
            {
                LeftHandText.text = LeftHandItem.resourcesItem.currentStackable.ToString();
            }
            else
            {
                LeftHandText.text = "";
            }
            SetHandWithTwoHandWeaponEquipped(InventoryManager.InventorySection.LeftHand, true, sprite);
        }
        if (leftHandSprite)
        {
            if (isEnabled)
            {
                leftHandSprite.gameObject.name = itemName;
            }
            else
            {
                leftHandSprite.gameObject.name = defaultSpriteName;
                SetHandWithTwoHandWeaponEquipped(InventoryManager.InventorySection.LeftHand, false, null);
            }
            DisableLeftHandWeaponSprite(isEnabled);
        }        
    }


    private void DisableLeftHandWeaponSprite(bool isEnabled)
    {
        // The background comes from LeftHandItem, so it must be set before a call with isEnabled
        // true.
        defaultLeftHandSprite.gameObject.SetActive(!isEnabled);
        if (isEnabled)
        {
            uISetImageBackgroundLeft.SetBackgroundImage(LeftHandItem);
        }
        leftHandSprite.gameObject.SetActive(isEnabled);
        leftHandBackground.gameObject.SetActive(isEnabled);
    }
    #endregion

    /// <summary>
    /// Called when the left or right hand are clicked
    /// </summary>
    /// <param name="isLeftClick"></param>
    /// <param name="spriteName"></param>
    public void HandButtonPressed(bool isLeftClick, InventoryManager.InventorySection inventorySection, bool isPressingShift)
    {    
        // A left click moves items between the mouse and the clicked hand. The else branch further
        // down handles a right-click use.
        if(isLeftClick)
        {
            // whenToUpdate and quantityToUpdate tell CharacterAddItem listeners that only the
            // stack size changed, and by how much. triggerEvent false skips the event when a click
            // on an empty hand did nothing.
            bool whenToUpdate = false;
            int quantityToUpdate = 0;
            bool triggerEvent = true;
            IsSwap = false;

            // If is either ambidextre or two hands 
            if (!ReturnAndSetPlayerUsingHands(UICharacterInGame.MyPlayer, inventorySection == InventoryManager.InventorySection.RightHand, false, out _))
            {                
                // Reached when the clicked hand holds an item that is still busy from an earlier
                // use, so its slot cannot change mid-action. The check above only asks, with
                // shouldSetHandBusy false, and marks nothing.
                return;
            }

            // An item is on the mouse, so it is placed, merged, split or swapped with the clicked
            // hand.
            if (DragHandler.ItemBeingDragged != null)
            {
                // We don't put equipement there
                if (InventoryManager.Instance.ReturnIfItemIsArmorEquipmentClass(DragHandler.ResourcesInstanceItemDragged.resourceClass))
                {
                    // Armor-class equipment cannot go in a hand. The click ends without raising an
                    // event.
                    return;
                }
                if (inventorySection == InventoryManager.InventorySection.RightHand)
                {                    
                    // Shift moves one unit from the hand onto the mouse stack. This works only
                    // when the names match and the mouse stack is below its maximum, for example
                    // 19 of 20 but not 20 of 20.
                    if(isPressingShift)
                    {
                        // We try to put the item on stack if it match the same item
                        // We need to take out one from the stack from the mouse or from the hand                        
                        if(!ReturnIfItemCanStackOnMouse(RightHandItem))
                        {
                            return;
                        }
                        // Reported to listeners as a stack update of -1 on this hand.
                        whenToUpdate = true;
                        quantityToUpdate = -1;
                        RemoveStackFromItem(RightHandItem, isRightHand:true, shouldCreateItemOnMouse:false);
                    }                 
                    else if (RightHandItem != null)
                    {
                        // We check if we can stack on the item in the hand                         
                        InventoryManager.Item draggedItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
                        // A hand holding the same item below its maximum takes as much of the
                        // dragged stack as fits. The amount actually moved becomes
                        // quantityToUpdate, and any other pairing swaps the two items.
                        if (ReturnIfItemCanStackOnHand(RightHandItem, draggedItem))
                        {
                            // We need to figure out how much we can stack on the hand
                            quantityToUpdate = AddStackToItem(RightHandItem, draggedItem, isRightHand: true);
                            whenToUpdate = true;
                        }
                        else
                        {                            
                            // The old hand item is copied before PlaceHandItem overwrites
                            // RightHandItem. The copy is then turned into an icon, and isSwapItem
                            // true keeps the new item's image in the hand.
                            IsSwap = true;
                            InventoryManager.Item tempItem = InventoryManager.Instance.SerializeResource(RightHandItem);              
                            PlaceHandItem(inventorySection);
                            SpawnRightHandItem(isSwapItem: true, tempItem);
                        }                      
                    }
                    else if (!twoHandRightPanel.activeSelf)
                    {
                        // An empty right hand that is not blocked by a two-handed left weapon
                        // receives a copy of the dragged item.
                        PlaceHandItem(inventorySection);
                        // Is there already an item in the opposite hand and we set up a two handed weapon ??
                        if (LeftHandItem != null && ResourceManager.Instance.ReturnIfWeaponIsTwohanded(RightHandItem.resourcesItem))
                        {                            
                            // If the new right item is two-handed and the left hand is occupied,
                            // the left item becomes an icon, its field and image are cleared, and
                            // its whole stack is removed from the left hand in the inventory.
                            IsSwap = true;
                            InventoryManager.Item tempItem = InventoryManager.Instance.SerializeResource(LeftHandItem);
                            SpawnLeftHandItem(isSwapItem: true, tempItem);
                            // We need to make sure that we clear the item in the hand. The other script will take over and delete the item from inventory.
                            LeftHandItem = null;
                            DisableLeftHandWeaponSprite(false);
                            InventoryManager.Instance.RemoveItemFromHand(InventoryManager.InventorySection.LeftHand, UICharacterInGame.MyPlayer, tempItem.resourcesItem.currentStackable);
                        }
                    }                  
                }
                else
                {
                    // Same shift split as on the right hand: one unit goes from the left hand onto
                    // the matching mouse stack.
                    if(isPressingShift)
                    {
                        // We try to put the item on stack if it match the same item
                        // We need to take out one from the stack from the mouse or from the hand                        
                        if(!ReturnIfItemCanStackOnMouse(LeftHandItem))
                        {
                            return;
                        }
                        whenToUpdate = true;
                        quantityToUpdate = -1;
                        // We know that everything will go to the left hand
                        RemoveStackFromItem(LeftHandItem, isRightHand:false, shouldCreateItemOnMouse:false);
                    }
                    else if (LeftHandItem != null)
                    {
                        // We check if we can stack on the item in the hand                         
                        InventoryManager.Item draggedItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
                        // Merges into the left hand when names match and the stack has room;
                        // otherwise the left item is swapped out as on the right.
                        if (ReturnIfItemCanStackOnHand(LeftHandItem, draggedItem))
                        {
                            // We need to figure out how much we can stack on the hand
                            quantityToUpdate = AddStackToItem(LeftHandItem, draggedItem, isRightHand: false);
                            whenToUpdate = true;
                        }
                        else
                        {
                            IsSwap = true;
                            InventoryManager.Item tempItem = InventoryManager.Instance.SerializeResource(LeftHandItem);                            
                            PlaceHandItem(inventorySection);
                            SpawnLeftHandItem(isSwapItem: true, tempItem);                            
                        }                      
                    }
                    else if (!twoHandLeftPanel.activeSelf)
                    {
                        // An empty left hand not blocked by a two-handed right weapon receives a
                        // copy of the dragged item.
                        PlaceHandItem(inventorySection);
                        // Is there already an item in the opposite hand and we set up a two handed weapon ??
                        if (RightHandItem != null && ResourceManager.Instance.ReturnIfWeaponIsTwohanded(LeftHandItem.resourcesItem))
                        {
                            // A new two-handed left item pushes any right item out to an icon,
                            // clears the right field and image, and removes its whole stack from
                            // the right hand in the inventory.
                            IsSwap = true;
                            InventoryManager.Item tempItem = InventoryManager.Instance.SerializeResource(RightHandItem);                            
                            SpawnRightHandItem(isSwapItem: true, tempItem);                            
                            // We need to make sure that we clear the item in the hand. The other script will take over and delete the item from inventory.
                            RightHandItem = null;
                            DisableRightHandWeaponSprite(false);
                            InventoryManager.Instance.RemoveItemFromHand(InventoryManager.InventorySection.RightHand, UICharacterInGame.MyPlayer, tempItem.resourcesItem.currentStackable);
                        }
                    }                    
                }               
            }
            else
            {
                // With nothing on the mouse, shift puts one unit of a stackable hand item onto a
                // new mouse icon, and a plain click picks up the whole hand.
                if (inventorySection == InventoryManager.InventorySection.RightHand)
                {               
                    if(isPressingShift)
                    {
                        if (!ReturnIfItemCanStackOnMouse(RightHandItem))
                        {
                            return;
                        }
                        whenToUpdate = true;
                        quantityToUpdate = -1;
                        RemoveStackFromItem(RightHandItem, isRightHand: true, shouldCreateItemOnMouse:true);
                    }
                    else if (RightHandItem != null & isLeftClick)
                    {
                        // The hand is cleared inside SpawnRightHandItem, so TriggerEvent sends a
                        // null item for this section.
                        SpawnRightHandItem(false, RightHandItem);                        
                    }
                    else
                    {
                        // Clicking an empty hand with nothing dragged raises no event.
                        triggerEvent = false;
                    }                  
                }
                else if (inventorySection == InventoryManager.InventorySection.LeftHand)
                {
                    if(isPressingShift)
                    {
                        if (!ReturnIfItemCanStackOnMouse(LeftHandItem))
                        {
                            return;
                        }
                        whenToUpdate = true;
                        quantityToUpdate = -1;
                        RemoveStackFromItem(LeftHandItem, isRightHand: false, shouldCreateItemOnMouse:true);
                    }
                    else if (LeftHandItem != null & isLeftClick)
                    {
                        SpawnLeftHandItem(false, LeftHandItem);                        
                    }
                    else
                    {
                        triggerEvent = false;
                    }
                }                
            }
            // Every left-click path that did not return early ends here with the hand's current
            // contents.
            TriggerEvent(triggerEvent, inventorySection, whenToUpdate, quantityToUpdate);
        }
        else
        {            
            // A right click during a dialogue conversation shows the generic refusal message and
            // does nothing else.
            if (DialogueManager.isConversationActive)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantGeneric, false);
                return;
            }

            InventoryManager.Item itemToUse = default;
            PlayerUsingHands usedHand;

            if (inventorySection == InventoryManager.InventorySection.RightHand)
            {
                itemToUse = RightHandItem;
                usedHand = PlayerUsingHands.RightHand;
            }
            else
            {
                itemToUse = LeftHandItem;
                usedHand = PlayerUsingHands.LeftHand;
            }

            /// If we don't have anything in our hand and we have something equipped on our opposite hand, we can't use block unblock or block and parry
            if(itemToUse == null)
            {
                // An empty hand beside a two-handed weapon does nothing, not even cast a spell.
                InventoryManager.Item itemInOppositeHand = inventorySection == InventoryManager.InventorySection.RightHand ? LeftHandItem : RightHandItem;

                if(itemInOppositeHand != null && ResourceManager.Instance.ReturnIfWeaponIsTwohanded(itemInOppositeHand.resourcesItem))
                {                
                    return;
                }
            }
            
            // An empty hand of a spell caster may open the spell panel. Any other empty hand only
            // plays the forbidden sound.
            if (itemToUse == null && PlayerManager.Instance.ReturnIfPlayerSpellCaster(UICharacterInGame.MyPlayer))
            {
                // The first call checks the clicked hand; it is empty, so that call returns true
                // and leaves isAmbidextreRight false. The second call checks the opposite hand, so
                // the condition reduces to isAmbidextreLeft or isTwoHands: the panel opens when
                // the opposite hand is free or not busy, or when its item counts as ambidextrous.
                bool isAmbidextre = ReturnAndSetPlayerUsingHands(UICharacterInGame.MyPlayer, usedHand == PlayerUsingHands.RightHand, false, out bool isAmbidextreRight);
                bool isTwoHands = ReturnAndSetPlayerUsingHands(UICharacterInGame.MyPlayer, usedHand == PlayerUsingHands.LeftHand, false, out bool isAmbidextreLeft);
               
                if(((isAmbidextreRight || isAmbidextreLeft) && (isAmbidextre || isTwoHands)) || (isAmbidextre && isTwoHands))
                {
                    spellPanel.SetActive(true);
                }
                return;
            }
            else if (itemToUse == null)
            {
                UIAudioManager.Instance.PlayForbiddenItem();
                return;
            }

            #region Gameplay clock used                                    
            // We are resting, but we want to do something else, we do not allow it            
            if (PlayerMovement.Instance.IsTeamResting)
            {    
                // While the team rests, rope, shovel and camp fire are refused outright.
                if(itemToUse.resourcesItem.IsRope() || itemToUse.resourcesItem.IsShovel() || itemToUse.resourcesItem.IsFireCamp())
                {
                    UIAudioManager.Instance.PlayForbiddenItem();
                    return;
                }
            }

            // Items not allowed in combat show a message that depends on the item type and nothing
            // else happens.
            if(!itemToUse.resourcesItem.canUseInCombat && CombatManager.Instance.IsTeamInCombat)
            {
                if(itemToUse.resourcesItem.IsRope())
                {
                    UIMessageManager.Instance.RopeMessage(UIMessageManager.RopeMsg.RopeCombat);
                }
                else if(itemToUse.resourcesItem.IsFireCamp())
                {
                    UIMessageManager.Instance.SpawnFireCampMessage(UIMessageManager.FireCampMsg.FireCampCombat);
                }
                else if(itemToUse.resourcesItem.IsShovel())
                {
                    UIMessageManager.Instance.DigHoleMessage(UIMessageManager.DigHoleMsg.DigHoleCombat);
                }
                else
                {
                    UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantInteractDuringCombat, true);
                }
                return;
            }
            // We can use the item
            else
            {
                // Whispering items skip every other use and are handed to GameplayItemIsUsed
                // listeners.
                bool isHallucinating = itemToUse.resourcesItem.isWhispering;
                if (isHallucinating)
                {
                    GameplayItemIsUsed?.Invoke(itemToUse);
                    return;
                }                

                // A camp fire is spent only when FireCampManager places one; then one unit leaves
                // the inventory and the whole hand is reset. On failure the reason is shown and
                // the method continues with the checks below.
                if(itemToUse.resourcesItem.IsFireCamp())
                {
                    if(FireCampManager.Instance.SpawnFireCamp(out UIMessageManager.FireCampMsg fireMsg))
                    {
                        InventoryManager.Instance.RemoveItemFromHand(inventorySection, UICharacterInGame.MyPlayer, 1);           
                        ResetHand(inventorySection);
                        return;
                    }
                    else
                    {
                        UIMessageManager.Instance.SpawnFireCampMessage(fireMsg);
                    }
                }
                else if (itemToUse.resourcesItem.IsShovel())
                {
                    // Shovel and rope end the click on success. On failure the reason is shown and
                    // the method continues down, as it does for the camp fire.
                    if(DigManager.Instance.DigHole(out UIMessageManager.DigHoleMsg holeMsg))
                    {
                        return;
                    }
                    UIMessageManager.Instance.DigHoleMessage(holeMsg);
                }
                else if (itemToUse.resourcesItem.IsRope())
                {
                    if(RopeManager.Instance.UseRope(out UIMessageManager.RopeMsg ropeMsg))
                    {
                        return;
                    }
                    UIMessageManager.Instance.RopeMessage(ropeMsg);
                }                 
            }
            #endregion      

            #region Update UI for projectile panel when releasing a arrow or bolt in one hand
            // Clicking an arrow or bolt does not fire it; the click only selects it for the
            // projectile panel and ends there.
            if (UpdateSelectedHandForProjectilePanel(itemToUse, inventorySection))
            {
                return;
            }
            #endregion

            #region Consumable Usage
            // We process the consumable use
            if (ResourceManager.Instance.ReturnIfItemCanBeConsumed(itemToUse.resourcesItem))
            {                
                // A consumable needs the inventory slot behind this hand. Without one the click
                // ends and nothing is used.
                int? slotIndex = InventoryManager.Instance.ReturnItemSlotFromHandPosition(UICharacterInGame.MyPlayer, inventorySection);               
                                
                if(slotIndex != null)
                {
                    InventoryManager.Instance.ConsumeItem(itemToUse, slotIndex.Value, inventorySection, UICharacterInGame.MyPlayer);
                }
                else
                {
                    return;
                }
                // The hand shows what its slot now holds: the units left of its stack, the empty flask of
                // the last potion, or nothing.
                InventoryManager.Item unitsLeft = InventoryManager.Instance.ReturnItemInInventorySection(UICharacterInGame.MyPlayer, inventorySection);
                // The assignments inside the call arguments set RightHandItem or LeftHandItem
                // before the update reads that field for the count label.
                if (unitsLeft == null)
                    ResetHand(inventorySection);
                else if (inventorySection == InventoryManager.InventorySection.RightHand)
                    UpdateRightHandItem(RightHandItem = unitsLeft);
                else
                    UpdateLeftHandItem(LeftHandItem = unitsLeft);
                return;
            }
            // We need to break the teams camping, we can't herb stuff without actually picking up something on the ground
            else if (PlayerMovement.Instance.IsTeamResting)
            {
                // Resting blocks every remaining use, because everything after this point is a
                // combat action.
                UIAudioManager.Instance.PlayForbiddenItem();
                return;
            }
            #endregion

            #region BackStab bonus
            // True when the summed attack-from-behind bonus from equipment and skills is above
            // zero. It widens which slot positions count as a backstab below.
            bool playerHasBackStab = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.AttackFromBehind, UICharacterInGame.MyPlayer) > 0;           
            bool backStab = false;
            #endregion
            InventoryManager.Instance.DropItemFromHand(UICharacterInGame.MyPlayer);
#region Using Item with weapon
            // From here the click is a use attempt. The clicked hand is marked busy only now, with
            // shouldSetHandBusy true.
            if (itemToUse != null && !isLeftClick)
            {
                // We are using both
                // We need to check if a weapon is in each hand                                               
                // We manage the case when the player is ambidextre                
                bool isAmbidextre = ReturnAndSetPlayerUsingHands(UICharacterInGame.MyPlayer, usedHand == PlayerUsingHands.RightHand, true, out _);

                // Too little skill shows CantUse on the both-hands overlay for
                // defaultHandBusyDelayForCantUseItem seconds, then frees both hands.
                if (!SkillsManager.instance.ReturnIfPlayerReachedMinimumSkillForItem(UICharacterInGame.MyPlayer, itemToUse.resourcesItem))
                {
                    StartCoroutine(DisplayCantUsedItem(cantUseText));                    
                    UIAudioManager.Instance.PlayForbiddenItem();
                }
                else if (isAmbidextre)
                {
                    // Reports whether the item is a melee weapon and fills the handler type and
                    // combat attributes that the attack needs.
                    bool isMelee = ResourceManager.Instance.ReturnIfMeleeWeaponWithRequirement(itemToUse.resourcesItem, out Type weaponHandlerTypeMelee, out ResourceManager.CombatAttributes attributesMelee);                    
                    // We can't do an attack if we want to throw something with something else in our hand, also we can't do an attack if our shield is activated
                    if (isMelee && !itemToUse.resourcesItem.canParryProjectile)
                    {
                        // Positions 0 and 1 always count as a backstab, and higher positions only
                        // with the attack-from-behind bonus. For example, position 2 without the
                        // bonus stays false unless a check below sets it.
                        if (UICharacterInGame.CharacterInGameSlotCurrentPosition < 2 || (UICharacterInGame.CharacterInGameSlotCurrentPosition > 1 & playerHasBackStab))
                        {
                            backStab = true;
                        }
                        // A dead character returned as the first-row partner of this position also
                        // allows the backstab.
                        if(PlayerManager.Instance.ReturnFirstRowCharacterFromSecondRowPosition(UICharacterInGame.CharacterInGameSlotCurrentPosition, out PlayerManager.Player player))
                        {
                            if(player != null && player.IsPlayerDead)
                            {
                                backStab = true;
                            }
                        }

                        // When MyPlayer itself is dead at position 2 or 3, the backstab flag is
                        // set as well.
                        if (UICharacterInGame.MyPlayer != null && UICharacterInGame.MyPlayer.IsPlayerDead && UICharacterInGame.CharacterInGameSlotCurrentPosition == 2)
                        {
                            backStab = true;
                        }
                        if (UICharacterInGame.MyPlayer != null && UICharacterInGame.MyPlayer.IsPlayerDead && UICharacterInGame.CharacterInGameSlotCurrentPosition == 3)
                        {
                            backStab = true;
                        }

                        // PlayerAttackChoice resolves the hit and returns its damage. When it
                        // decides to harvest instead, the cooldown is replaced by the harvesting
                        // delay for this item and tool requirement.
                        int attackDamage = PlayerUseWeapon.PlayerAttackChoice(isMelee, weaponHandlerTypeMelee, attributesMelee, itemToUse, UICharacterInGame.MyPlayer, backStab, out bool IsHarvesting, out ResourcesEnum.CraftingToolRequirement toolRequirement);
                        
                        if(IsHarvesting)
                        {
                            attributesMelee.useDelay = PlayerFormulas.ReturnHarvestingDelayForWeapon(itemToUse.resourcesItem, toolRequirement);
                        }

                        // The overlay opened is the hand's busy status, which the check above has
                        // just set.
                        StartCoroutine(DisplayUsedWeapon(attributesMelee, ReturnCurrentHandStatus(usedHand), backStab, attackDamage, false, false, IsHarvesting));                        
                    }
                    // We throw an item we check the corresponding item to know which one can be thrown together
                    else if (itemToUse.resourcesItem.resourceClass == ResourcesEnum.Class.ThrowingWeapon)
                    {
                        // The item is thrown once; then the hand is re-read because ThrowItem may
                        // have spent the last unit and emptied it.
                        ResourceManager.Instance.ReturnThrowWeaponWithRequirement(itemToUse.resourcesItem, out ResourceManager.CombatAttributes attributesThrow);
                        ThrowItem(attributesThrow, itemToUse, ReturnCurrentHandStatus(usedHand), (usedHand == PlayerUsingHands.RightHand), false);
                        itemToUse = usedHand == PlayerUsingHands.RightHand ? RightHandItem : LeftHandItem;
                        if (itemToUse == null)
                        {
                            return;
                        }
                        // The multipleProjectile bonus is truncated to an int; a bonus of 2.7
                        // gives 2 extra throws, each spaced by PlayerFormulas.secondAttackDelay.
                        int goQuiverBonus = (int)PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.multipleProjectile, UICharacterInGame.MyPlayer);
                        if (goQuiverBonus > 0)
                        {
                            StartCoroutine(MultipleThrowItem(attributesThrow, itemToUse, ReturnCurrentHandStatus(usedHand), (usedHand == PlayerUsingHands.RightHand), true, goQuiverBonus));
                        }
                    }
                    else if (itemToUse.resourcesItem.resourceClass == ResourcesEnum.Class.Pistol)
                    {
                        // A pistol fires from an Ammo stack in the other hand, and only while
                        // WaterManager does not report a Water hazard. The stack must hold at
                        // least nbOfBullets rounds.
                        InventoryManager.Item itemInOppositeHand = ReturnItemInOppositeHand(usedHand);
             
                        if (itemInOppositeHand != null && (WaterManager.Instance.HazardType != WaterManager.HazardEnumType.Water))
                        {
                            if (itemInOppositeHand.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Ammo && itemToUse.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Pistol && itemInOppositeHand.resourcesItem.currentStackable >= itemToUse.resourcesItem.nbOfBullets)
                            {
                                ResourceManager.Instance.ReturnProjectileWithRequirement(itemToUse.resourcesItem, out ResourceManager.CombatAttributes attributesThrow);
                                // The ammo is what gets thrown and spent, in the ammo's hand,
                                // which is the opposite of usedHand. The pistol goes in as
                                // usedItem so the shot distance comes from it.
                                ThrowItem(attributesThrow, itemInOppositeHand, ReturnCurrentHandStatus(usedHand), !(usedHand == PlayerUsingHands.RightHand), false, itemToUse);
                                // Extra bullets follow through MultipleThrowItem. With nbOfBullets
                                // 3, two more fire with no delay between them; with nbOfBullets 2,
                                // the single extra bullet waits fireGunSecondBulletDelay.
                                if(itemToUse.resourcesItem.nbOfBullets > 1 && itemInOppositeHand.resourcesItem.currentStackable >= (itemToUse.resourcesItem.nbOfBullets - 1))
                                {
                                    StartCoroutine(MultipleThrowItem(attributesThrow, itemInOppositeHand, ReturnCurrentHandStatus(usedHand), !(usedHand == PlayerUsingHands.RightHand), true, itemToUse.resourcesItem.nbOfBullets - 1, true));
                                }
                                // A successful shot updates a combat achievement and ends the
                                // click.
                                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CombatPistol01);
                                return;                            
                            }
                        }
                        else if (itemInOppositeHand == null)
                        {
                            // No item in the other hand shows NoAmmo, which frees both hands after
                            // its delay. Wrong ammo, too few rounds or water only play the
                            // forbidden sound, and the busy mark is undone below.
                            StartCoroutine(DisplayCantUsedItem(noAmmoText));
                        }                        
                        UIAudioManager.Instance.PlayForbiddenItem();
                        if (itemInOppositeHand != null)
                        {
                            // ResetHandsAndPanel with the hand's status clears the busy mark that
                            // was set before the branches.
                            ResetHandsAndPanel(ReturnCurrentHandStatus(usedHand));
                        }
                    }
                    else if (itemToUse.resourcesItem.resourceClass == ResourcesEnum.Class.RangeWeapon)
                    {
                        // A bow with arrows or a crossbow with bolts in the other hand fires one
                        // projectile. The other hand is re-read each time, because throwing may
                        // empty it.
                        if (ReturnItemInOppositeHand(usedHand) != null)
                        {
                            bool isBowAndArrow = ReturnItemInOppositeHand(usedHand).resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow && itemToUse.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bow;
                            bool isCrossBowAndBolt = ReturnItemInOppositeHand(usedHand).resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt && itemToUse.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.CrossBow;
                            if (isBowAndArrow || isCrossBowAndBolt)
                            {
                                ResourceManager.Instance.ReturnProjectileWithRequirement(itemToUse.resourcesItem, out ResourceManager.CombatAttributes attributesThrow);
                                ThrowItem(attributesThrow, ReturnItemInOppositeHand(usedHand), ReturnCurrentHandStatus(usedHand), (usedHand != PlayerUsingHands.RightHand), false);
                                if (ReturnItemInOppositeHand(usedHand) != null)
                                {
                                    // ArrowMultiply or BoltMultiply, truncated to an int, adds
                                    // that many delayed extra shots while matching ammo remains.
                                    int goQuiverBonus = (int)PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(isBowAndArrow ? ResourcesEnum.EffectBonusType.ArrowMultiply : ResourcesEnum.EffectBonusType.BoltMultiply, UICharacterInGame.MyPlayer);
                                    if (goQuiverBonus > 0)
                                    {
                                        StartCoroutine(MultipleThrowItem(attributesThrow, ReturnItemInOppositeHand(usedHand), ReturnCurrentHandStatus(usedHand), (usedHand != PlayerUsingHands.RightHand), true, goQuiverBonus));
                                    }
                                }
                                return;
                            }
                        }
                        // Any other pairing, or an empty other hand, shows NoAmmo with the
                        // forbidden sound.
                        UIAudioManager.Instance.PlayForbiddenItem();
                        StartCoroutine(DisplayCantUsedItem(noAmmoText));                        
                    }
                    else if ((IsShieldGameplayDisabled == false && itemToUse.resourcesItem.resourceClass == ResourcesEnum.Class.Shield) || itemToUse.resourcesItem.canParryProjectile)
                    {
                        // A parry works only from positions 0 and 1. From higher positions the
                        // busy mark is cleared at once.
                        if (UICharacterInGame.CharacterInGameSlotCurrentPosition > 1)
                        {
                            UIAudioManager.Instance.PlayForbiddenItem();
                            ResetHandsAndPanel(ReturnCurrentHandStatus(usedHand));
                        }
                        else
                        {
                            // The parry's useDelay is used both as the shield's duration and as
                            // the overlay cooldown.
                            ResourceManager.Instance.ReturnParryingWithRequirement(itemToUse.resourcesItem, out ResourceManager.CombatAttributes parryingAttributes);
                            PlayerShield.ShieldDuration = parryingAttributes.useDelay;
                            PlayerShield.TriggerShield();
                            PlayerUseWeapon.PlayerUsesParryWeapon();
                            // Damage -1 together with isParry leaves the feedback text empty.
                            StartCoroutine(DisplayUsedWeapon(parryingAttributes, ReturnCurrentHandStatus(usedHand), true, -1, false, true));
                        }
                    }
                    else if (itemToUse.resourcesItem.resourceClass == ResourcesEnum.Class.Scroll)
                    {
                        // A scroll's cooldown comes from the item's own coolDown field, not from
                        // combat attributes.
                        ResourceManager.CombatAttributes attributes = new ResourceManager.CombatAttributes()
                        {
                            useDelay = itemToUse.resourcesItem.coolDown
                        };

                        // Only the intellect bonus is kept. When it is below minIntReq, the rune
                        // feedback is shown and no scroll is spent.
                        PlayerFormulas.ReturnStatsBonusesFromItemsAndSpells(UICharacterInGame.MyPlayer, out _, out _, out _, out PlayerFormulas.StatsBonus IntellectBonus, out _);

                        if (itemToUse.resourcesItem.minIntReq > IntellectBonus.bonusStat)
                        {
                            StartCoroutine(uISpellRuneBehavior.DisplayFeedBackMessage(string.Empty, true));
                        }
                        else
                        {
                            // A failed trait check skips the spell, but one scroll is still spent.
                            if (!uISpellRuneBehavior.CheckTraitForFailure())
                            {
                                uISpellRuneBehavior.InstantiateSpell(itemToUse.resourcesItem.castedSpellOnScroll, itemToUse.resourcesItem.spellUsed);
                            }
                            /// We update the amount of items used. 
                            UpdateStackedItems(itemToUse, usedHand == PlayerUsingHands.RightHand);
                        }
                        // The overlay runs in every scroll case, so the busy hand is always freed
                        // after the cooldown.
                        StartCoroutine(DisplayUsedWeapon(attributes, ReturnCurrentHandStatus(usedHand), true, -1, false, true));
                    }
                    else
                    {                        
                        // Any other item class is refused and the busy mark undone at once.
                        UIAudioManager.Instance.PlayForbiddenItem();
                        ResetHandsAndPanel(ReturnCurrentHandStatus(usedHand));
                    }
                }
                
            }
            #endregion
        }
    }

    /// <summary>
    /// We update what is the selected ranged weapon in the projectile panel
    /// </summary>
    /// <param name="inventoryItem"></param>
    public bool UpdateSelectedHandForProjectilePanel(InventoryManager.Item currentItem, InventoryManager.InventorySection inventorySection)
    {
        // We check if the player is pressing an arrow or a bolt in its hand
        if(currentItem.resourcesItem.IsArrow() || currentItem.resourcesItem.IsBolt())
        {            
            // Records the clicked stack and its hand, then returns true so the caller stops. Any
            // other item returns false.
            ClickedItem = currentItem;
            ClickedRightHandItem = inventorySection == InventoryManager.InventorySection.RightHand ? true : false;
            
            if (!projectilePanel.activeSelf)
            {
                projectilePanel.SetActive(true);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Return the item, if any, in the opposite hand
    /// </summary>
    /// <param name="currentHand"></param>
    /// <returns></returns>
    private InventoryManager.Item ReturnItemInOppositeHand(PlayerUsingHands currentHand)
    {
        // Any value other than RightHand, Both and None included, counts as the left hand and
        // returns the right item.
        if(currentHand == PlayerUsingHands.RightHand)
        {
            return LeftHandItem;
        }
        else
        {
            return RightHandItem;
        }
    }

    /// <summary>
    /// Return which hand used it
    /// </summary>
    /// <param name="currentHand"></param>
    /// <returns></returns>
    private PlayerUsingHands ReturnCurrentHandStatus(PlayerUsingHands currentHand)
    {
        // Maps the clicked hand to its busy state, which is also the overlay SwitchPanel opens:
        // Both for a shared use, the hand itself for an ambidextrous one.
        if(currentHand == PlayerUsingHands.RightHand)
        {
            return PlayerUsingHandRight;
        }
        else
        {
            return PlayerUsingHandLeft;
        }
    }

    /// <summary>
    /// Update the right hand or left hide the sprite if the slot is empty
    /// </summary>
    public void ResetHand(InventoryManager.InventorySection inventorySection)
    {
        // The image is hidden while the field still holds the old item, then the field is cleared.
        // The inventory itself is not changed here.
        if (inventorySection == InventoryManager.InventorySection.RightHand)
        {
            UpdateRightHandItem(false, null, null);
            RightHandItem = null;
        }
        else
        {
            UpdateLeftHandItem(false, null, null);
            LeftHandItem = null;
        }
    }

    /// <summary>
    /// Trigger the event so the item is added in the hand. If we just switch the item in the same the isSwap boolean tells the system to not create a new item after
    /// </summary>
    /// <param name="triggerEvent"></param>
    private void TriggerEvent(bool triggerEvent, InventoryManager.InventorySection inventorySection, bool isUpdate, int quantityToUpdate)
    {
        if (triggerEvent)
        {
            InventoryManager.Item item;
            if (inventorySection == InventoryManager.InventorySection.RightHand)
            {
                item = RightHandItem;
            }
            else
            {
                item = LeftHandItem;
            }

            // Added a double sanity check on this one because it can lead to HUGE issues down the line
            if (RightHandItem != null && RightHandItem.inventorySection == InventoryManager.InventorySection.Deactivated)
            {
                // A hand item still marked Deactivated is moved into its hand section and given
                // that hand's slot index before listeners see it.
                RightHandItem.inventorySection = InventoryManager.InventorySection.RightHand;
                RightHandItem.slotIndex = InventoryManager.Instance.ReturnIndexSlotForHands(InventoryManager.InventorySection.RightHand);
            }
            if (LeftHandItem != null && LeftHandItem.inventorySection == InventoryManager.InventorySection.Deactivated)
            {
                LeftHandItem.inventorySection = InventoryManager.InventorySection.LeftHand;
                LeftHandItem.slotIndex = InventoryManager.Instance.ReturnIndexSlotForHands(InventoryManager.InventorySection.LeftHand);
            }

            // Both hand fields are repaired before the event, but only the clicked hand's item is
            // sent.
            CharacterAddItem?.Invoke(item, inventorySection, UICharacterInGame, IsSwap, isUpdate, quantityToUpdate);
        }
    }

    /// <summary>
    /// Delay the multiple projectile to give them a more real effect
    /// </summary>
    /// <param name="attributes"></param>
    /// <param name="item"></param>
    /// <param name="playerUsingHands"></param>
    /// <param name="isRightHand"></param>
    /// <param name="isMultiple"></param>
    private IEnumerator MultipleThrowItem(ResourceManager.CombatAttributes attributes, InventoryManager.Item item, PlayerUsingHands playerUsingHands, bool isRightHand, bool isMultiple, int nbOfProjectiles, bool isPistol = false)
    {
        // The default gap between throws. Pistols use fireGunSecondBulletDelay when there is a
        // single extra bullet and no gap when there are more.
        float delayBetweenThrow = PlayerFormulas.secondAttackDelay;

        if (isPistol)
        {
            if (nbOfProjectiles == 1)
            {
                delayBetweenThrow = PlayerFormulas.fireGunSecondBulletDelay;
            }
            else
            {
                delayBetweenThrow = 0f;
            }
        }
        
        // Each round waits first, so the first extra throw comes one delay after the main one.
        // With 2 units and a bonus of 3, the main throw leaves 1, one extra throw empties the
        // hand, and the loop then stops.
        while (nbOfProjectiles > 0)
        {
            yield return new WaitForSeconds(delayBetweenThrow);
            InventoryManager.Item currentItem = isRightHand ? RightHandItem : LeftHandItem;
            if (currentItem == null || currentItem.resourcesItem.itemName != item.resourcesItem.itemName)
            {
                yield break;
            }
            // The live hand item is used because UpdateStackedItems may replace the field with a
            // new object on every throw.
            item = currentItem;
            ThrowItem(attributes, item, playerUsingHands, isRightHand, isMultiple);            
            nbOfProjectiles--;
        }
    }

    /// <summary>
    /// Instantiate item with its ProjectileThrow script and LootRandomInstantiate script. We give the serialized object the current item plus 1 as we remove 1 when that action has been done.
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="damage"></param>
    /// <param name="isRightHand"></param>
    private void ThrowItem(ResourceManager.CombatAttributes attributes, InventoryManager.Item item, PlayerUsingHands playerUsingHands, bool isRightHand, bool isMultiple, InventoryManager.Item usedItem = null)
    {
        // Sound depends on the class: thrown weapons play the throw slash, a pistol's first shot
        // plays the firearm sound, later pistol shots are silent, and everything else plays the
        // ranged slash.
        bool isPistolType = attributes.itemClass == ResourcesEnum.Class.Pistol;

        if (attributes.itemClass == ResourcesEnum.Class.ThrowingWeapon)
        {
            PlayerUseWeapon.PlayerSlashes.PlayAudio(PlayerSlashes.SlashAudioType.Throw);
        }
        else if (isPistolType && !isMultiple)
        {  
            UIAudioManager.Instance.PlayFireArm(item.resourcesItem.ReturnWeaponSize(ResourcesEnum.WeaponSize.Large));
        }
        else if (!isPistolType)
        {
            PlayerUseWeapon.PlayerSlashes.PlayAudio(PlayerSlashes.SlashAudioType.Ranged);
        }       

        // Positions 0 and 2 are passed as true to SetProjectilePosition, and every other position
        // as false.
        bool isMelee = UICharacterInGame.CharacterInGameSlotCurrentPosition == 0 || UICharacterInGame.CharacterInGameSlotCurrentPosition == 2;        
        // The spawn point is the player position plus offsetPos plus offsetPrefabZ along the
        // player's forward, using the player's rotation.
        GameObject go = Instantiate(projectile, PlayerTr.position + offsetPos + (PlayerTr.TransformDirection(Vector3.forward) * offsetPrefabZ), PlayerTr.rotation);
        // A pistol shot is named after the thrown ammo's projectileContainerType, and any other
        // throw after the item name.
        go.name = isPistolType ? item.resourcesItem.projectileContainerType : item.resourcesItem.itemName;
        
        
        ProjectileThrow projectileThrow = go.GetComponentInChildren<ProjectileThrow>();
        // A pistol's range is its maxTravelDistanceTile times the grid size; for example, 4 tiles
        // on a grid of 3 gives 12.
        if (isPistolType && usedItem != null)
        {
            var shotDistance = usedItem.resourcesItem.maxTravelDistanceTile * PlayerMovement.Instance.gridSize;

            projectileThrow.distanceFireArm = shotDistance;
        }
        projectileThrow.SetProjectilePosition(isMelee);

        if (isMultiple && isPistolType)
        {
            projectileThrow.SetBulletOffsetOnMultipleShot();
        }

        // The loot gets a new serialized copy of the item data, or of the container item for
        // pistols, with a stack of exactly 1 and the thrower's id.
        LootRandomInstantiate lootRandomInstantiate = go.GetComponentInChildren<LootRandomInstantiate>();
        lootRandomInstantiate.ResourceItemAssigned = ResourceManager.Instance.ReturnResourcesItemNewSerialized(isPistolType ? ResourceManager.Instance.ReturnItemInstance(item.resourcesItem.projectileContainerType) : item.resourcesItem);
        lootRandomInstantiate.ResourceItemAssigned.currentStackable = 1;
        lootRandomInstantiate.SetThrownItemFromCharacter(UICharacterInGame.MyPlayer._Id);
        // The owner is assigned later because the prefab's ProjectileOwner may not exist on the
        // spawn frame.
        StartCoroutine(AssignOwner(go, attributes, item, projectileThrow));

        // Only the first throw of a volley runs the cooldown overlay; extra throws pass isMultiple
        // true.
        if (!isMultiple)
        {            
            StartCoroutine(DisplayUsedWeapon(attributes, playerUsingHands, true, -1, true));
        }
        
        // Each throw spends one unit from the hand named by isRightHand.
        UpdateStackedItems(item, isRightHand, usedItem);
    }

    /// <summary>
    /// We update the items (stack, hand, inventory) after we threw an item that can be stacked    
    /// </summary>
    /// <param name="isRightHand"></param>
    /// <param name="item"></param>
    private void UpdateStackedItems(InventoryManager.Item item, bool isRightHand, InventoryManager.Item usedItem = null)
    {
        int quantity = 1;
        // For the last unit, the hand is hidden, its field cleared and the hand item removed from
        // the inventory without a quantity. Otherwise one unit is removed and the returned item
        // becomes the hand's item.
        if (item.resourcesItem.currentStackable - quantity < 1)
        {
            if (isRightHand)
            {
                UpdateRightHandItem(false, null, null);
                RightHandItem = null;
                InventoryManager.Instance.RemoveItemFromHand(InventoryManager.InventorySection.RightHand, UICharacterInGame.MyPlayer);                
            }
            else
            {
                UpdateLeftHandItem(false, null, null);
                LeftHandItem = null;
                InventoryManager.Instance.RemoveItemFromHand(InventoryManager.InventorySection.LeftHand, UICharacterInGame.MyPlayer);               
            }
        }
        else
        {
            // The item returned by RemoveItemFromHand replaces the local reference and the hand
            // field, so later reads see the inventory's copy.
            item = InventoryManager.Instance.RemoveItemFromHand(isRightHand ? InventoryManager.InventorySection.RightHand : InventoryManager.InventorySection.LeftHand, UICharacterInGame.MyPlayer, quantity);
         
            if (isRightHand)
            {
                RightHandItem = item;
            }
            else
            {
                LeftHandItem = item;
            }
            // The label drops by one and consumable listeners get -1. The inventory change event
            // also fires inside that call, so listeners hear it twice per throw.
            UpdateStackBasedOnQuantity(isRightHand, item, -1);
            InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
        }
    }

    /// <summary>
    /// We need to wait a tiny bit to update the item on the hit projectile
    /// </summary>
    /// <param name="go"></param>
    /// <param name="attributes"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    private IEnumerator AssignOwner(GameObject go, ResourceManager.CombatAttributes attributes, InventoryManager.Item item, ProjectileThrow thrown)
    {
        // Polls once per frame until the spawned prefab has a ProjectileOwner among its children,
        // logging each wait.
        while (go.GetComponentInChildren<ProjectileOwner>() == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "ProjectileOwner is null waiting ... ", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield return null;
        }
        ProjectileOwner projectileOwner = go.GetComponentInChildren<ProjectileOwner>();

        // We only update everything on projectiles that are able to be collected
        if(!projectileOwner.HasHitSomething)
        {
            projectileOwner.Player = UICharacterInGame.MyPlayer;
            projectileOwner.Attributes = attributes;
            projectileOwner.Item = item;
        }
        // ProjectileThrow is enabled only after the owner fields are handled.
        thrown.enabled = true;
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "ProjectileOwner has been found ... " + projectileOwner.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

        // Bombs, arrows and bolts get their behaviour script enabled. A bomb missing BombBehavior
        // is logged as an error, and other weapon types get nothing more.
        switch (item.resourcesItem.weaponTypeEnum)
        {
            case ResourcesEnum.WeaponType.Bomb:
                BombBehavior bombBehavior = go.GetComponentInChildren<BombBehavior>();
                if (bombBehavior)
                {                    
                    bombBehavior.EnableBehavior(1);
                }
                else
                {
                    Utils.DebugCustomDisplay(true, go, Utils.DebugCode.Error, "The Bomb Behavior was requested but the bomb doesn't have the script!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                }
                break;
            case ResourcesEnum.WeaponType.Arrow:
                ArrowBehavior arrowBehavior = go.GetComponentInChildren<ArrowBehavior>();
                if (arrowBehavior)
                {
                    arrowBehavior.EnableBehavior();
                }
                break;
            case ResourcesEnum.WeaponType.Bolt:
                ArrowBehavior boltBehavior = go.GetComponentInChildren<ArrowBehavior>();
                if (boltBehavior)
                {
                    boltBehavior.EnableBehavior();
                }
                break;
        }
    }

    #region Inventory Management
    /// <summary>
    /// We check if the mouse item can be added on stack if yes we try to use it
    /// </summary>
    /// <returns></returns>
    private bool ReturnIfItemCanStackOnMouse(InventoryManager.Item item)
    {        
        // With nothing on the mouse, any stackable hand item qualifies. With a mouse item, the
        // names must match and the mouse stack must be below its maximum.
        if(item == null)
        {
            return false;
        }
        // There is an item on the mouse
        if (DragHandler.ItemBeingDragged != null)
        {
            if(item.resourcesItem.itemName != DragHandler.ResourcesInstanceItemDragged.itemName)
            {
                return false;
            }

            // New check for the mouse directly
            InventoryManager.Item mouseItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;

            if (mouseItem.resourcesItem.currentStackable < mouseItem.resourcesItem.maxStackable)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }
        else
        {
            return item.resourcesItem.stackable;
        }
    }

    /// <summary>
    /// We check if the new item will be stackable in the hand
    /// </summary>
    /// <param name="newItemReceived"></param>
    /// <returns></returns>
    private bool ReturnIfItemCanStackOnHand(InventoryManager.Item itemHand, InventoryManager.Item draggedItem)
    {
        // Only a matching name and room in the hand stack are checked here; how much fits is
        // worked out in AddStackToItem.
        if (itemHand.resourcesItem.itemName != draggedItem.resourcesItem.itemName)
        {
            return false;
        }
        if (itemHand.resourcesItem.currentStackable < itemHand.resourcesItem.maxStackable)
        {
            return true;
        }
        else
        {
            return false;
        }      
    }

    /// <summary>
    /// Add items to the stack in the hand and update the inventory
    /// </summary>
    /// <param name="isRightHand"></param>
    private int AddStackToItem(InventoryManager.Item itemHand, InventoryManager.Item draggedItem, bool isRightHand)
    {
        // The whole dragged stack is added, then clamped. For example, hand 15 of 20 plus 8
        // dragged gives 23, offSetStack 3, newStack 5 and a hand of 20, leaving 3 on the mouse.
        int newStack = draggedItem.resourcesItem.currentStackable;
        int offSetStack = 0;
        itemHand.resourcesItem.currentStackable += newStack;         
       
        if (itemHand.resourcesItem.currentStackable > itemHand.resourcesItem.maxStackable)
        {
            offSetStack = itemHand.resourcesItem.currentStackable - itemHand.resourcesItem.maxStackable;
            newStack = draggedItem.resourcesItem.currentStackable - offSetStack;
            itemHand.resourcesItem.currentStackable = itemHand.resourcesItem.maxStackable;
        }
        // The player's inventory entry at the hand's slot index, 7 for the right hand and 2 for
        // the left, is set to the new count.
        for (int i = 0; i < UICharacterInGame.MyPlayer.inventory.Count; i++)
        {
            int slotIndexHand = isRightHand ? 7 : 2;
            if (UICharacterInGame.MyPlayer.inventory[i].slotIndex == slotIndexHand)
            {
                UICharacterInGame.MyPlayer.inventory[i].resourcesItem.currentStackable = itemHand.resourcesItem.currentStackable;
            }
        }
        // On overflow the mouse label and stack keep the leftover. Otherwise everything moved and
        // DestroyDragHandler is raised.
        if (offSetStack > 0)
        {
            DragHandler dragHandler = DragHandler.ItemBeingDragged.GetComponent<DragHandler>();
            dragHandler.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = (dragHandler.Item.resourcesItem.currentStackable - newStack).ToString();
            dragHandler.Item.resourcesItem.currentStackable -= newStack;
        }
        else
        {
            DestroyDragHandler?.Invoke();
        }
        // The label rises by newStack. No item is passed, so no consumable event fires, and
        // newStack goes back to the caller as quantityToUpdate.
        UpdateStackBasedOnQuantity(isRightHand, null, newStack);

        return newStack;
    }

    /// <summary>
    /// We remove the items to the stack in the hand and update the inventory
    /// </summary>
    /// <param name="isRightHand"></param>
    private void RemoveStackFromItem(InventoryManager.Item item, bool isRightHand, bool shouldCreateItemOnMouse)
    {       
        // Takes one unit from the hand and mirrors the new count into the inventory entry at the
        // hand slot, 7 or 2.
        item.resourcesItem.currentStackable -= 1;

        for (int i = 0; i < UICharacterInGame.MyPlayer.inventory.Count; i++)
        {
            int slotIndexHand = isRightHand ? 7 : 2;
            if (UICharacterInGame.MyPlayer.inventory[i].slotIndex == slotIndexHand)
            {
                UICharacterInGame.MyPlayer.inventory[i].resourcesItem.currentStackable = item.resourcesItem.currentStackable;
            }
        }
        // Shift click from hand to mouse
        if(shouldCreateItemOnMouse)
        {
            // Shift-click from the hand creates a new icon holding one unit.
            UIUtils.CreateIconFromLoot(item.resourcesItem, 1);            
        }
        // Shift click from mouse
        else
        {            
            // Otherwise the unit joins the stack on the mouse, whose label is refreshed, and the
            // item's drop sound plays at the player's position.
            DragHandler dragHandler = DragHandler.ItemBeingDragged.GetComponent<DragHandler>();
            dragHandler.Item.resourcesItem.currentStackable += 1;
            dragHandler.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = dragHandler.Item.resourcesItem.currentStackable.ToString();
            UIAudioManager.Instance.ItemFallOnGround(dragHandler.Item.resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);
        }
        
        // At zero the hand is hidden and cleared; otherwise its label drops by one.
        if(item.resourcesItem.currentStackable < 1)
        {
            if(isRightHand)
            {
                UpdateRightHandItem(false, null, null);
                RightHandItem = null;
            }
            else
            {
                UpdateLeftHandItem(false, null, null);
                LeftHandItem = null;
            }        
        }
        else
        {
            UpdateStackBasedOnQuantity(isRightHand, null, -1);            
        }       
    }

    /// <summary>
    /// We update the hands if we added an item to the stack
    /// </summary>
    /// <param name="isRightHand"></param>
    /// <param name="item"></param>
    /// <param name="quantity"></param>
    private void UpdateStackBasedOnQuantity(bool isRightHand, InventoryManager.Item item, int quantity)
    {
        // Adds the quantity to the number parsed from the label, so it relies on the label holding
        // an integer, as it does for stackable items.
        if(isRightHand)
        {
            RightHandText.text = (int.Parse(RightHandText.text) + quantity).ToString();            
        }
        else
        {
            LeftHandText.text = (int.Parse(LeftHandText.text) + quantity).ToString();            
        }
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
        // Consumable listeners are told only when an item is given, as UpdateStackedItems does.
        // The stack paths pass null.
        if(item == null)
        {
            return;
        }
        InventoryManager.Instance.CallCustomOnDelegateConsumableHaveBeenUsed(UICharacterInGame.MyPlayer, item, quantity);
    }
    #endregion

    #region Spawn From Hands
    /// <summary>
    /// Spawn the a item on the ground and remove it from the player's inventory
    /// </summary>
    private void SpawnRightHandItem(bool isSwapItem, InventoryManager.Item currentItem)
    {        
        // Makes an icon from the item with its full stack. A swap keeps the hand's new contents;
        // otherwise the hand is hidden and cleared.
        UIUtils.CreateIconFromLoot(currentItem.resourcesItem, currentItem.resourcesItem.currentStackable);        
        
        if (isSwapItem == false)
        {
            UpdateRightHandItem(false, null, null);
            RightHandItem = null;
        }        
    }

    /// <summary>
    /// Spawn the a item on the ground and remove it from the player's inventory
    /// </summary>
    private void SpawnLeftHandItem(bool isSwapItem, InventoryManager.Item currentItem)
    {        
        // Same as SpawnRightHandItem for the left hand.
        UIUtils.CreateIconFromLoot(currentItem.resourcesItem, currentItem.resourcesItem.currentStackable);        

        if (isSwapItem == false)
        {
            UpdateLeftHandItem(false, null, null);
            LeftHandItem = null;
        }        
    }

    /// <summary>
    /// When we placed a item, we need to update the text from the item we put in the hand
    /// </summary>
    private void PlaceHandItem(InventoryManager.InventorySection inventorySection)
    {        
        // The hand receives a serialized copy of the dragged item, not the drag handler's own
        // object. Its image is then redrawn from that copy.
        if (inventorySection == InventoryManager.InventorySection.RightHand)
        {
            RightHandItem = InventoryManager.Instance.SerializeResource(DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item);            
            UpdateRightHandItem(RightHandItem);
        }
        else
        {
            LeftHandItem = InventoryManager.Instance.SerializeResource(DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item);
            UpdateLeftHandItem(LeftHandItem);
        }
    }
    #endregion

    /// <summary>
    /// We check if the player is using a armor/accessory that mentions that the player is ambidextre or two handed. If that case is reached we return true to mention whats the current usage.
    /// </summary>
    /// <param name="isRightHand"> Is it an action with the right hand </param>
    /// <param name="shouldSetHandBusy"> Ff we are calling from hand click first attack we don't need to set the Handbusy because some checks are needed down the call hierachy first </param>
    /// <returns></returns>
    private bool ReturnAndSetPlayerUsingHands(PlayerManager.Player currentPlayer, bool isRightHand, bool shouldSetHandBusy, out bool isAmbidextre)
    {
        bool returnValue = false;
        isAmbidextre = false;

        // Each bonus is rounded and counts only when it equals exactly 1; for example, 0.6 rounds
        // to 1 and counts, while 2 does not.
        int isAmbidextryOneHand = (int)Mathf.Round(PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.AmbidextryOneHand, currentPlayer));
        int isAmbidextryTwoHand = (int)Mathf.Round(PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.AmbidextryTwoHand, currentPlayer));
        int isAmbidextryProjectile = (int)Mathf.Round(PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.AmbidextryProjectile, currentPlayer));
        
        InventoryManager.Item item = null;

        if (isRightHand)
        {
            item = RightHandItem;
        }
        else
        {
            item = LeftHandItem;
        }
        
        // An empty hand is always allowed and is never ambidextrous.
        if(item == null)
        {
            return true;
        }

        // The actions below are for the selected hand, if it is a two handed ambidextre check for the opposite hand
        switch (item.resourcesItem.resourceClass)
        {
            // Only these four classes can be ambidextrous, each gated by its own bonus. Every
            // other class uses the shared-hands rules below.
            case ResourcesEnum.Class.OneHandWeapon:
                // Ambidextre check
                if (isAmbidextryOneHand == 1)
                {
                    isAmbidextre = IsAmbidextre(ResourcesEnum.Class.OneHandWeapon);
                }
                break;
            case ResourcesEnum.Class.TwoHandWeapon:
                // Ambidextre check
                if (isAmbidextryTwoHand == 1)
                {
                    isAmbidextre = IsAmbidextre(ResourcesEnum.Class.TwoHandWeapon);
                }
                break;
            case ResourcesEnum.Class.ThrowingWeapon:
                // Ambidextre check
                if (isAmbidextryProjectile == 1)
                {
                    isAmbidextre = IsAmbidextre(ResourcesEnum.Class.ThrowingWeapon);
                }
                break;
            case ResourcesEnum.Class.RangeWeapon:
                // Ambidextre check
                if (isAmbidextryProjectile == 1)
                {
                    isAmbidextre = IsAmbidextre(ResourcesEnum.Class.RangeWeapon);
                }
                break;
        }

        // Ambidextrous: the hand may act unless its own state is already itself or Both, and only
        // that hand is marked.
        if (isAmbidextre)
        {
            if (isRightHand && (PlayerUsingHandRight != PlayerUsingHands.RightHand && PlayerUsingHandRight != PlayerUsingHands.Both))
            {
                // We are usingin the right hand
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandRight = PlayerUsingHands.RightHand;
                }
                returnValue = true;
            }
            else if (!isRightHand && (PlayerUsingHandLeft != PlayerUsingHands.LeftHand && PlayerUsingHandLeft != PlayerUsingHands.Both))
            {
                // We are using in the left hand
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandLeft = PlayerUsingHands.LeftHand;
                }
                returnValue = true;
            }
        }
        // No ambidextre shenanigans 
        else
        {
            // Otherwise the hand may act only when its state is None, and acting marks both hands
            // Both.
            if (isRightHand && PlayerUsingHandRight == PlayerUsingHands.None)
            {
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandLeft = PlayerUsingHands.Both;
                }
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandRight = PlayerUsingHands.Both;
                }
                returnValue = true;
            }
            else if (!isRightHand && PlayerUsingHandLeft == PlayerUsingHands.None)
            {
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandLeft = PlayerUsingHands.Both;
                }
                if (shouldSetHandBusy)
                {
                    PlayerUsingHandRight = PlayerUsingHands.Both;
                }
                returnValue = true;
            }
        }
        return returnValue;
    }

    private bool IsAmbidextre(ResourcesEnum.Class weaponClass)
    {
        // With both hands full, both items must be of the class; with one item, that item must be.
        // The last branch reads RightHandItem directly, so this is called only when a hand holds
        // an item, as its caller ensures.
        if (LeftHandItem != null && RightHandItem != null)
        {
            if (LeftHandItem.resourcesItem.resourceClass == weaponClass && RightHandItem.resourcesItem.resourceClass == weaponClass)
            {
                return true;
            }

        }
        else if (LeftHandItem != null)
        {
            if (LeftHandItem.resourcesItem.resourceClass == weaponClass)
            {
                return true;
            }
        }
        else if (RightHandItem.resourcesItem.resourceClass == weaponClass)
        {
            return true;
        }
        return false;
    }

    #region Attack Feedback Section
    private IEnumerator DisplayCantUsedItem(string cantUseMsg)
    {
        // Shows the message on the both-hands overlay, then frees both hands after the fixed
        // delay.
        float timeForCoolDown = SwitchPanel(null, PlayerUsingHands.Both, true, false, 0, false, false, optionalText:cantUseMsg);
        yield return new WaitForSeconds(timeForCoolDown);
        ResetHandsAndPanel(PlayerUsingHands.Both);
        yield return null;
    }

    private IEnumerator DisplayUsedWeapon(ResourceManager.CombatAttributes attributes, PlayerUsingHands playerUsingHands, bool canReach, int dmg, bool isThrowRange, bool isParry = false, bool isHarvesting = false)
    {
        // SwitchPanel opens the overlay and returns the base cooldown, which the traits and reload
        // bonus then adjust.
        float timeForCoolDown = SwitchPanel(attributes, playerUsingHands, true, canReach, dmg, isThrowRange, isParry, isHarvesting:isHarvesting);

        TraitsManager.instance.TriggerFlatulenceEffect(TraitsManager.FlatulenceEffect.PhysicalCombat);

        // ADHD shortens the cooldown by its first value in percent; for example, 2 s with 25 gives
        // 1.5 s.
        if (TraitsManager.instance.ReturnPlayerTrait(UICharacterInGame.MyPlayer, out int[] ADDHSpeed, Traits.TraitsClass.ADHD))
        {
            timeForCoolDown = timeForCoolDown - ((timeForCoolDown * ADDHSpeed[0]) / 100);
            if (DebugPrintManager.Instance.enableTraitsDebug) { Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "Player has the trait for reducing the cooldown of physical attacks!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, ""); }
        }

        // WeakHands lengthens two-handed cooldowns the same way; for example, 2 s with 50 gives 3
        // s.
        if (attributes.itemClass == ResourcesEnum.Class.TwoHandWeapon)
        {
            if (TraitsManager.instance.ReturnPlayerTrait(UICharacterInGame.MyPlayer, out int[] WeakHands, Traits.TraitsClass.WeakHands))
            {
                timeForCoolDown = timeForCoolDown + ((timeForCoolDown * WeakHands[0]) / 100);
                if (DebugPrintManager.Instance.enableTraitsDebug) { Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "Player has the trait for increasing the cooldown of two hands attacks!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, ""); }
            }
        }

        // The reload bonus comes from the first match, right hand before left, checking Ammo, then
        // Bow, then CrossBow, whichever hand acted.
        float timeForCoolDownFastReloadFirearm = 0f;
        // We check the skill inventory
        if (RightHandItem != null && RightHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Ammo)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastReloadFireArm, UICharacterInGame.MyPlayer);
        }
        else if (RightHandItem != null && RightHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bow)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastBowReload, UICharacterInGame.MyPlayer);
        }
        else if (RightHandItem != null && RightHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.CrossBow)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastCrossBowReload, UICharacterInGame.MyPlayer);
        }
        else if (LeftHandItem != null && LeftHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Ammo)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastReloadFireArm, UICharacterInGame.MyPlayer);
        }
        else if (LeftHandItem != null && LeftHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bow)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastBowReload, UICharacterInGame.MyPlayer);
        }
        else if (LeftHandItem != null && LeftHandItem.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.CrossBow)
        {
            timeForCoolDownFastReloadFirearm = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.FastCrossBowReload, UICharacterInGame.MyPlayer);
        }

        if (DebugPrintManager.Instance.enableSkillsDebug && timeForCoolDownFastReloadFirearm > 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Quick Shoot skill value for the character is: " + UICharacterInGame.MyPlayer.attributes.name + " " + timeForCoolDownFastReloadFirearm.ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        // Converted to a fraction, so 20 becomes 0.2; zero or negative values count as no bonus.
        if (timeForCoolDownFastReloadFirearm > 0)
        {
            timeForCoolDownFastReloadFirearm = timeForCoolDownFastReloadFirearm / 100;
        }
        else
        {
            timeForCoolDownFastReloadFirearm = 0;
        }

        // Final wait; for example, 2 s with 0.2 gives 1.6 s. Then this hand status's overlay and
        // busy state are cleared.
        yield return new WaitForSeconds(timeForCoolDown - (timeForCoolDown * timeForCoolDownFastReloadFirearm));
        ResetHandsAndPanel(playerUsingHands);
        yield return null;
    }

    /// <summary>
    /// Reset the attack, we are no longer doing an action
    /// </summary>
    private void ResetHandsAndPanel(PlayerUsingHands playerUsingHands)
    {
        // None does nothing. Clearing Both frees both hands but leaves the per-hand overlays to
        // their own resets.
        if(playerUsingHands == PlayerUsingHands.LeftHand)
        {
            leftHandUsePanel.gameObject.SetActive(false);
            feedbackAttackTextLeft.SetActive(false);
            PlayerUsingHandLeft = PlayerUsingHands.None;
        }        
        else if(playerUsingHands == PlayerUsingHands.RightHand)
        {
            rightHandUsePanel.gameObject.SetActive(false);
            feedbackAttackTextRight.SetActive(false);
            PlayerUsingHandRight = PlayerUsingHands.None;
        }
        else if (playerUsingHands == PlayerUsingHands.Both)
        {
            bothHandUsePanel.gameObject.SetActive(false); 
            feedbackAttackText.SetActive(false);
            PlayerUsingHandLeft = PlayerUsingHands.None;
            PlayerUsingHandRight = PlayerUsingHands.None;
        }       
    }
    #endregion

    /// <summary>
    /// When we are using a two handed weapon in a hand, all the opposite side is disabled. We can also no longer put items in the hand
    /// </summary>
    /// <param name="usingHand"></param>
    /// <param name="isEquipping"></param>
    private void SetHandWithTwoHandWeaponEquipped(InventoryManager.InventorySection usingHand, bool isEquipping, Sprite sprite)
    {
        // We need to check what is the other hand with the item that has been released, left in this case
        if (!isEquipping)
        {
            // Unequipping hides both two-hand panels, whichever hand was named.
            if (twoHandLeftPanel)
            {
                twoHandLeftPanel.SetActive(isEquipping);
            }
            if (twoHandRightPanel)
            {
                twoHandRightPanel.SetActive(isEquipping);
            }
            return;
        }
        // Is the right hand using a 2 handed
        if (RightHandItem != null && usingHand == InventoryManager.InventorySection.RightHand && ResourceManager.Instance.ReturnIfWeaponIsTwohanded(RightHandItem.resourcesItem))
        {
            // A two-handed right item mirrors its sprite on the left panel, and a two-handed left
            // item on the right panel.
            twoHandLeftPanelImage.sprite = sprite;
            twoHandLeftPanel.SetActive(isEquipping);
        }
        // Is the left hand using a 2 handed
        else if (LeftHandItem != null && usingHand == InventoryManager.InventorySection.LeftHand && ResourceManager.Instance.ReturnIfWeaponIsTwohanded(LeftHandItem.resourcesItem))
        {
            twoHandRightPanelImage.sprite = sprite;
            twoHandRightPanel.SetActive(isEquipping);
        }
        // We are using a one handed weapon
        else
        {
            // Any other case hides both panels, including a one-handed item in either hand.
            if (twoHandLeftPanel)
            {
                twoHandLeftPanel.SetActive(false);
            }
            if (twoHandRightPanel)
            {
                twoHandRightPanel.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// In order to switch the panels of the player, we calculate the weapon cooldowns (default and equipment/skills bonuses/malus"  
    /// </summary>
    /// <param name="isEnable"></param>
    /// <param name="playerUsingHands"></param>
    /// <param name="attributes"></param>
    /// <param name="isParry"></param>
    /// <returns></returns>
    private float SwitchPanel(ResourceManager.CombatAttributes attributes, PlayerUsingHands playerUsingHands, bool isEnable, bool canReach, int dmg, bool isThrowRange, bool isParry, string optionalText = "", bool isHarvesting = false)
    {
        // This optional text is used for displaying only one thing
        if(!string.IsNullOrEmpty(optionalText))
        {
            // optionalText is a localization key. When given, only the both-hands overlay shows
            // its translation and the fixed delay is returned without reading attributes.
            string translatedText = LocalizationManager.GetTranslation(optionalText);

            bothHandUsePanel.gameObject.SetActive(isEnable);
            feedbackAttackText.SetActive(isEnable);
            feedbackAttackTextMessage.text = translatedText;
            return defaultHandBusyDelayForCantUseItem;
        }

        float cooldown = 0;
        float extraBonus = 0;

        string cantReach = LocalizationManager.GetTranslation(cantReachText);
        string missed = LocalizationManager.GetTranslation(missedText);
        string throwMsg = LocalizationManager.GetTranslation(throwText);
        string fireMsg = LocalizationManager.GetTranslation(fireText);

        // Message priority: a pistol shows Fire, otherwise a throw shows Throw, otherwise the
        // damage, or Missed below 1. Harvesting blanks the text, a parry blanks everything, and
        // can't-reach replaces the text in the switch below.
        string message = dmg < 1 ? missed : dmg.ToString();
        if (isHarvesting) { message = string.Empty; }

        if(attributes.itemClass == ResourcesEnum.Class.Pistol)
        {
            message = fireMsg;
        }
        else if (isThrowRange)
        {
            message = throwMsg;
        }

        if (isParry)
        {
            message = string.Empty;
        }

        // Melee classes get the summed melee speed bonus, which is taken off the cooldown as a
        // percent.
        if (attributes != null && ResourceManager.Instance.ReturnIfClassIsMeleeWeapon(attributes.itemClass))
        {
            extraBonus = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.MeleeeWeaponSpeedBonus, UICharacterInGame.MyPlayer);
        }

        // A None status opens nothing and returns a cooldown of 0.
        switch (playerUsingHands)
        {
            case PlayerUsingHands.Both:
                bothHandUsePanel.gameObject.SetActive(isEnable);
                feedbackAttackText.SetActive(isEnable);
                if (canReach == false)
                {
                    feedbackAttackTextMessage.text = cantReach;
                }
                else
                {
                    feedbackAttackTextMessage.text = message;
                }
                // For example, useDelay 2 with a bonus of 25 gives 1.5 s.
                cooldown = attributes.useDelay - ((attributes.useDelay * extraBonus) / 100);
                break;
            case PlayerUsingHands.LeftHand:
                leftHandUsePanel.gameObject.SetActive(isEnable);
                feedbackAttackTextLeft.SetActive(isEnable);
                if (canReach == false)
                {
                    feedbackAttackTextLeftMessage.text = cantReach;
                }
                else
                {
                    feedbackAttackTextLeftMessage.text = message;
                }
                cooldown = attributes.useDelay - ((attributes.useDelay * extraBonus) / 100);
                break;
            case PlayerUsingHands.RightHand:
                rightHandUsePanel.gameObject.SetActive(isEnable);
                feedbackAttackTextRight.SetActive(isEnable);
                if (canReach == false)
                {
                    feedbackAttackTextRightMessage.text = cantReach;
                }
                else
                {
                    feedbackAttackTextRightMessage.text = message;
                }
                cooldown = attributes.useDelay - ((attributes.useDelay * extraBonus) / 100);
                break;
        }
        return cooldown;
    }
}
