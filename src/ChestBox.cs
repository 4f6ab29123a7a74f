/*
 * Drives a lootable chest: when used, it checks that the player is close and that nothing else is
 * running, resolves a lock through a thief's lock-pick roll or a dragged key, spawns its loot as
 * ground items and swings the lid open, then closes it once the camera moves away. Lock and
 * loot-spawned state are stored per chest _Id in LockedItemManager, restored in GameplayAfterStart
 * and written back whenever they change. GameplayAfterOnEnable starts a coroutine that waits for
 * IsChestRegistered, which is set at the end of GameplayAfterStart, before it handles the
 * treasure-hunter story event. The IsAudioPlaying, ChestIsAnimating and ChestIsOpened flags stop
 * Animate from running again while a sound plays, the lid moves or the chest is open.
 */
using Dravivan.Items;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using static Utils;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class ChestBox : Gameplay
{
    #region Vars

    [TooltipAttribute("When in chest view mode, the items are further away that the default distance. So we need to update it in the TriggerCallParent Script")]
    public float overrideLootInteractionDistance = 6;
    /// <summary>
    /// Camera distance from the chest beyond which CheckPlayerDistance closes an opened chest.
    /// </summary>
    [SerializeField, HeaderAttribute("Camera Chest Properties")] private float maxCameraDistance = 2;

    /// <summary>
    /// World anchor for spawned loot; ReturnRandomItemChestPosition adds a random offset to this
    /// transform's position.
    /// </summary>
    [HeaderAttribute("Chest Reference")]
    [SerializeField] private Transform chestLootPosition;

    /// <summary>
    /// Range of the random X offset, in world units, that is added to chestLootPosition;
    /// Random.Range picks a value inside [x, y], and minMaxZ does the same for Z. With the defaults
    /// an item lands within 0.25 units of the anchor on each axis.
    /// </summary>
    [SerializeField, TooltipAttribute("Random Item spawned inside chest")] private Vector2 minMaxX = new Vector2(-.25f, .25f);
    [SerializeField] private Vector2 minMaxZ = new Vector2(-.25f, .25f);
    /// <summary>
    /// Fixed Y offset added to every spawned item's position, unlike X and Z, which are random.
    /// </summary>
    [SerializeField] private float yOffset = 0.1f;
    /// <summary>
    /// Lock object that GameplayAfterStart shows when the chest is locked and UnlockChest fades
    /// out.
    /// </summary>
    [SerializeField, ConditionalHideAttribute("isLocked", true)] private GameObject visualLock;
    /// <summary>
    /// Effect object that UnlockChest switches on.
    /// </summary>
    [SerializeField, ConditionalHideAttribute("isLocked", true)] private GameObject vfxUnlockEffect;
    /// <summary>
    /// A reduction, not a target scale: SpawnItem multiplies the item's scale by (1 - value), so
    /// 0.5 halves the item.
    /// </summary>
    [SerializeField, TooltipAttribute("The size of the items in the chest")] private float itemsScaledInChest = 0.5f;
    /// <summary>
    /// Used instead of itemsScaledInChest for items that ResourceManager reports as large weapons;
    /// 0.75 leaves them at a quarter of their scale, smaller than ordinary items.
    /// </summary>
    [SerializeField] private float largeWeaponsScaledInChest = 0.75f;

    /// <summary>
    /// Shared by every chest: AnimateChest sets it to this chest when opening and clears it to null
    /// when closing.
    /// </summary>
    private static ChestBox _currentOpenedChest;

    public static ChestBox CurrentOpenedChest
    {
        get { return _currentOpenedChest; }
        set { _currentOpenedChest = value; }
    }

    [HeaderAttribute("Custom Variables")]
    public float animationSpeed = 3.0f; // Adjust the speed of the animation as needed.
    /// <summary>
    /// Target X euler angle of chestTop when open; closing tweens from this value back to 0.
    /// </summary>
    [TooltipAttribute("This is the angle for the lid when the chest is opened.")]
    public float maxOpenedAngle = -45f; // The maximum opened angle of the lid.

    [TooltipAttribute("This is the top part of the chest that is animated.")]
    [SerializeField] private Transform chestTop;

    /// <summary>
    /// Single source found among the children; each PlayAudio call swaps its clip, which cuts off
    /// any clip still playing.
    /// </summary>
    private AudioSource AudioSource { get; set; }

    [HeaderAttribute("Audio")]
    [SerializeField] AudioClip openChest;
    [SerializeField] AudioClip closeChest;
    [SerializeField] AudioClip lockChest;
    [SerializeField] AudioClip useKey;
    [SerializeField] AudioClip breakLock;

    /// <summary>
    /// ChestIsOpened stays true from the end of the open tween until CloseChest finishes, so
    /// Animate ignores calls in between.
    /// </summary>
    private bool ChestIsOpened { get; set; } //Avoid spamming the container interaction
    /// <summary>
    /// True for the whole lid tween in either direction.
    /// </summary>
    private bool ChestIsAnimating { get; set; }
    /// <summary>
    /// Raised by WaitForEndAudio for the length of a played clip; Animate refuses to run while it
    /// is set.
    /// </summary>
    private bool IsAudioPlaying { get; set; }
    /// <summary>
    /// Mirrors the manager's loot-spawned state, so loot is instantiated only once per chest, even
    /// after the state is restored at start.
    /// </summary>
    private bool IsLootSpawned { get; set; }

    #region Shake properties

    /// <summary>
    /// Point the player must stand within 1 unit of for Animate to react.
    /// </summary>
    [SerializeField] private Transform playerPosition;

    private bool Shaking { get; set; } //To not overshake
    /// <summary>
    /// False until GameplayAfterStart finishes registering or restoring this chest;
    /// WaitForChestRegistering polls it.
    /// </summary>
    private bool IsChestRegistered { get; set; }

    /// <summary>
    /// These three values are handed unchanged to Utils.ShakeGameObjectCOR by ShakeGameObject.
    /// </summary>
    [HeaderAttribute("Shake properties")]
    [SerializeField, TooltipAttribute("Reduce the insideUnitSphere value picked from unity when shaking the item")] private float coefAngle = 0.1f; //The amount of shake

    [SerializeField, TooltipAttribute("Lenght of the shake duration")] private float totalShakeDuration = 0.5f;
    [TooltipAttribute("Time when the shake starts reducing")] [SerializeField] private float decreasePoint = 0.1f;

    #endregion Shake properties

    #region Loot

    /// <summary>
    /// Colliders disabled while the chest is open and re-enabled on close; GameplayAfterStart
    /// throws if the list is empty.
    /// </summary>
    [SerializeField] private List<BoxCollider> chestBoxesColliders = new List<BoxCollider>();

    /// <summary>
    /// Main loot source; InstantiateItems falls back to itemsInChest only when GetLootItems returns
    /// an empty list. Its treasure-hunter fields also drive the story event check.
    /// </summary>
    [HeaderAttribute("Chest Loot")]
    [TooltipAttribute("If the scriptable object loot items is empty, we use the list of items in the chest")]
    public LootItemsSO lootItems;

    /// <summary>
    /// GameplayAfterStart logs a warning when this is set while a loot list also has entries.
    /// </summary>
    [SerializeField] private bool shouldLootBeRandom;

    /// <summary>
    /// Fallback loot list; each entry's nbOfItem is the stack size passed to SpawnItem.
    /// </summary>
    [TooltipAttribute("List of items available in the chest"), SerializeField] public List<ResourcesEnum.LootableItems> itemsInChest = new List<ResourcesEnum.LootableItems>();

    /// <summary>
    /// Spawned from WaitForChestRegistering when this chest's treasure-hunter story event is set;
    /// it may be left empty.
    /// </summary>
    [SerializeField, TooltipAttribute("If the loot is a treasure hunter, we can spawn a custom prefab"), HeaderAttribute("Story Spawn Event")]
    private StorySpawnEvent storySpawnEvent;

    #endregion Loot

    #endregion Vars

    #region LifeCycle

    /// <summary>
    /// Caches the AudioSource, searching inactive children too, and starts the coroutine that polls
    /// until GameplayAfterStart sets IsChestRegistered.
    /// </summary>
    public override void GameplayAfterOnEnable()
    {
        base.GameplayAfterOnEnable();
        AudioSource = GetComponentInChildren<AudioSource>(true);
        StartCoroutine(WaitForChestRegistering());
    }

    public override void GameplayAfterStart()
    {
        // Cleared before registering so WaitForChestRegistering keeps waiting until this method
        // reaches its end.
        IsChestRegistered = false;
        base.GameplayAfterStart();

        // PlayAudio plays through AudioSource and the open/close toggles these colliders, so a
        // chest missing either one fails at start rather than on use.
        if (AudioSource == null || chestBoxesColliders.Count < 1)
        {
            throw new MissingComponentException("AudioSource component not found or chestBoxesColliders.Count < 1 !");
        }

        // Only logged; loot spawning reads this transform later.
        if (chestLootPosition == null)
        {
            DebugCustomDisplay(true, gameObject, DebugCode.Error, "No chestLootPosition has been assigned!", DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
        }

        if (shouldLootBeRandom)
        {
            if (lootItems.GetLootItems().Count > 0 || itemsInChest.Count > 0)
            {
                Debug.LogWarning("The shouldLootBeRandom bool is set to true, but there is also a list of items. Count is = " + lootItems.GetLootItems().Count + ". The loot will be randomized!");
            }
        }

        bool isLocked = false, isLootSpawned = false;
        // Looks up this _Id: returns false when the manager has no record, otherwise it fills in
        // the saved lock and loot-spawned state.
        var returnIfContainerExists = LockedItemManager.Instance.ReturnLockedItemStatus(_Id, out isLocked, out isLootSpawned);

        // New chest: stored with its inspector isLocked value and IsLootSpawned false.
        if (returnIfContainerExists == false) //First time register
        {
            RegisterChestToManager(false);
        }

        // Known chest: the saved state overrides the inspector value, so a chest unlocked earlier
        // stays unlocked.
        if (returnIfContainerExists) //Update local list IF it's an already registered chest
        {
            this.isLocked = isLocked;
            IsLootSpawned = isLootSpawned;
        }

        // This is the only place visualLock is switched on; unlocking fades it out rather than
        // toggling it back.
        if (this.isLocked && visualLock != null)
        {
            visualLock.SetActive(true);
        }

        IsChestRegistered = true;
    }

    /// <summary>
    /// Runs after registration, so the manager already holds this _Id. Example: with
    /// nbOfLootItemTreasureHunter at 3 and 3 hunters already looted, the event is flagged for this
    /// chest and, when storySpawnEvent is set, its prefab spawns right away.
    /// </summary>
    private IEnumerator WaitForChestRegistering()
    {
        while (IsChestRegistered == false)
        { yield return null; }

        if (lootItems.isLootItemTreasureHunter)
        {
            //If we are above the required # of treasure hunters looted, we set its event for later
            if (LockedItemManager.Instance.ReturnNbOfTreasureHunterLooted() >= lootItems.nbOfLootItemTreasureHunter)
            {
                LockedItemManager.Instance.SetTreasureHunterLootStoryEvent(_Id);
            }
        }

        //If the loot is set for a story event, we play it
        if (lootItems.isLootItemTreasureHunter && LockedItemManager.Instance.ReturnIfTreasureHunterLootStoryEvent(_Id) && storySpawnEvent != null)
        {
            storySpawnEvent.SpawnStoryPrefab();
        }
    }

    #endregion LifeCycle

    #region Getters

    /// <summary>
    /// Picks a spawn point and the scale reduction for an item. The offset is added in world axes
    /// and is not rotated with chestLootPosition. Example: a roll of (0.1, 0.1, -0.2) around an
    /// anchor at (5, 1, 5) gives (5.1, 1.1, 4.8). A null item gets the ordinary itemsScaledInChest.
    /// </summary>
    public Vector3 ReturnRandomItemChestPosition(ResourcesItem item, out float scalePercentValue)
    {
        var newPosition = new Vector3(Random.Range(minMaxX.x, minMaxX.y), yOffset, Random.Range(minMaxZ.x, minMaxZ.y));

        if (item != null && ResourceManager.Instance.ReturnIsWeaponLarge(item))
        {
            scalePercentValue = largeWeaponsScaledInChest;
        }
        else
        {
            scalePercentValue = itemsScaledInChest;
        }

        return chestLootPosition.position + newPosition;
    }

    #endregion Getters

    /// <summary>
    /// Entry point for using the chest. It returns at once when the player is more than 1 unit from
    /// playerPosition, or when a sound, lid tween or open state is active. A locked chest then
    /// tries the team's thieves and a dragged key; if it stays locked it shakes, plays the lock
    /// sound and stops. Otherwise it spawns loot once, plays the break-lock sequence if a thief
    /// succeeded, opens the lid and starts watching the camera distance.
    /// </summary>
    public override IEnumerator Animate()
    {
        if (Vector3.Distance(playerPosition.position, PlayerMovement.Instance.playerTr.position) > 1f)
        {
            yield break;
        }

        if (IsAudioPlaying)
        {
            yield break;
        }

        if (ChestIsAnimating)
        {
            yield break;
        }

        if (ChestIsOpened)
        {
            yield break;
        }

        bool playerHasBeenChosen = false;
        // The manager splits the team's thieves into players allowed to try now and players who
        // must wait; each eligible one is logged.
        if (isLocked)
        {
            //Get players
            LockedItemManager.Instance.ReturnPlayerWhoCanTryToLockPick(_Id, PlayerManager.Instance.ReturnCharactersInTeamFromClass(Classes.Class.Thief), out var eligiblePlayers, out var playersWhoNeedToWait);
            foreach (var p in eligiblePlayers)
            {
                DebugCustomDisplay(true, gameObject, DebugCode.Informative, "Eligible player:" + p.attributes.currentLevel + " " + p.attributes.name, DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
            }

            //Try to break in if thief appeared
            List<PlayerManager.Player> playersWhoFailed = new List<PlayerManager.Player>();
            // Stays -1 unless PlayerFormulas reports a success, and is read only when
            // playerHasBeenChosen is true.
            int successPlayerIndex = -1;
            if (eligiblePlayers != null && eligiblePlayers.Count > 0)
            {
                playerHasBeenChosen = PlayerFormulas.ReturnIfPlayerUnlockedChest(eligiblePlayers, out playersWhoFailed, out successPlayerIndex);
            }

            //Test if key, otherwise animate
            if (DragHandler.ItemBeingDragged != null)
            {
                // A dragged item whose name matches keyNeeded's string, or an NPC able to unlock,
                // opens the lock; the item is moved and destroyed with UIAudioManager's
                // play-on-destroy sound disabled.
                if (DragHandler.ItemBeingDragged.name == this.keyNeeded.ToString() || ReturnIfNPCCanUnlockGameplay())
                {
                    UIAudioManager.Instance.DisablePlaySoundOnDestroy = true;
                    Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged); //When Using a key
                    DragHandler.ItemBeingDragged = null; //Reset the key
                    isLocked = false;
                    PlayAudio(useKey);

                    //SPAWN LOOT
                    InstantiateItems();
                    // Marked as spawned here so the later unlocked path skips a second
                    // InstantiateItems.
                    IsLootSpawned = true;
                    RegisterChestToManager(lootItems.isLootItemTreasureHunter);

                    // Waits for the key clip's length, then for the break-lock clip's length
                    // inside UnlockChest, before the lid opens.
                    yield return new WaitForSeconds(useKey.length);
                    yield return StartCoroutine(UnlockChest());
                    // Cleared so that a thief success in the same call neither plays the success
                    // bark nor runs UnlockChest again.
                    playerHasBeenChosen = false;
                }
            }

            if (playerHasBeenChosen)
            {
                isLocked = false;
                HintManager.Instance.PlayHintBark(HintManager.HintType.LockPickSuccess, eligiblePlayers[successPlayerIndex].attributes.SpriteImage);
            }
            else if (!playerHasBeenChosen && isLocked)
            {
                // playersWhoFailed is empty when nobody was eligible, so a chest with no thieves
                // and no key just shakes without a bark.
                if (playersWhoFailed.Count > 0)
                {
                    // Random.Range with int bounds excludes the max, so the index is always valid;
                    // the chest is saved as still locked and the failed players are recorded
                    // against it.
                    HintManager.Instance.PlayHintBark(HintManager.HintType.LockPickFailure, playersWhoFailed[Random.Range(0, playersWhoFailed.Count)].attributes.SpriteImage);
                    RegisterChestToManager(false);
                    RegisterFailedPlayerToChest(playersWhoFailed);
                }
            }

            //If it's locked we shake!
            if (isLocked)
            {
                StartCoroutine(ShakeGameObject(gameObject));
                PlayAudio(lockChest);

                //Launch an hint to let the player knows if there's another one to come to the chest (ex: the other player is on cooldown)
                if (playersWhoNeedToWait.Count > 0)
                {
                    // Bark from a random thief who must wait, if there is one.
                    HintManager.Instance.PlayHintBark(HintManager.HintType.LockPickRetryLater, playersWhoNeedToWait[Random.Range(0, playersWhoNeedToWait.Count)].attributes.SpriteImage);
                }

                //Don't open chest if it's locked
                yield break;
            }
        }

        //Else we try to open nomra, unlocalked chest
        if (ChestIsOpened == false && this.isLocked == false)
        {
            //Instantiate Items
            if (!IsLootSpawned)
            {
                IsLootSpawned = true;
                InstantiateItems();
                RegisterChestToManager(lootItems.isLootItemTreasureHunter);

                // Only a thief success reaches here with a lock left to break; the key path has
                // already played UnlockChest.
                if (playerHasBeenChosen)
                {
                    yield return StartCoroutine(UnlockChest());
                }
            }

            //Animate chest
            yield return StartCoroutine(AnimateChest(true));

            // Set only after the tween ends; ChestIsAnimating blocks new calls in the meantime.
            ChestIsOpened = true;
            StartCoroutine(CheckPlayerDistance());
        }

        yield return null;
    }

    private void SetCollidersOnChest(bool areEnabled)
    {
        foreach (var item in chestBoxesColliders)
        {
            item.enabled = areEnabled;
        }
    }

    /// <summary>
    /// Fades the lock, shows the unlock effect when present and returns only after breakLock's
    /// length, so callers wait for the sound before opening.
    /// </summary>
    private IEnumerator UnlockChest()
    {
        if (visualLock != null)
        {
            visualLock.GetComponent<Fade>().FadeOut(true);
        }

        if (vfxUnlockEffect != null)
        {
            vfxUnlockEffect.SetActive(true);
        }

        PlayAudio(breakLock);
        yield return new WaitForSeconds(breakLock.length);
    }

    #region Loot Chests

    /// <summary>
    /// Each loot entry expands through ResourcesEnum.ReturnLootItems into a dictionary whose keys
    /// are item names; every key spawns one ground item with the entry's nbOfItem count, each in
    /// its own coroutine. Example: an entry that maps to two names with nbOfItem 3 spawns two
    /// stacks of three.
    /// </summary>
    private void InstantiateItems()
    {
        List<ResourcesEnum.LootableItems> itemsToSpawn = lootItems.GetLootItems();
        if (itemsToSpawn.Count < 1)
        {
            itemsToSpawn = itemsInChest;
        }

        for (int i = 0; i < itemsToSpawn.Count; i++)
        {
            var lootItemsDict = ResourcesEnum.ReturnLootItems(itemsToSpawn[i]);

            foreach (var item in lootItemsDict)
            {
                StartCoroutine(SpawnItem(item.Key, itemsToSpawn[i].nbOfItem));
            }
        }
    }

    /// <summary>
    /// Creates one ground item: it resolves the item by name, places and shrinks a copy of
    /// itemProjectileContainer, waits for InventoryManager to set it up and fetches the
    /// projectile's GUID. After waiting for the frame to end it reports the drop to
    /// SerializationManager, passing the rotation of the RandomRotation child, or null when there
    /// is none.
    /// </summary>
    private IEnumerator SpawnItem(string itemName, int nbOfItems)
    {
        ResourcesItem resourceItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(itemName);
        
        Vector3 itemPos = ReturnRandomItemChestPosition(resourceItem, out float sizePercentValue);
        GameObject item = Instantiate(AssetsManager.Instance.itemProjectileContainer, itemPos, Quaternion.identity);
        // Example: a starting scale of 1 with value 0.5 gives 0.5; a large weapon with 0.75 gives
        // 0.25.
        item.transform.localScale *= (1f - sizePercentValue);

        yield return StartCoroutine(InventoryManager.Instance.SetItemOnGround(item, resourceItem, nbOfItems));

        var projectile = item.GetComponentInChildren<ProjectileThrow>(true);
        projectile.GetGUID();
        yield return new WaitForEndOfFrame();

        var randomRotationScr = item.GetComponentInChildren<RandomRotation>(true);
        Quaternion? rotation = randomRotationScr != null ? randomRotationScr.transform.rotation : null;

        SerializationManager.Instance.ItemIsDropped(projectile, false, resourceItem, null, rotation);

        yield return null;
    }

    #endregion Loot Chests

    #region Registering

    private void RegisterFailedPlayerToChest(List<PlayerManager.Player> playersWhoFailed)
    {
        LockedItemManager.Instance.AddFailedPlayerToLockedItem(_Id, playersWhoFailed);
    }

    /// <summary>
    /// Writes the current isLocked and IsLootSpawned under _Id; only the loot-spawning paths pass
    /// lootItems' treasure-hunter flag, and the other calls pass false.
    /// </summary>
    private void RegisterChestToManager(bool isTreasureHunterLootFound)
    {
        LockedItemManager.Instance.RegisterLockedItemToManager(_Id, isLocked, IsLootSpawned, isTreasureHunterLootFound);
    }

    #endregion Registering

    #region Shake

    /// <summary>
    /// Shaking blocks a second shake while one runs; this class's only call leaves objectIs2D
    /// false.
    /// </summary>
    private IEnumerator ShakeGameObject(GameObject objectToShake, bool objectIs2D = false)
    {
        if (Shaking)
        {
            yield break;
        }

        Shaking = true;
        yield return StartCoroutine(Utils.ShakeGameObjectCOR(objectToShake, totalShakeDuration, decreasePoint, coefAngle, objectIs2D));
        Shaking = false;
        yield break;
    }

    /// <summary>
    /// Polls each frame while the camera is within maxCameraDistance of the chest and closes the
    /// chest as soon as it is not.
    /// </summary>
    private IEnumerator CheckPlayerDistance()
    {
        while (Utils.IsCameraCloseToDistance(this.transform, maxCameraDistance))
        {
            yield return null;
        }

        StartCoroutine(CloseChest());
    }

    /// <summary>
    /// ChestIsOpened is cleared only after the lid has closed, so Animate cannot reopen the chest
    /// mid-close.
    /// </summary>
    private IEnumerator CloseChest()
    {
        yield return StartCoroutine(AnimateChest(false));
        ChestIsOpened = false;
        yield return null;
    }

    /// <summary>
    /// Opening starts the chest view, disables the colliders, sets this as CurrentOpenedChest and
    /// tweens the lid from its current X to maxOpenedAngle. Closing re-enables the colliders,
    /// clears the static and tweens from maxOpenedAngle to 0. Y and Z are kept in both cases.
    /// </summary>
    private IEnumerator AnimateChest(bool shouldOpen)
    {
        ChestIsAnimating = true;
        Vector3 angleFrom = Vector3.zero;
        Vector3 angleTo = Vector3.zero;

        if (shouldOpen)
        {
            PlayerMovement.Instance.StartChestView();
            SetCollidersOnChest(false);
            CurrentOpenedChest = this;

            //Make the lids "open"
            angleFrom = new Vector3(chestTop.eulerAngles.x, chestTop.eulerAngles.y, chestTop.eulerAngles.z);
            angleTo = new Vector3(maxOpenedAngle, chestTop.eulerAngles.y, chestTop.eulerAngles.z);
            PlayAudio(openChest);
        }
        else
        {
            SetCollidersOnChest(true);
            CurrentOpenedChest = null;

            //Make the lids "close"
            angleTo = new Vector3(0, chestTop.eulerAngles.y, chestTop.eulerAngles.z);
            angleFrom = new Vector3(maxOpenedAngle, chestTop.eulerAngles.y, chestTop.eulerAngles.z);
            PlayAudio(closeChest);
        }

        // Progress goes from 0 to 1 at animationSpeed per second; Lerp clamps t, and the
        // assignment after the loop pins the lid to the exact target.
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * animationSpeed;
            chestTop.eulerAngles = Vector3.Lerp(angleFrom, angleTo, t);
            yield return null;
        }

        chestTop.eulerAngles = angleTo;
        ChestIsAnimating = false;
    }

    #endregion Shake

    #region Audio

    /// <summary>
    /// A missing clip or source is only logged; otherwise the busy flag starts before the clip
    /// replaces whatever the source was playing.
    /// </summary>
    private void PlayAudio(AudioClip clip)
    {
        if (clip == null || AudioSource == null)
        {
            DebugCustomDisplay(true, gameObject, DebugCode.Error, "The audio clip || the AudioSource is null on the chest! " + gameObject.name + " _Id: " + _Id, DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
            return;
        }

        StartCoroutine(WaitForEndAudio(clip));

        AudioSource.clip = clip;
        AudioSource.Play();
    }

    private IEnumerator WaitForEndAudio(AudioClip clip)
    {
        IsAudioPlaying = true;
        yield return new WaitForSeconds(clip.length);
        IsAudioPlaying = false;
    }

    #endregion Audio
}
