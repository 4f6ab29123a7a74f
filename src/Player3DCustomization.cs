/*
 * Drives a modular 3D character model from a player record. It switches between male and female
 * part roots, turns on the child objects whose names match the player's chosen look and equipped
 * armor, spawns weapon prefabs under hand or shield mounts, and sets animator bools from the
 * equipped weapon style. Initialize must run first, because it fills the per-sex lookup of part
 * roots that every later step indexes. MyEditablePlayer must be assigned before
 * RefreshCharacterVisualSetup. A refresh applies sex and look before armor, so armor can hide
 * hair, ears, beard or head after the look has shown them; colors follow through coroutines.
 * Spawned weapons persist between refreshes and are matched by instance name, so only new items
 * are instantiated and dropped ones destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using System;

/// <summary>
/// Unity adds the color customization component alongside this one; Initialize fetches it with
/// GetComponent and WaitForActivation waits on its enabled flag.
/// </summary>
[RequireComponent(typeof(UICharacterColorCustomization))]
public class Player3DCustomization : MonoBehaviour
{
    /// <summary>
    /// Per-sex set of part roots. Single-object fields are parents whose children are the look
    /// variants. The lists group armor category roots so one UpdateItemOnCharacter call can walk
    /// several roots. The four head-cover fields point at the same shared roots for both sexes.
    /// </summary>
    class Character
    {
        public GameObject facialHairs;
        public GameObject heads;
        public GameObject eyeBrows;
        public GameObject eyes;
        public GameObject bodyPaints;

        public GameObject headCoverHairParts;
        public GameObject headCoverNoFacialHairParts;
        public GameObject headCoverNoHairParts;
        public GameObject headHelmetAttachmentParts;

        public List<GameObject> chests = new List<GameObject>();
        public List<GameObject> helmets = new List<GameObject>();        
        public List<GameObject> trousers = new List<GameObject>();
        public List<GameObject> gloves = new List<GameObject>();
        public List<GameObject> boots = new List<GameObject>();
        public List<GameObject> bracers = new List<GameObject>();
        public List<GameObject> shoulders = new List<GameObject>();
    }

    /// <summary>
    /// Set only by SetCharacterSex. Every dictCharacterRef lookup and the sex prefix in
    /// ReturnItemsString depend on it, so it must be updated before armor is applied.
    /// </summary>
    CharacterSex currentCharacterSex;

    /// <summary>
    /// These fragments are spliced into part names by ReturnItemsString. upperSide and lowerSide
    /// are also searched for case-insensitively in UpdateItemOnCharacter to decide when "00"
    /// defaults are shown.
    /// </summary>
    [SerializeField] private string upperSide = "Upper";
    [SerializeField] private string lowerSide = "Lower";
    [SerializeField] private string leftSide = "Left_";
    [SerializeField] private string rightSide = "Right_";

    /// <summary>
    /// Each keyword list is matched as a case-insensitive substring of every built item name. One
    /// hit hides all children of the related root (heads here, then facial hair, ears and hair
    /// below) for that call.
    /// </summary>
    [SerializeField][Header("Conditions List to Hide Body Parts when Special items are selected")]
    private List<string> headKeyWords = new List<string>()
    {
        "Head_No_Element"
    };
    [SerializeField]
    private List<string> beardKeyWords = new List<string>()
    {
        "HeadCoverings_No_FacialHair",
        "Head_No_Element"
    };
    [SerializeField]
    private List<string> earKeyWords = new List<string>()
    {
        "Head_No_Element",
        "HeadCoverings_No_Hair"
    };
    [SerializeField]
    private List<string> hairKeyWords = new List<string>()
    {
        "Head_No_Element",
        "HeadCoverings_No_Hair",
        "HeadCoverings_Base_Hair"
    };

    /// <summary>
    /// modularCharacter and deadCharacterVisual are always set to opposite states by
    /// SetCharacterDeath; either may be left unassigned.
    /// </summary>
    [SerializeField][Header("This is the section that defines the character and different status.")] private GameObject modularCharacter;
    [SerializeField] private GameObject deadCharacterVisual;

    /// <summary>
    /// Shared head-cover roots, copied into both sex entries and walked together with the helmets
    /// root when a helmet is applied or reset.
    /// </summary>
    [SerializeField][Header("This is the section that defines the shared assets.")] private GameObject HeadCoverHairParts;
    [SerializeField] private GameObject HeadCoverNoFacialHairParts;
    [SerializeField] private GameObject HeadCoverNoHairParts;
    [SerializeField] private GameObject HeadHelmetAttachmentParts;

    /// <summary>
    /// Ears and hairs are shared by both sexes and are not in dictCharacterRef; SetCharacterLook
    /// shows them and the ear and hair keywords hide them.
    /// </summary>
    [SerializeField] private GameObject EarsCategory;
    [SerializeField] private GameObject HairsCategory;

    /// <summary>
    /// Roots toggled by SetCharacterSex. The arrays and objects after each root are read into
    /// dictCharacterRef by ReturnAllListsFromCategorySex, and the ContainsKey guards stop that from
    /// running again.
    /// </summary>
    [SerializeField][Header("This is the section that defines the character's parts used for the customization.")]
    private GameObject maleCharacterParts;
    [SerializeField] private GameObject[] maleGloves;
    [SerializeField] private GameObject[] maleBoots;
    [SerializeField] private GameObject[] maleBracers;
    [SerializeField] private GameObject[] maleShoulders;
    [SerializeField] private GameObject maleChests;
    [SerializeField] private GameObject maleTrousers;
    [SerializeField] private GameObject maleHelmets;

    [SerializeField] private GameObject maleFacialHairs;
    [SerializeField] private GameObject maleHeads;
    [SerializeField] private GameObject maleEyeBrows;
    [SerializeField] private GameObject maleEyes;
    [SerializeField] private GameObject maleBodyPaints;

    [SerializeField] private GameObject femaleCharacterParts;
    [SerializeField] private GameObject[] femaleGloves;
    [SerializeField] private GameObject[] femaleBoots;
    [SerializeField] private GameObject[] femaleBracers;
    [SerializeField] private GameObject[] femaleShoulders;
    [SerializeField] private GameObject femaleChests;
    [SerializeField] private GameObject femaleTrousers;
    [SerializeField] private GameObject femaleHelmets;

    [SerializeField] private GameObject femaleFacialHairs;
    [SerializeField] private GameObject femaleHeads;
    [SerializeField] private GameObject femaleEyeBrows;
    [SerializeField] private GameObject femaleEyes;
    [SerializeField] private GameObject femaleBodyPaints;

    /// <summary>
    /// Live weapon instances under the mounts, named itemName plus a hand suffix. The list outlives
    /// each refresh, so equipped weapons are reused instead of re-instantiated.
    /// </summary>
    List<GameObject> currentWeaponsList = new List<GameObject>();
    /// <summary>
    /// Names of instances to keep, rebuilt on every UpdateCharacterWeapons call. Anything in
    /// currentWeaponsList not named here is destroyed.
    /// </summary>
    List<String> weaponsToKeepInList = new List<string>();
    /// <summary>
    /// The suffix comes from the inventory section, not the mount, so the same item held in both
    /// hands gives two distinct instances, e.g. "Axe_LH" and "Axe_RH".
    /// </summary>
    const string suffixLH = "_LH";
    const string suffixRH = "_RH";

    /// <summary>
    /// Mount transforms. InstantiateWeapon picks one per weapon, and the bow, staff, two-hand and
    /// shield rules override the section.
    /// </summary>
    [Tooltip("Attachement for the weapon when holding in left hand")]
    [SerializeField] private GameObject leftHand;
    [SerializeField] [Tooltip("Attachement for the weapon when holding in right hand")] private GameObject rightHand;
    [SerializeField] [Tooltip("Attachement for the shield on the left side")] private GameObject shieldLeft;
    [SerializeField] [Tooltip("Attachement for the shield on the right side")] private GameObject shieldRight;

    /// <summary>
    /// Filled from children in Initialize when unassigned; AnimatorSetBool uses it without a null
    /// check.
    /// </summary>
    [SerializeField] private Animator Animator;

    /// <summary>
    /// One animator bool per style flag. None has no entry, so a None style leaves every listed
    /// bool false before the Idle fallback.
    /// </summary>
    Dictionary<WeaponStyleEquipped, String> inventoryAnimParam = new Dictionary<WeaponStyleEquipped, string>()
    {
        { WeaponStyleEquipped.Crossbow, "IsCrossBow" },
        { WeaponStyleEquipped.Bow, "IsBow" },
        { WeaponStyleEquipped.Shield, "IsShield" },
        { WeaponStyleEquipped.OneHandL, "IsOneHandL" },
        { WeaponStyleEquipped.OneHandR, "IsOneHandR" },
        { WeaponStyleEquipped.DualHands, "IsDualHands" },
        { WeaponStyleEquipped.TwoHands, "IsTwoHands" },
        { WeaponStyleEquipped.Idle, "IsIdle" },
        { WeaponStyleEquipped.Book, "IsBook" },
        { WeaponStyleEquipped.Staff, "IsStaff" },
    };

    /// <summary>
    /// Each style is a separate bit, so several can be combined. For example Shield | OneHandR is
    /// 64 | 2 = 66, which sets both IsShield and IsOneHandR.
    /// </summary>
    [Flags]
    public enum WeaponStyleEquipped { 
        None = 0, 
        OneHandL = 1 << 0 , 
        OneHandR = 1 << 1, 
        DualHands = 1 << 2, 
        TwoHands = 1 << 3, 
        Bow = 1 << 4, 
        Crossbow = 1 << 5, 
        Shield = 1 << 6, 
        Idle = 1 << 7,
        Book = 1 << 8,
        Staff = 1 << 9,
    };

    /// <summary>
    /// Built once per sex by Initialize. Indexing it before that throws, because the key is
    /// missing.
    /// </summary>
    Dictionary<CharacterSex, Character> dictCharacterRef = new Dictionary<CharacterSex, Character>();

    public enum CharacterSex { Male, Female }

    /// <summary>
    /// Player record being shown; read for death state, sex, look choices, colors and inventory.
    /// </summary>
    public PlayerManager.Player MyEditablePlayer { get; set; }
    UICharacterColorCustomization UICharacterColorCustomization { get; set; }

    /// <summary>
    /// Can be called repeatedly: the ContainsKey guards and null checks mean later calls add or
    /// replace nothing.
    /// </summary>
    public void Initialize()
    {
        if (!dictCharacterRef.ContainsKey(CharacterSex.Male)) dictCharacterRef.Add(CharacterSex.Male, ReturnAllListsFromCategorySex(CharacterSex.Male));
        if (!dictCharacterRef.ContainsKey(CharacterSex.Female)) dictCharacterRef.Add(CharacterSex.Female, ReturnAllListsFromCategorySex(CharacterSex.Female));

        if (UICharacterColorCustomization == null) UICharacterColorCustomization = GetComponent<UICharacterColorCustomization>();

        // Passing true includes inactive children, so the animator is found even while the modular
        // model is hidden.
        if(Animator == null) Animator = GetComponentInChildren<Animator>(true);
    }

    /// <summary>
    /// Builds one Character from either the male or the female inspector fields; the head-cover
    /// roots are the same shared objects for both.
    /// </summary>
    Character ReturnAllListsFromCategorySex(CharacterSex sex)
    {
        Character character = new Character();
        character.facialHairs = sex == CharacterSex.Male ? maleFacialHairs: femaleFacialHairs;
        character.eyeBrows = sex == CharacterSex.Male ? maleEyeBrows : femaleEyeBrows;
        character.eyes = sex == CharacterSex.Male ? maleEyes : femaleEyes;
        character.heads = sex == CharacterSex.Male ? maleHeads : femaleHeads;
        character.bodyPaints = sex == CharacterSex.Male ? maleBodyPaints : femaleBodyPaints;

        // Chests, trousers and helmets each have one root per sex, wrapped in a list so every
        // category goes through UpdateItemOnCharacter the same way.
        character.chests.Add(sex == CharacterSex.Male ? maleChests : femaleChests);
        character.trousers.Add(sex == CharacterSex.Male ? maleTrousers : femaleTrousers);
        character.helmets.Add(sex == CharacterSex.Male ? maleHelmets : femaleHelmets);

        character.headHelmetAttachmentParts = HeadHelmetAttachmentParts;
        character.headCoverHairParts = HeadCoverHairParts;
        character.headCoverNoHairParts = HeadCoverNoHairParts;
        character.headCoverNoFacialHairParts = HeadCoverNoFacialHairParts;

        // Each array element is added by reference. An empty array leaves that list empty, and the
        // category loop in UpdateItemOnCharacter then has nothing to visit.
        foreach(var item in sex == CharacterSex.Male ? maleGloves: femaleGloves)
        {
            character.gloves.Add(item.gameObject);
        }
        foreach (var item in sex == CharacterSex.Male ? maleBoots : femaleBoots)
        {
            character.boots.Add(item.gameObject);
        }
        foreach (var item in sex == CharacterSex.Male ? maleBracers : femaleBracers)
        {
            character.bracers.Add(item.gameObject);
        }
        foreach (var item in sex == CharacterSex.Male ? maleShoulders : femaleShoulders)
        {
            character.shoulders.Add(item.gameObject);
        }

        return character;
    }

    /// <summary>
    /// Full visual refresh in a fixed order: death check, then sex and look, then armor, then
    /// weapons and animator. The last two run only when isFromInventory is true.
    /// </summary>
    public void RefreshCharacterVisualSetup(bool isFromInventory)
    {
        if(MyEditablePlayer == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "My MyEditablePlayer is null the first time! so we cancel the customization!"
                , Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // A dead player only swaps the live model for the dead visual; look, armor and weapons
        // keep whatever state they had.
        if (MyEditablePlayer.IsPlayerDead)
        {
            SetCharacterDeath(true);
            return;
        }
        else
        {
            SetCharacterDeath(false);
        }

        // Must come before armor: it sets currentCharacterSex and re-shows the chosen head, hair,
        // ears and beard, which armor keywords may then hide again.
        UpdateCharacterSex();

        UpdateCharacterArmors();

        if (!isFromInventory) return;

        // Returns the combined style flags and fills items; UpdateCharacterWeapons keeps only the
        // entries in hand sections.
        var weaponStyleEquipped = InventoryManager.Instance.ReturnEquippedWeaponStyle(MyEditablePlayer, out List<InventoryManager.Item> items);

        UpdateCharacterWeapons(items);

        AnimatorSetBool(weaponStyleEquipped);
    }

    /// <summary>
    /// Swaps between the live model and the dead visual; a null reference is skipped.
    /// </summary>
    public void SetCharacterDeath(bool isCharacterDead) 
    { 
        if(modularCharacter) modularCharacter.SetActive(!isCharacterDead);
        if (deadCharacterVisual) deadCharacterVisual.SetActive(isCharacterDead);
    }

    /// <summary>
    /// Writes every mapped bool, true where the flag is set. For example, Bow | Shield turns IsBow
    /// and IsShield on and the other eight off. IsIdle is forced on only when no mapped flag
    /// matched.
    /// </summary>
    void AnimatorSetBool(WeaponStyleEquipped weaponStyleEquipped)
    {
        bool newState = false;

        foreach(var item in inventoryAnimParam)
        {
            if (weaponStyleEquipped.HasFlag(item.Key))
            {
                Animator.SetBool(item.Value, true);
                newState = true;
            }
            else
            {
                Animator.SetBool(item.Value, false);
            }
        }

        // For None, the loop has already set IsIdle false; this line turns it back on.
        if (!newState) Animator.SetBool(inventoryAnimParam[WeaponStyleEquipped.Idle], true);
    }

    #region Sex

    /// <summary>
    /// Turns on the sex root and, for each body type, the child whose name matches the player's
    /// choice, then queues its color.
    /// </summary>
    void UpdateCharacterSex()
    {
        SetCharacterSex(MyEditablePlayer.attributes.isCharacterMale);

        // Hair and ears come from shared roots and the rest from the current sex entry, so
        // SetCharacterSex must run first.
        SetCharacterLook(PlayerManager.PlayerBodyType.Hair, HairsCategory);
        SetCharacterLook(PlayerManager.PlayerBodyType.Ears, EarsCategory);

        SetCharacterLook(PlayerManager.PlayerBodyType.Beard, dictCharacterRef[currentCharacterSex].facialHairs);
        SetCharacterLook(PlayerManager.PlayerBodyType.EyeBrows, dictCharacterRef[currentCharacterSex].eyeBrows);
        SetCharacterLook(PlayerManager.PlayerBodyType.Head, dictCharacterRef[currentCharacterSex].heads);
        SetCharacterLook(PlayerManager.PlayerBodyType.BodyPaint, dictCharacterRef[currentCharacterSex].bodyPaints);
        SetCharacterLook(PlayerManager.PlayerBodyType.Eyes, dictCharacterRef[currentCharacterSex].eyes);
    }

    /// <summary>
    /// Syncs spawned weapons with items. Hand items without an instance are spawned, existing ones
    /// are kept, and everything else is removed at the end.
    /// </summary>
    void UpdateCharacterWeapons(List<InventoryManager.Item> items)
    {
        // Cleared first, so only this call's hand items survive UpdateCharacterWeaponList.
        weaponsToKeepInList.Clear();

        for (int i=0; i < items.Count; i++)
        {
            if (items[i].inventorySection == InventoryManager.InventorySection.LeftHand ||
                items[i].inventorySection == InventoryManager.InventorySection.RightHand)
            {
                // Instances are looked up by the same name InstantiateWeapon gives them, itemName
                // plus _LH or _RH.
                string suffix = items[i].inventorySection == InventoryManager.InventorySection.LeftHand ? suffixLH : suffixRH;

                if (!ReturnIfWeaponIsInList(items[i].resourcesItem.itemName + suffix))
                {
                    InstantiateWeapon(items[i],
                                        items[i].inventorySection == InventoryManager.InventorySection.LeftHand, 
                                        items[i].resourcesItem.resourceClass == ResourcesEnum.Class.Shield, 
                                        items[i].resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bow,
                                        items[i].resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Staff,
                                        items[i].resourcesItem.resourceClass == ResourcesEnum.Class.TwoHandWeapon);
                }
                else
                {
                    // A reused torch gets its item, light intensity and layer set again, since its
                    // equipped or possessed state can differ from when it was spawned.
                    if (items[i].resourcesItem.ReturnIfTorchItem())
                    {
                        GameObject weapon = ReturnWeaponInList(items[i].resourcesItem.itemName + suffix);
                        weapon.GetComponentInChildren<Torchelight>(true).TorchItem = items[i].resourcesItem;
                        EnableTorchEffect(items[i], weapon);
                        Utils.SetGameobjectLayer(weapon, true, LayersList.ReturnSelectedLayer(LayersList.LayersLists.CharacterInvRender));
                    }

                    weaponsToKeepInList.Add(items[i].resourcesItem.itemName + suffix);
                }
            }
        }

        // Runs even with no hand items. The keep list is then empty and every spawned weapon is
        // destroyed.
        UpdateCharacterWeaponList();
    }

    /// <summary>
    /// Loads the item's prefab, parents a copy to the chosen mount, names it for later matching and
    /// records it in both weapon lists.
    /// </summary>
    void InstantiateWeapon(InventoryManager.Item item, bool isLeftHand, bool isShield, bool isBow, bool isStaff, bool is2Hands)
    {
        var weaponType = ResourceManager.Instance.ReturnItemType(item.resourcesItem.itemName);
        GameObject weapon = AssetsManager.Instance.ReturnSelectedGameObject(item.resourcesItem.itemName, weaponType.ToString(), AssetsManager.Instance.myMeshItemsAssets);
        // Mount choice depends on statement order. The section sets it first, a bow forces left, a
        // staff or two-hand weapon forces right, and a shield last picks the left or right shield
        // mount. For example, a two-hand weapon in the LeftHand section mounts on rightHand yet is
        // still named with _LH.
        Transform currentHand = isLeftHand ? leftHand.transform : rightHand.transform;

        if (isBow) currentHand = leftHand.transform;
        if (isStaff || is2Hands) currentHand = rightHand.transform;
        if (isShield) currentHand = isLeftHand ? shieldLeft.transform : shieldRight.transform;

        GameObject currentWeapon = Instantiate(weapon, currentHand);
        EnableTorchEffect(item, currentWeapon);

        string suffix = isLeftHand ? suffixLH : suffixRH;
        currentWeapon.name = item.resourcesItem.itemName + suffix;
        currentWeapon.transform.localPosition = Vector3.zero;

        // Rune items pass the icon sprite color to an ItemVFXEffect child, only when such a child
        // exists.
        if (item.resourcesItem.HasRunesAttached())
        {
            ItemVFXEffect itemVFXEffect = currentWeapon.GetComponentInChildren<ItemVFXEffect>();
            if (itemVFXEffect) itemVFXEffect.Inventory3dItemColor = UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(item.resourcesItem);
        }

        // Non-shields are turned 180 degrees around Y relative to the mount; shields keep the
        // prefab's rotation.
        if (!isShield) currentWeapon.transform.localEulerAngles = new Vector3(0, 180, 0);

        Utils.SetGameobjectLayer(currentWeapon, true, LayersList.ReturnSelectedLayer(LayersList.LayersLists.CharacterInvRender));

        // Also added to the keep list, otherwise UpdateCharacterWeaponList would destroy it in the
        // same refresh.
        currentWeaponsList.Add(currentWeapon);
        weaponsToKeepInList.Add(currentWeapon.name);
    }

    /// <summary>
    /// Does nothing for non-torch items. For a torch, equipped gives full intensity, possessed but
    /// not equipped gives half, and neither gives none. The light child is activated only in the
    /// first two cases.
    /// </summary>
    void EnableTorchEffect(InventoryManager.Item item, GameObject torchItem)
    {
        if (item.resourcesItem.ReturnIfTorchItem())
        {
            item.resourcesItem.ReturnTorchStatus(out bool isEquipped, out bool isPossess);
            Torchelight currentTorch = torchItem.GetComponentInChildren<Torchelight>(true);
            currentTorch.TorchItem = item.resourcesItem;

            if (isEquipped || isPossess)
            {
                currentTorch.gameObject.SetActive(true);

                if (isEquipped)
                    currentTorch.UpdateTorchEffectWhenHeld(Torchelight.TorchIntensity.Full, item.resourcesItem, true);
                else if(isPossess)
                    currentTorch.UpdateTorchEffectWhenHeld(Torchelight.TorchIntensity.Half, item.resourcesItem, true);
            }
            else
            {
                currentTorch.UpdateTorchEffectWhenHeld(Torchelight.TorchIntensity.None, item.resourcesItem, true);
            }
        }       
    }

    /// <summary>
    /// Linear name search over spawned instances; stops at the first match.
    /// </summary>
    bool ReturnIfWeaponIsInList(string weaponName)
    {
        for(int j = 0; j < currentWeaponsList.Count; j++)
        {
            if (currentWeaponsList[j].name == weaponName) return true;
        }

        return false;
    }

    /// <summary>
    /// Same search, returning the instance, or null when no name matches.
    /// </summary>
    GameObject ReturnWeaponInList(string weaponName)
    {
        for (int j = 0; j < currentWeaponsList.Count; j++)
        {
            if (currentWeaponsList[j].name == weaponName) return currentWeaponsList[j];
        }

        return null;
    }

    /// <summary>
    /// Destroys every spawned weapon whose name is not in the keep list, then rebuilds the list
    /// without them.
    /// </summary>
    void UpdateCharacterWeaponList()
    {
        List<GameObject> weaponsToDestroy = new List<GameObject>();

        for (int i = 0; i < currentWeaponsList.Count; i++)
        {
            // An empty keep list and a name missing from it lead to the same result: the instance
            // is destroyed.
            if (weaponsToKeepInList.Count > 0)
            {
                if (!weaponsToKeepInList.Contains(currentWeaponsList[i].name))
                {
                    Destroy(currentWeaponsList[i]);
                    weaponsToDestroy.Add(currentWeaponsList[i]);
                }
            }
            else
            {
                Destroy(currentWeaponsList[i]);
                weaponsToDestroy.Add(currentWeaponsList[i]);
            }
        }

        // Unity defers Destroy to the end of the frame, so the destroyed objects are still usable
        // here for Except. Except also drops duplicate entries.
        currentWeaponsList = currentWeaponsList.Except(weaponsToDestroy).ToList();
    }

    #endregion


    #region Armors
    /// <summary>
    /// Applies each armor piece in the inventory to its category roots, then resets each slot that
    /// had no item to its "00" defaults. Shoulders have no slot of their own and follow the chest.
    /// </summary>
    void UpdateCharacterArmors()
    {
        bool isBootsAssigned = false;
        bool isChestAssigned = false;
        bool isHelmetAssigned = false;
        bool isGlovesAssigned = false;
        bool isTrousersAssigned = false;
        bool isBracersAssigned = false;

        // Items in sections with no branch are ignored. If two items share a section, both calls
        // run in inventory order and the later one rewrites the children they share.
        for (int i = 0; i < MyEditablePlayer.inventory.Count; i++)
        {
            //Check if its boots
            if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Boots)
            {
                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), dictCharacterRef[currentCharacterSex].boots, false);

                isBootsAssigned = true;
            }
            //Check if its chest
            else if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Chest)
            {
                //We need to add the shoulder and chest parts for the chest.
                List<GameObject> bodyCategories = new List<GameObject>();
                // The chest item's names are matched against both the chest and shoulder roots in
                // one pass.
                bodyCategories.AddRange(dictCharacterRef[currentCharacterSex].chests);
                bodyCategories.AddRange(dictCharacterRef[currentCharacterSex].shoulders);

                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), bodyCategories, false);
                isChestAssigned = true;
            }
            //Check if its trousers
            else if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Trousers)
            {
                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), dictCharacterRef[currentCharacterSex].trousers, false);
                isTrousersAssigned = true;
            }
            //Check if its helmet
            else if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Helmet)
            {
                //We need to add the head covering parts and helm parts depending of the helmet.
                List<GameObject> helmetCategories = new List<GameObject>();
                // Helmet names are matched against the helmet root plus the shared head-cover
                // roots. Unassigned roots stay null in the list and are skipped with a warning.
                helmetCategories.AddRange(dictCharacterRef[currentCharacterSex].helmets);
                helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverHairParts);
                helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverNoFacialHairParts);
                helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverNoHairParts);
                helmetCategories.Add(dictCharacterRef[currentCharacterSex].headHelmetAttachmentParts);

                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), helmetCategories, false);
                isHelmetAssigned = true;
            }
            //Check if its gloves
            if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Gloves)
            {
                // Gloves and bracers use separate ifs outside the else-if chain; an item has one
                // section, so the outcome is the same.
                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), dictCharacterRef[currentCharacterSex].gloves, false);
                isGlovesAssigned = true;
            }

            //Check if its bracers
            if (MyEditablePlayer.inventory[i].inventorySection == InventoryManager.InventorySection.Bracers)
            {
                UpdateItemOnCharacter(ReturnItemsString(MyEditablePlayer.inventory[i].resourcesItem), dictCharacterRef[currentCharacterSex].bracers, false);
                isBracersAssigned = true;
            }
        }

        //If any of the equipment part are not assigned we then need to update the character back to default value.
        if (!isBootsAssigned) UpdateItemOnCharacter(new List<string>(), dictCharacterRef[currentCharacterSex].boots, true);
        // Reset calls pass no names with isReset true, so only children containing "00" are shown
        // and other "Chr_" children are hidden.
        if (!isChestAssigned)
        {
            List<GameObject> bodyCategories = new List<GameObject>();
            bodyCategories.AddRange(dictCharacterRef[currentCharacterSex].chests);
            bodyCategories.AddRange(dictCharacterRef[currentCharacterSex].shoulders);

            UpdateItemOnCharacter(new List<string>(), bodyCategories, true);
        }
        if (!isGlovesAssigned) UpdateItemOnCharacter(new List<string>(), dictCharacterRef[currentCharacterSex].gloves, true);
        if (!isHelmetAssigned)
        {
            List<GameObject> helmetCategories = new List<GameObject>();
            helmetCategories.AddRange(dictCharacterRef[currentCharacterSex].helmets);
            helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverHairParts);
            helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverNoFacialHairParts);
            helmetCategories.Add(dictCharacterRef[currentCharacterSex].headCoverNoHairParts);
            helmetCategories.Add(dictCharacterRef[currentCharacterSex].headHelmetAttachmentParts);

            UpdateItemOnCharacter(new List<string>(), helmetCategories, true);
        }

        if (!isTrousersAssigned) UpdateItemOnCharacter(new List<string>(), dictCharacterRef[currentCharacterSex].trousers, true);
        if (!isBracersAssigned) UpdateItemOnCharacter(new List<string>(), dictCharacterRef[currentCharacterSex].bracers, true);
    }

    /// <summary>
    /// Builds the child object names an item should activate. With itemCharacterRef "Ref", index
    /// "7", isSexBased true, isLeftRight true and sex Male, index becomes "Male_7" and the names
    /// are "RefRight_Male_7" and "RefLeft_Male_7".
    /// </summary>
    List<String> ReturnItemsString(ResourcesItem item)
    {
        List<String> finalCollection = new List<String>();
        string index = item.isSexBased ? currentCharacterSex.ToString() + "_" + item.itemCharacterIndex : item.itemCharacterIndex;
        string attachmentIndex = item.isAttachmentSexBased ? currentCharacterSex.ToString() + "_" + item.attachmentIndex : item.attachmentIndex;

        //Upper/Lower | LEFT/RIGHT combo check
        if (item.isLower || item.isLeftRight)
        {
            // When isLower is set but isLeftRight is not, both combos are empty and the same name
            // is added twice, which changes nothing for the later Contains checks.
            string upperLower = item.isLower ? lowerSide : "";
            string combo1 = item.isLeftRight ? rightSide : "";
            string combo2 = item.isLeftRight ? leftSide : "";

            finalCollection.Add(item.itemCharacterRef + upperLower + combo1 + index);
            finalCollection.Add(item.itemCharacterRef + upperLower + combo2 + index);
        }
        else
        {
            finalCollection.Add(item.itemCharacterRef + index);
        }

        //If this is a head covering add it here
        if(item.hasAttachment)
        {
            // An attachment gives one plain name. With isAttachmentLeftRight it gives a Left_ name
            // here and a Right_ name below, each using the attachment's own optional sex prefix.
            finalCollection.Add(item.attachmentPrefixName + (item.isAttachmentLeftRight ? leftSide : "") + attachmentIndex);

            if (item.isAttachmentLeftRight)
            {
                finalCollection.Add(item.attachmentPrefixName + rightSide + attachmentIndex);
            }
        }

        return finalCollection;
    }

    /// <summary>
    /// Shows or hides children of each category root by name. itemsName is first scanned for side
    /// and keyword hits, and keyword hits hide whole head-related roots. Each child is then shown
    /// on an exact name match, shown as a "00" default in the cases below, hidden if it is a "Chr_"
    /// asset, and otherwise left as it was with a warning.
    /// </summary>
    void UpdateItemOnCharacter(List<String> itemsName, List<GameObject> category, bool isReset)
    {
        bool hasUpperPart = false;
        bool hasLowerPart = false;
        bool hasHelmet = false;
        bool hasBeard = false;
        bool hasEars = false;
        bool hasHair = false;

        foreach (string item in itemsName)
        {
            // Case-insensitive substring tests, so "RefLower7" counts as a lower part.
            if (item.ToLower().Contains(upperSide.ToLower())) hasUpperPart = true;
            if (item.ToLower().Contains(lowerSide.ToLower())) hasLowerPart = true;

            if (headKeyWords.Any(s => item.ToLower().Contains(s.ToLower()))) hasHelmet = true;
            if (hairKeyWords.Any(s => item.ToLower().Contains(s.ToLower()))) hasHair = true;
            if (beardKeyWords.Any(s => item.ToLower().Contains(s.ToLower()))) hasBeard = true;
            if (earKeyWords.Any(s => item.ToLower().Contains(s.ToLower()))) hasEars = true;
        }

        // These roots stay hidden until the next SetCharacterLook, which is why a refresh applies
        // the look before armor.
        if (hasEars) HideCharacterLook(EarsCategory);
        if (hasHair) HideCharacterLook(HairsCategory);
        if (hasBeard) HideCharacterLook(dictCharacterRef[currentCharacterSex].facialHairs);
        if (hasHelmet) HideCharacterLook(dictCharacterRef[currentCharacterSex].heads);

        for (int i = 0; i < category.Count; i++)
        {    
            // An unassigned root, such as an empty head-cover field, is reported and skipped
            // instead of stopping the loop.
            if (category[i] == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "The category is null for the Character Customization! "+i,
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                continue;
            }

            // An exact name match is checked first, so a listed child is shown even if it contains
            // "00". Outside a reset, "00" children are shown when the names include an upper part,
            // or a lower part without an upper one. If neither appears, they fall through and are
            // hidden when they carry "Chr_".
            for (int j = 0; j < category[i].transform.childCount; j++)
            {
                //If we found the current item we then show it on our character, otherwise we have to hide all the different assets.
                if (itemsName.Contains(category[i].transform.GetChild(j).name))
                {
                    category[i].transform.GetChild(j).gameObject.SetActive(true);
                }
                else if (isReset && category[i].transform.GetChild(j).gameObject.name.Contains("00"))
                {
                    // On reset, every child whose name contains "00" is shown, in every root
                    // passed in.
                    category[i].transform.GetChild(j).gameObject.SetActive(true);
                }
                else if (!isReset && !hasUpperPart && hasLowerPart && category[i].transform.GetChild(j).gameObject.name.Contains("00"))
                {
                    //Since it was not a reset event, but it only contains a lower part we want to display the upper index 00.
                    category[i].transform.GetChild(j).gameObject.SetActive(true);
                }
                else if (!isReset && hasUpperPart && category[i].transform.GetChild(j).gameObject.name.Contains("00"))
                {
                    //Since it was not a reset event, but it only contains a upper part we want to display the lower index 00.
                    category[i].transform.GetChild(j).gameObject.SetActive(true);
                }
                else if(category[i].transform.GetChild(j).gameObject.name.Contains("Chr_"))
                {
                    // Only hide it if it's a character specific asset! (signaled by "Chr_" in the name)
                    category[i].transform.GetChild(j).gameObject.SetActive(false);
                }
                else
                {
                    // Reached only by children that are not listed, not a "00" default in this
                    // case, and lack "Chr_"; their active state is left unchanged.
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "Object has been found on the character and is not part of the default setup:" + category[i].transform.GetChild(j).name,
                        Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                }
            }
        }
    }

    // This function is used to revert back part of the head when a head item is set on the character
    void HideCharacterLook(GameObject parent)
    {
        // Deactivates every child of the root; the root itself stays active.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            parent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    #endregion

    #region Look

    /// <summary>
    /// currentCharacterSex is read back from the male root's own active flag, which SetActive has
    /// just set, so it follows isCharacterMale.
    /// </summary>
    void SetCharacterSex(bool isCharacterMale)
    {
        maleCharacterParts.SetActive(isCharacterMale);
        femaleCharacterParts.SetActive(!isCharacterMale);

        currentCharacterSex = maleCharacterParts.activeSelf ? CharacterSex.Male : CharacterSex.Female;
    }

    /// <summary>
    /// Afterwards, only the children whose name equals the stored item name are active; if none
    /// match, every child is hidden. A null root returns early, so no color is applied for it
    /// either.
    /// </summary>
    void SetCharacterLook(PlayerManager.PlayerBodyType playerBodyType, GameObject parent)
    {
        if (parent == null) return;

        for(int i = 0; i < parent.transform.childCount; i++)
        {
            var child = parent.transform.GetChild(i).gameObject;

            if (MyEditablePlayer.characterCustomization[playerBodyType].itemName == child.name)
            {
                child.SetActive(true);
            }
            else
            {
                child.SetActive(false);
            }
        }

        SetCharacterColor(playerBodyType);
    }

    void SetCharacterColor(PlayerManager.PlayerBodyType playerBodyType)
    {
        // StartCoroutine needs an active object, so nothing is queued while this object is
        // inactive. Body types without a customization entry are skipped.
        if (MyEditablePlayer.characterCustomization.ContainsKey(playerBodyType) && gameObject.activeSelf) StartCoroutine(WaitForActivation(playerBodyType));
    }

    /// <summary>
    /// Polls once per frame until the color component is enabled, then starts its color update for
    /// that body type.
    /// </summary>
    IEnumerator WaitForActivation(PlayerManager.PlayerBodyType playerBodyType)
    {
        while(!UICharacterColorCustomization.enabled) yield return null;

        // The stored color's x, y and z become red, green and blue, with alpha fixed at 1. For
        // example, (0.2, 0.5, 1) becomes Color(0.2, 0.5, 1, 1).
        StartCoroutine(UICharacterColorCustomization.UpdateColorInGame(playerBodyType, new Color(MyEditablePlayer.characterCustomization[playerBodyType].color.x, MyEditablePlayer.characterCustomization[playerBodyType].color.y, MyEditablePlayer.characterCustomization[playerBodyType].color.z, 1)));
    }

    #endregion
}
