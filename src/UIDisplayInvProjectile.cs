/*
 * Builds a quick-select row of projectile slots for the hand the player last clicked, refreshing
 * it whenever the inventory reports a change. Each refresh waits two frame ends, removes the old
 * button listeners, works out which hand item is being replaced, and asks InventoryManager for
 * items matching the stored weaponType. An empty result shows a warning and hides every slot.
 * Otherwise a pool of slot objects is grown to maxCntProjectileDisplay, filled in order and wired
 * to ChangedProjectile. Leftover active slots are faded and emptied. Clicking a slot closes the
 * panel by deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDisplayInvProjectile : MonoBehaviour
{
    #region VARIABLES & REFERENCES
    [SerializeField] UICharacterInGame uICharacterInGame;
    [SerializeField] UICharacterInGameUpdate uICharacterInGameUpdate;

    #region Projectile Pool
    [SerializeField] GameObject projectileQuickSelectTemplate;
    /// <summary>
    /// This is both the pool size and the cap on shown projectiles: with 8 matching items and the
    /// default of 6, only the first 6 get a slot.
    /// </summary>
    [SerializeField] int maxCntProjectileDisplay = 6;
    [SerializeField, Tooltip("The parent that has all the projectile icons")] Transform parentGroupForItems;
    [SerializeField, Tooltip("When there is no projectile available in the inventory, we display a warning")] GameObject noProjectileAvailableInfo;
    /// <summary>
    /// The pool only grows. Slots beyond the current item count stay in the list, either hidden or
    /// faded, and are reused on the next refresh.
    /// </summary>
    List<UIProjectileSelection> MyProjectiles { get; set; } = new List<UIProjectileSelection>();
    List<InventoryManager.Item> Items { get; set; } = new List<InventoryManager.Item>();
    /// <summary>
    /// This value is kept between refreshes. When the clicked hand holds no arrow or bolt, the
    /// previous value is reused for the inventory query.
    /// </summary>
    ResourcesEnum.WeaponType weaponType;
    #endregion

    #endregion

    #region INIT SETTERS    
    private void OnEnable()
    {
        // Removing the handler before adding it means it is registered only once, even if it was
        // already subscribed.
        InventoryManager.InventoryChanged -= OnInventoryChanged;
        InventoryManager.InventoryChanged += OnInventoryChanged;

        // Refreshes straight away on enable instead of waiting for the next inventory event.
        OnInventoryChanged();
    }

    private void OnDisable()
    {
        InventoryManager.InventoryChanged -= OnInventoryChanged;

        for (int i = 0; i < MyProjectiles.Count; i++)
        {
            if (MyProjectiles[i].gameObject.activeSelf)
            {
                //remove listener
                MyProjectiles[i].gameObject.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
            }
        }

        noProjectileAvailableInfo.SetActive(false);
    }
    
    private void OnInventoryChanged()
    {
        StartCoroutine(WaitAFrame());
    }
    
    IEnumerator WaitAFrame()
    {
        // The refresh runs two frame ends after the trigger. Each event starts its own coroutine,
        // so several quick changes produce several refreshes.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Clearing the listeners first matters: without it, every refresh would stack another
        // ChangedProjectile call on the same buttons.
        ClearItemListAndListener(uICharacterInGameUpdate.ClickedRightHandItem);

        bool isRightArrow = uICharacterInGameUpdate.RightHandItem != null && (uICharacterInGameUpdate.RightHandItem.resourcesItem.IsArrow() || uICharacterInGameUpdate.RightHandItem.resourcesItem.IsBolt());
        bool isLeftArrow = uICharacterInGameUpdate.LeftHandItem != null && (uICharacterInGameUpdate.LeftHandItem.resourcesItem.IsArrow() || uICharacterInGameUpdate.LeftHandItem.resourcesItem.IsBolt());
        
        if(uICharacterInGameUpdate.ClickedRightHandItem)
        {
            uICharacterInGameUpdate.ClickedItem = uICharacterInGameUpdate.RightHandItem ?? null;
        }
        else 
        {
            uICharacterInGameUpdate.ClickedItem = uICharacterInGameUpdate.LeftHandItem ?? null;
        }


        // weaponType only changes when the clicked hand actually holds an arrow or bolt.
        if(uICharacterInGameUpdate.ClickedRightHandItem && isRightArrow) //if right arrow
        {
            weaponType = uICharacterInGameUpdate.RightHandItem.resourcesItem.weaponTypeEnum;
        }
        else if (!uICharacterInGameUpdate.ClickedRightHandItem && isLeftArrow) //else if left arrow
        {
            weaponType = uICharacterInGameUpdate.LeftHandItem.resourcesItem.weaponTypeEnum;
        }


        bool isRanged;
        // An empty result switches to the warning. Any items fill the slots in the order they are
        // returned.
        Items = InventoryManager.Instance.ReturnSelectedInventoryItems(uICharacterInGame.MyPlayer, weaponType, true, out isRanged);
        if (Items.Count == 0) NoProjectileAvailable(); else ProjectilesAvailable();
    }

    private void NoProjectileAvailable()
    {
        noProjectileAvailableInfo.SetActive(true);

        // Slots are only deactivated, not destroyed, so the pool survives for the next refresh.
        for (int i = 0; i < MyProjectiles.Count; i++)
        {
            MyProjectiles[i].gameObject.SetActive(false);
        }
    }

    private void ProjectilesAvailable()
    {
        //if MyProjectiles count is too low, populate the pull for the minimum
        if (MyProjectiles.Count < maxCntProjectileDisplay) 
        {
            // For example, with 4 pooled slots and a maximum of 6, range is 2, so two new
            // templates are created under parentGroupForItems.
            var range = maxCntProjectileDisplay - MyProjectiles.Count;
            for(int i = 0; i < range; i++)
            {
                var obj = Instantiate(projectileQuickSelectTemplate, parentGroupForItems);
                MyProjectiles.Add(obj.GetComponentInChildren<UIProjectileSelection>(true));
            }
        }

        //otherwise add the right items
        for (int i = 0; i < Items.Count; i++)
        {
            if (i >= maxCntProjectileDisplay) { break; } //safeguard

            // The local copy gives each listener its own index. Capturing i directly would leave
            // every button with the loop's final value.
            var cnt = i;

            MyProjectiles[i].gameObject.SetActive(true);
            MyProjectiles[i].MyItem = Items[i];
            MyProjectiles[i].SetItem();
            MyProjectiles[i].name = Items[i].resourcesItem.itemName;
            // ClickedItem is the hand item that this slot's projectile will be swapped with.
            MyProjectiles[i].CurrentItem = uICharacterInGameUpdate.ClickedItem;
            MyProjectiles[i].IsRightHandItemSelected = uICharacterInGameUpdate.ClickedRightHandItem;
            MyProjectiles[i].UICharacterInGame = uICharacterInGame;
            MyProjectiles[i].gameObject.GetComponentInChildren<Button>(true).onClick.AddListener(() => { ChangedProjectile(cnt, uICharacterInGameUpdate.ClickedRightHandItem); });
        }

        //if we reduced inventory or consumables, we need to disable the childs of the MyProjectiles list
        if (Items.Count < MyProjectiles.Count)
        {
            // Active slots past the item count are faded and emptied rather than hidden. For
            // example, 3 items and 6 slots affects slots 3 to 5.
            for(int i = Items.Count; i < MyProjectiles.Count; i++)
            {
                if (MyProjectiles[i].gameObject.activeSelf)
                {
                    //remove listener
                    MyProjectiles[i].gameObject.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
                    MyProjectiles[i].SetSlot(true);
                }
            }
        }
    }

    void ClearItemListAndListener(bool clickedRightHandItem)
    {
        for (int i = 0; i < MyProjectiles.Count; i++)
        {
            //remove listener
            MyProjectiles[i].gameObject.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
            // Every pooled slot, including unused ones, learns which hand is being edited.
            MyProjectiles[i].IsRightHandItemSelected = clickedRightHandItem;
        }

        Items.Clear();
    }
    #endregion

    #region BUTTONS PRESSED
    void ChangedProjectile(int cnt, bool isRighthand)
    {
        // A listener whose index no longer fits the current Items logs a warning and does nothing.
        if (cnt >= Items.Count) { Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "ChangedProjectile() listener has a wrong index value - cnt: " + cnt + " vs Items.Count: " + Items.Count, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, ""); return; }

        UIAudioManager.Instance.PlayInventoryItem();

        // Deactivating the panel runs OnDisable, which unsubscribes from inventory changes and
        // hides the warning.
        gameObject.SetActive(false);
    }
    #endregion
}
