/*
 * Builds the rune panel where the player composes a spell from one rune per category, then casts
 * it or inscribes it on an empty scroll. Awake creates every rune button once and groups them by
 * category in dictOfAllRunes. UISpellRuneID buttons call back into UpdateRuneSequence and
 * RevertRuneFromRuneID, which add or remove rune iDs in runeSequence and move CurrentRuneCategory
 * along the inspector order of runeGroupCategory. After each change, DisplayRuneSprite asks
 * SpellsManager which spell the sequence forms and updates the cast button. CastSpell runs a chain
 * of checks before spawning the spell or producing a scroll, and OnEnable clears the sequence each
 * time the panel opens.
 */
using I2.Loc;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static PlayerManager;
using static ResourcesEnum;
using static Traits;
using static UIPanelButtonSwitch;
using TMPro;
using static SteamworksAchievements;

public class UISpellRuneBehavior : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to a spell name to form the item name of an inscribed scroll, so a spell named
    /// X becomes ScrollOfX.
    /// </summary>
    const string scrollPrefix = "ScrollOf";
    /// <summary>
    /// Localization keys for the placeholder text and the cast feedback messages, resolved through
    /// LocalizationManager.GetTranslation.
    /// </summary>
    const string noPowerRunes = "NoPowerRunes";
    const string noRunesAvailable = "NoRunesAvailable";
    const string notEnoughSkill = "NotEnoughSkill";
    const string spellFizzle = "SpellFizzle";
    const string notEnoughMana = "NotEnoughMana";
    const string notEnoughWisdom = "NotEnoughWisdom";

    [Header("Memorized Panel Variables")]
    [SerializeField] GameObject memorizedPanel;

    [Header("Spells Behavior Variable")]
    [SerializeField] GameObject noRuneFoundMessage;
    TextMeshProUGUI noPowerText;

    [SerializeField] GameObject runePrefab;
    [SerializeField] Transform runeGroup;
    [SerializeField][Tooltip("Set the nb of runes per category in the inspector")] List<int> runeGroupQuantitytList;
    /// <summary>
    /// The inspector order of this list is the category order: the first entry is shown at start
    /// and each pick opens the next entry. Stepping back assumes PowerRune is the first entry.
    /// </summary>
    [SerializeField] List<RuneCategory> runeGroupCategory;
    [SerializeField] Button revertRuneButton;
    [SerializeField] Button castSpell;
    [SerializeField] Sprite defaultCastSpellButtonSprite;
    [SerializeField] UICharacterInGame uICharacterInGame;
    [SerializeField] UISpellEffectOnCharacter uISpellEffectOnCharacter;
    [SerializeField] float spellOffset = 1.5f;

    /// <summary>
    /// iDs of the chosen runes, one per category in pick order; its length drives the completed
    /// check, the revert button state and the spell lookup.
    /// </summary>
    [SerializeField] List<int> runeSequence = new List<int>();
    /// <summary>
    /// Category whose runes are currently offered; after a ClassRune pick or a pick in the last
    /// entry it stays on that category instead of advancing.
    /// </summary>
    private RuneType CurrentRuneCategory { get; set; } = RuneType.PowerRune;
    Image SpellResultImage { get; set; }
    [SerializeField] GameObject spellFeedbackGO;
    [SerializeField] TextMeshProUGUI spellFeedbackText;
    UICloseMenu UICloseMenu { get; set; }
    UIToolTip UIToolTip { get; set; }

    /// <summary>
    /// Every instantiated rune grouped by category, filled once in Awake and never rebuilt, so its
    /// key count is the number of distinct categories that IsRuneSequenceCompleted compares
    /// against.
    /// </summary>
    Dictionary<RuneType, List<Runes>> dictOfAllRunes = new Dictionary<RuneType, List<Runes>>();

    /// <summary>
    /// Per-button record: iD is the rune's index within its category, and isSelected marks the rune
    /// chosen for the current sequence.
    /// </summary>
    public class Runes
    {
        public GameObject runeGO;
        public int iD;
        public bool isSelected;
        public UISpellRuneID uISpellRuneID;
    }

    [Serializable]
    public class RuneCategory
    {
        public int nbOfRunes;
        public RuneType runeType;
    }

    /// <summary>
    /// Creates nbOfRunes buttons per category and names each by type plus index, such as PowerRune0
    /// and PowerRune1; PlayerManager checks learnt runes by this name, and UISpellRuneID builds the
    /// same string to load sprites.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < runeGroupCategory.Count; i++)
        {
            for (int j = 0; j < runeGroupCategory[i].nbOfRunes; j++)
            {
                GameObject currentRune = Instantiate(runePrefab, runeGroup);
                currentRune.name = runeGroupCategory[i].runeType + j.ToString();
                UISpellRuneID uISpellRuneID = currentRune.GetComponent<UISpellRuneID>();
                uISpellRuneID.SetRuneInfo(runeGroupCategory[i].runeType, j, this);
                if (!dictOfAllRunes.ContainsKey(runeGroupCategory[i].runeType))
                {
                    dictOfAllRunes.Add(runeGroupCategory[i].runeType, new List<Runes>());
                    dictOfAllRunes[runeGroupCategory[i].runeType].Add(new Runes { iD = j, runeGO = currentRune, isSelected = false, uISpellRuneID = uISpellRuneID });
                }
                else
                {
                    dictOfAllRunes[runeGroupCategory[i].runeType].Add(new Runes { iD = j, runeGO = currentRune, isSelected = false, uISpellRuneID = uISpellRuneID});
                }

                // Only the first category starts visible, and within it only the runes the player
                // has learnt.
                if (i > 0)
                {
                    currentRune.SetActive(false);
                }
                else if(!PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(currentRune.name))
                {
                    currentRune.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Components are looked up on the first enable and cached for later ones.
    /// </summary>
    private void OnEnable()
    {
        if(SpellResultImage == null)
        {
            SpellResultImage = castSpell.GetComponent<Image>();
        }

        if(UIToolTip == null)
        {
            UIToolTip = castSpell.GetComponentInChildren<UIToolTip>();
        }

        if(noPowerText == null)
        {
            noPowerText = noRuneFoundMessage.GetComponentInChildren<TextMeshProUGUI>(true);
        }

        if (UICloseMenu == null)
        {
            UICloseMenu = GetComponentInChildren<UICloseMenu>(true);
        }

        if(spellFeedbackText == null)
        {
            spellFeedbackText = spellFeedbackGO.GetComponentInChildren<TextMeshProUGUI>(true);
        }

        // Revert starts disabled because the sequence is cleared below; the listener added here is
        // removed again in OnDisable.
        revertRuneButton.interactable = false;

        revertRuneButton.onClick.AddListener(() =>
        {
            RevertLastRune();
        });

        // Removing each handler before adding it keeps at most one registration of each.
        PlayerManager.RuneIsConsummed -= UpdateRuneVisibility;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
        PlayerManager.RuneIsConsummed += UpdateRuneVisibility;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
        // Every opening of the panel starts from an empty sequence with the default cast sprite.
        SetUpMessage();
        ResetRuneSequence();
        DisplayRuneSprite();
    }

    private void OnDisable()
    {
        revertRuneButton.onClick.RemoveAllListeners();
        PlayerManager.RuneIsConsummed -= UpdateRuneVisibility;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
    }

    /// <summary>
    /// Closes this panel when the character it shows dies; deaths of other characters are ignored.
    /// </summary>
    private void PlayerIsDead(Player player, bool isDead)
    {
        if (uICharacterInGame.MyPlayer._Id != player._Id)
            return;
        
        if (isDead)
        {
            UICloseMenu.ButtonClicked();
        }
    }

    /// <summary>
    /// Picks the placeholder text: no runes at all, or runes but no power runes. Once power runes
    /// exist the placeholder is hidden, since only power runes are offered at the start of a
    /// sequence.
    /// </summary>
    void SetUpMessage()
    {
        if (!PlayerManager.Instance.ReturnIfPlayerFoundRunes())
        {
            noPowerText.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationManager.GetTranslation(noRunesAvailable);
        }
        else if (!PlayerManager.Instance.ReturnIfPlayerFoundPowerRunes())
        {
            noPowerText.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationManager.GetTranslation(noPowerRunes);
        }
        else
        {
            noRuneFoundMessage.SetActive(false);
        }
    }


    /// <summary>
    /// Runs when a rune is consumed, which can happen while the panel is closed; it only reveals
    /// newly learnt runes of the offered category and never hides any.
    /// </summary>
    void UpdateRuneVisibility()
    {
        if (noRuneFoundMessage.activeInHierarchy)
        {
            SetUpMessage();
        }

        // Stop the script if this object is inactive, so only update the UI runes when visible
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        foreach (KeyValuePair<RuneType, List<Runes>> pair in dictOfAllRunes)
        {

            // No new runes are offered once the sequence length reaches the number of RuneType
            // names.
            if (pair.Key == CurrentRuneCategory && (runeSequence.Count < Enum.GetNames(typeof(RuneType)).Length))
            {
                for (int j = 0; j < pair.Value.Count; j++)
                {
                    if (PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(pair.Value[j].runeGO.name))
                    {
                        pair.Value[j].runeGO.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores a memorized sequence: sequence[i] is the index of the rune to pick in the i-th
    /// category of the dictionary's enumeration order, so {2, 0} picks rune 2 of the first category
    /// and rune 0 of the second. Each pick goes through UpdateRuneSequence as a click would, and
    /// the loop stops when the array runs out.
    /// </summary>
    public void UpdateRuneSequenceFromMemorizedSlot(int[] sequence)
    {
        ResetRuneSequence();
        var i = 0;
        foreach (KeyValuePair<RuneType, List<Runes>> pair in dictOfAllRunes)
        {
            if(i >= sequence.Length)
            {
                return;
            }

            for (int j = 0; j < pair.Value.Count; j++)
            {
                
                // The match is on list position; an index with no matching rune leaves that
                // category unpicked but still uses up its array entry.
                if( j ==  sequence[i])
                {
                    UpdateRuneSequence(pair.Key, pair.Value[j].runeGO);
                    pair.Value[j].uISpellRuneID.SetRuneSpriteGlow();
                    break;
                }
            }

            i++;
        }
    }

    /// <summary>
    /// Returns the panel to its starting state: learnt power runes shown, every other category
    /// hidden, all glows and selections cleared, casting disabled and the sequence emptied. The
    /// revert button is left as it is.
    /// </summary>
    private void ResetRuneSequence()
    {
        foreach (KeyValuePair<RuneType, List<Runes>> pair in dictOfAllRunes)
        {
            foreach (Runes runes in pair.Value)
            {
                if (pair.Key == RuneType.PowerRune)
                {
                    if (PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(runes.runeGO.name))
                    {
                        runes.runeGO.SetActive(true);
                    }
                    else
                    {
                        runes.runeGO.SetActive(false);
                    }
                }
                else
                {
                    runes.runeGO.SetActive(false);
                }

                runes.isSelected = false;
                runes.uISpellRuneID.ResetRuneSprite();
            }
        }

        // Set it to the first category
        CurrentRuneCategory = RuneType.PowerRune;
        castSpell.interactable = false;
        runeSequence.Clear();
    }

    /// <summary>
    /// Appends the clicked rune's iD and opens the next category. With runeGroupCategory ordered
    /// [PowerRune, ..., ClassRune], a PowerRune click moves CurrentRuneCategory to the second
    /// entry. A ClassRune click, or a click in the last entry, leaves it on the clicked category,
    /// so no further category opens.
    /// </summary>
    public void UpdateRuneSequence(RuneType runeCategory, GameObject go)
    {
        CurrentRuneCategory = runeCategory;
        castSpell.interactable = true;

        // We don't need to show the ClassRune, next temporary class will be the next resulting ClassRune
        if (runeCategory != RuneType.ClassRune)
        { 
            for (int i = 0 ; i < runeGroupCategory.Count; i++)
            {
                if (runeGroupCategory[i].runeType == runeCategory)
                {
                    // Check that the next category won't be out of scope
                    if (i + 1 < runeGroupCategory.Count)
                    {
                        CurrentRuneCategory = runeGroupCategory[i+1].runeType;
                    }
                }
            }
        }
            
        if (!revertRuneButton.interactable)
        {
            revertRuneButton.interactable = true;
        }

        // Each category falls into one case. In the clicked one, the chosen rune is recorded and
        // its siblings are hidden. The newly offered one shows its learnt runes. Any other hides
        // every rune not already selected, which keeps earlier picks visible.
        foreach (KeyValuePair<RuneType, List<Runes>> pair in dictOfAllRunes)
        {
            if(pair.Key == runeCategory)
            {
                foreach (Runes runes in pair.Value)
                {
                    if (runes.runeGO == go)
                    {
                        runeSequence.Add(runes.iD);
                        runes.isSelected = true;
                    }
                    else
                    {
                        runes.runeGO.SetActive(false);

                    }
                }
            }
            else if (pair.Key == CurrentRuneCategory)
            {
                foreach (Runes runes in pair.Value)
                {
                    if (PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(runes.runeGO.name))
                    {
                        runes.runeGO.SetActive(true);
                    }
                    else
                    {
                        runes.runeGO.SetActive(false);

                    }
                }
            }
            else
            {
                foreach (Runes runes in pair.Value)
                {
                    if (!runes.isSelected)
                    {
                        runes.runeGO.SetActive(false);
                    }
                }
            }
        }

        DisplayRuneSprite();
    }

    /// <summary>
    /// Shows the icon of the spell the current runes form, but only for a spell the player has
    /// already learnt. An empty sequence, no match or an unlearnt spell all show the default sprite
    /// with the tooltip disabled. When a learnt spell matches, the cast button object is renamed to
    /// the spell name.
    /// </summary>
    private void DisplayRuneSprite()
    {
        UIToolTip.enabled = false;

        if (!ReturnSpellSequence(out int[] spellSequence))
        {
            SetSpellSprite(defaultCastSpellButtonSprite);
            return;
        }

        Spells spell = SpellsManager.Instance.ReturnSpellCasted(uICharacterInGame.MyPlayer, spellSequence);

        if (spell != null)
        {
            if (SpellsManager.Instance.ReturnIfSpellIsLearnt(spell.spellName, uICharacterInGame.MyPlayer))
            {
                SetSpellSprite(SpellsManager.Instance.ReturnSpellSprite(spell.spellName));
                castSpell.name = spell.spellName;
                UIToolTip.enabled = true;
                return;
            }
        }

        SetSpellSprite(defaultCastSpellButtonSprite);
    }

    /// <summary>
    /// Any non-default sprite raises the MemorizeSpellButton tutorial event, each time it is set.
    /// </summary>
    private void SetSpellSprite(Sprite sprite)
    {
        if (sprite != defaultCastSpellButtonSprite)
        {
            TutorialManager.Instance.TriggerTutorialEvent(new List<TutorialManager.TutorialSection> { TutorialManager.TutorialSection.MemorizeSpellButton });
        }

        SpellResultImage.sprite = sprite;
    }

    public Player ReturnCurrentSelectedPlayer()
    {
        return uICharacterInGame.MyPlayer;
    }

    /// <summary>
    /// Called when a glowing rune is clicked, and only the most recent pick may be reverted. While
    /// the sequence is incomplete, CurrentRuneCategory already points to the next offered category,
    /// so the last pick lies one step back; once complete, it stays on the last pick. After
    /// choosing only a power rune, the step back from the second category is PowerRune, so clicking
    /// that power rune reverts it.
    /// </summary>
    public void RevertRuneFromRuneID(RuneType runeCategoryClicked)
    {
        // If there's more than one rune in the rune list, we can only revert to the previous category
        if((IsRuneSequenceCompleted() ? CurrentRuneCategory : ReturnPreviousCategory(CurrentRuneCategory)) != runeCategoryClicked)
        {
            return;
        }

        RevertLastRune();
    }

    /// <summary>
    /// Undoes the last pick and needs a non-empty sequence; the revert button disables itself when
    /// the count reaches zero. ClassRune selections are always cleared first.
    /// </summary>
    void RevertLastRune()
    {
        ResetCurrentClassCategory(RuneType.ClassRune);
        // For a complete sequence, the current category is the last pick, so its learnt runes are
        // shown again for a new choice. For an incomplete one, the offered category is hidden,
        // then CurrentRuneCategory steps back, and that category's pick is cleared and its runes
        // shown again.
        SetRunesCategoryVisibility(CurrentRuneCategory, !IsRuneSequenceCompleted());

        if (!IsRuneSequenceCompleted())
        {
            SetPreviousCategory(CurrentRuneCategory);
            ResetCurrentClassCategory(CurrentRuneCategory);
            SetRunesCategoryVisibility(CurrentRuneCategory, false);
        }

        runeSequence.RemoveAt(runeSequence.Count - 1);

        // If this is the last rune, deactivate the buttons
        if (runeSequence.Count < 1)
        {
            revertRuneButton.interactable = false;
            castSpell.interactable = false;
        }


        DisplayRuneSprite();
    }

    /// <summary>
    /// Moves CurrentRuneCategory to the entry before currentCategory in runeGroupCategory and
    /// leaves PowerRune unchanged. A non-PowerRune category at index 0 would read index -1, so
    /// PowerRune must be the first entry.
    /// </summary>
    void SetPreviousCategory(RuneType currentCategory)
    {
        if (currentCategory != RuneType.PowerRune)
        {
            for (int i = 0;  i < runeGroupCategory.Count; i++)
            {
                if (runeGroupCategory[i].runeType == currentCategory)
                {
                    if (DebugPrintManager.Instance.enableSpellsDebug)
                    {
                        Utils.DebugCustomDisplay(true, null,  Utils.DebugCode.Spells, "We set the CurrentRuneCategory to the new value: " + CurrentRuneCategory.ToString() + " = " + runeGroupCategory[i - 1].runeType.ToString());
                    }
                    CurrentRuneCategory = runeGroupCategory[i - 1].runeType;
                }
            }
        }        
    }

    /// <summary>
    /// Same lookup as SetPreviousCategory but without changing state; PowerRune, or a category
    /// missing from the list, yields PowerRune.
    /// </summary>
    RuneType ReturnPreviousCategory(RuneType currentCategory)
    {
        if (currentCategory != RuneType.PowerRune)
        {
            for (int i = 0; i < runeGroupCategory.Count; i++)
            {
                if (runeGroupCategory[i].runeType == currentCategory)
                {
                    if (DebugPrintManager.Instance.enableSpellsDebug)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "We set the CurrentRuneCategory to the new value: " + CurrentRuneCategory.ToString() + " = " + runeGroupCategory[i - 1].runeType.ToString());
                    }
                    return runeGroupCategory[i - 1].runeType;
                }
            }
        }

        return RuneType.PowerRune;
    }

    /// <summary>
    /// With isHidden true, the category's runes are hidden unless the offered category is
    /// PowerRune; with false, exactly the learnt runes are shown. The PowerRune test reads
    /// CurrentRuneCategory, not the runeType argument.
    /// </summary>
    void SetRunesCategoryVisibility(RuneType runeType, bool isHidden)
    {
        foreach (Runes runes in dictOfAllRunes[runeType])
        {
            if (isHidden)
            {
                // The first category of runes is always displayed
                if (CurrentRuneCategory != RuneType.PowerRune)
                {
                    runes.runeGO.SetActive(false);
                }
            }
            else
            {
                if (PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(runes.runeGO.name))
                {
                    runes.runeGO.SetActive(true);
                }
                else
                {
                    runes.runeGO.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Clears the glow and the selection flag of every rune in the given category without changing
    /// visibility.
    /// </summary>
    void ResetCurrentClassCategory(RuneType runeType)
    {
        foreach (Runes runes in dictOfAllRunes[runeType])
        {
            runes.uISpellRuneID.ResetRuneSprite();
            runes.isSelected = false;
        }
    }

    /// <summary>
    /// Complete means one pick per category in dictOfAllRunes; with three categories, a length of 3
    /// is complete.
    /// </summary>
    bool IsRuneSequenceCompleted()
    {
        return runeSequence.Count >= dictOfAllRunes.Count;
    }

    /// <summary>
    /// Guards run in order and the first failure stops the cast. Resting only plays a forbidden
    /// sound, water fizzles, and an empty sequence does nothing. Then come the scroll skill, mana,
    /// minimum skill and Inattentive trait checks. Fizzles and skill failures call
    /// UpdateManaOnFizzle before showing their message; the mana failure does not.
    /// </summary>
    public void CastSpell()
    {
        // Player can't cast spell while resting
        if (PlayerMovement.Instance.IsTeamResting)
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }


        // If the player is in water, displays fizzle message and stop casting spell
        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            DisplayFizzleMessage();
            return;
        }

        // The player can't cast a spell without runes
        if (runeSequence.Count < 1)
        {
            return;
        }

        // Display the fizzle message if noy able to extract spell sequence
        if (!ReturnSpellSequence(out int[] currentSequence))
        {
            DisplayFizzleMessage();
            return;
        }

        Spells spell = SpellsManager.Instance.ReturnSpellCasted(uICharacterInGame.MyPlayer, currentSequence);

        if (spell != null)
        {
            // The matched spell is replaced by the serialized definition found under its name,
            // which the later checks and the scroll use.
            spell = SpellsManager.Instance.ReturnSerializedSpell(spell.spellName);
        }

        bool hasEmptyScroll = false;
        // The right hand is checked only when the left hand is empty, so any item in the left hand
        // decides whether an empty scroll is held.
        ResourcesItem currentItem = InventoryManager.Instance.ReturnItemFromHandPosition(uICharacterInGame.MyPlayer, InventoryManager.InventorySection.LeftHand);
        InventoryManager.InventorySection currentHandSection = InventoryManager.InventorySection.LeftHand;

        // Left hand is empty, checking right hand
        if (currentItem == null)
        {
            currentItem = InventoryManager.Instance.ReturnItemFromHandPosition(uICharacterInGame.MyPlayer, InventoryManager.InventorySection.RightHand);
            currentHandSection = InventoryManager.InventorySection.RightHand;
        }
        

        if (currentItem != null)
        {
            if (currentItem.itemTypeEnum == ItemType.Refined)
            {
                if (currentItem.itemName == RefinedType.ScrollEmpty.ToString())
                {
                    hasEmptyScroll = true;
                }
            }
        }

        if (spell != null)
        {
            if (hasEmptyScroll)
            {
                // The scroll mana multiplier is applied before the inscription and mana checks, so
                // both see the raised cost.
                spell.baseManaCost *= PlayerFormulas.spellOnScrollManaCost;
                if (!SkillsManager.instance.ReturnIfScrollCanBeInscribed(uICharacterInGame.MyPlayer, spell))
                {
                    DisplayNotEnoughSkillPoints();
                    return;
                }
            }

            // Check if mana available and if compute damage result spell is casted 
            if (!PlayerFormulas.ReturnSpellCostAndDmg(uICharacterInGame.MyPlayer, spell))
            {
                StartCoroutine(DisplayFeedBackMessage(notEnoughMana));
                return;
            }

            if (!SkillsManager.instance.ReturnIfPlayerReachedMinimumSkillForSpell(uICharacterInGame.MyPlayer, spell))
            {
                DisplayNotEnoughSkillPoints();
                return;
            }

            // The trait roll comes after the mana check and reports failure through
            // DisplayFizzleMessage.
            if (CheckTraitForFailure())
                return;

            // Checks if it's the first time the character has learnt this spell
            if (!SpellsManager.Instance.ReturnIfSpellIsLearnt(spell.spellName, uICharacterInGame.MyPlayer))
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NewSpellFound);
                SpellsManager.Instance.AddSpellToFoundList(spell.spellName, uICharacterInGame.MyPlayer);
                UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.foundSpell);
                // Refreshes the cast button now that the spell counts as learnt, since
                // DisplayRuneSprite only shows learnt spells.
                DisplayRuneSprite();
            }

            // A held empty scroll turns the cast into crafting: one item leaves that hand and a
            // ScrollOf item carrying the spell goes to the backpack. Nothing is spawned and no
            // achievement is updated.
            if (hasEmptyScroll)
            {
                InventoryManager.Instance.RemoveItemFromHand(currentHandSection, uICharacterInGame.MyPlayer, 1);

                // Add the new inscribed scroll
                ResourcesItem newItem = ResourceManager.Instance.ReturnItemInstance(scrollPrefix + spell.spellName);
                newItem.castedSpellOnScroll = spell;
                InventoryManager.Instance.UpdateInventory(newItem, 1, InventoryManager.InventorySection.BackPack);
                ResourceInProgress.instance.ItemIsCraftedDisplayUIMessage(scrollPrefix + spell.spellName, 1);
            }
            if (!hasEmptyScroll)
            {
                InstantiateSpell(spell);
                SteamworksAchievements.Instance.UpdateAchievement(AchievementEnums.SpellCast01);
            }

            // The cooldown display runs for both the scroll path and the cast path.
            StartCoroutine(CoolDownSpell(spell));
        }
        else
        {
            DisplayFizzleMessage();
        }
    }

    /// <summary>
    /// Spawns the spell prefab in front of the player and applies its buff or heal. With
    /// spellOffset 1.5 and offsetSpellSpawnUp 1, a player at the origin facing +z spawns it at (0,
    /// 1, 1.5). It can be called with no spell and only a name; the serialized spell is then loaded
    /// and its power updated with a null player.
    /// </summary>
    public void InstantiateSpell(Spells spell, string spellName = "")
    {
        Vector3 spawnPosition = PlayerMovement.Instance.playerTr.position +
            PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * spellOffset +
            Vector3.up * PlayerMovement.Instance.offsetSpellSpawnUp;

        string currentSpellName = (spell != null) && !string.IsNullOrEmpty(spell.spellName) ? spell.spellName : spellName;

        GameObject spellPrefab = AssetsManager.Instance.ReturnSelectedGameObject(currentSpellName, AssetsManager.Instance.mySpellsAssets);

        // A missing prefab logs an error and returns before the trait effect, so nothing else
        // happens.
        if (spellPrefab)
        {
            // The projectile component is searched in children, including inactive ones, and may
            // be absent; the buff and heal steps below run either way.
            var spellObject = Instantiate(spellPrefab, spawnPosition, PlayerMovement.Instance.playerTr.rotation).GetComponentInChildren<ProjectileOwner>(true);

            if (spell == null || string.IsNullOrEmpty(spell.spellName))
            {
                spell = SpellsManager.Instance.ReturnSerializedSpell(spellName);
                PlayerFormulas.UpdateSpellPower(null, spell);
            }

            if (spellObject)
            {
                spellObject.IsMagicalProjectile = true;
                spellObject.MySpell = spell;
                spellObject.Player = uICharacterInGame.MyPlayer;
            }

            // Buffs go to this character's effect panel or, for group spells, through
            // SpellsManager to all players. Non-buff Heal spells restore buffBonus health to this
            // character or to the whole group, and other non-buff spells rely on the projectile
            // alone.
            if (spell.hasBuff)
            {
                if (!spell.affectGroup)
                    uISpellEffectOnCharacter.AddSpellToBuff(spell);
                else
                    SpellsManager.Instance.BuffPlayers(spell);
            }
            else
            {
                if (spell.spellTypeEnum == SpellType.Heal)
                {
                    if (spell.affectGroup)
                    {
                        PlayerFormulas.UpdateAllPlayersHealth(spell.buffBonus, false, true);
                    }
                    else
                    {
                        PlayerFormulas.UpdatePlayerHealth(uICharacterInGame.MyPlayer, spell.buffBonus);
                    }
                }
            }
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No spell found in the database! Spell has no valid name or no name was set!");
            return;
        }

        TraitsManager.instance.TriggerFlatulenceEffect(TraitsManager.FlatulenceEffect.MagicalCombat);
    }

    /// <summary>
    /// Random.Range with integer bounds returns 0 to 99, so the &lt;= test fails the spell on
    /// values[0] + 1 of 100 rolls; a value of 10 gives an 11 percent chance. values is read only
    /// when the trait is present.
    /// </summary>
    public bool CheckTraitForFailure()
    {
        // Check if player has inattention trait, if so the spell may fail
        if (TraitsManager.instance.ReturnPlayerTrait(uICharacterInGame.MyPlayer, out int[] values, TraitsClass.Inattentive) && UnityEngine.Random.Range(0, 100) <= values[0])
        {
            DisplayFizzleMessage();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both failure displays charge the fizzle mana through UpdateManaOnFizzle before showing their
    /// message.
    /// </summary>
    void DisplayNotEnoughSkillPoints()
    {
        PlayerFormulas.UpdateManaOnFizzle(uICharacterInGame.MyPlayer);
        StartCoroutine(DisplayFeedBackMessage(notEnoughSkill));
    }

    void DisplayFizzleMessage()
    {
        PlayerFormulas.UpdateManaOnFizzle(uICharacterInGame.MyPlayer);
        StartCoroutine(DisplayFeedBackMessage(spellFizzle));
    }

    /// <summary>
    /// Shows a translated message for one second and plays the no-mana clip for any message;
    /// isNotEnoughWisdom replaces the key. CoolDownSpell uses the same panel, so whichever
    /// coroutine ends first hides it.
    /// </summary>
    public IEnumerator DisplayFeedBackMessage(string message, bool isNotEnoughWisdom = false)
    {
        if (isNotEnoughWisdom)
        {
            message = notEnoughWisdom;
        }

        spellFeedbackGO.SetActive(true);

        spellFeedbackText.text = LocalizationManager.GetTranslation(message);

        PlayAudio();
        yield return new WaitForSeconds(1);

        spellFeedbackGO.SetActive(false);
        yield return null;
    }

    void PlayAudio()
    {
        UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.noMoreMana);
    }

    /// <summary>
    /// Shows an empty feedback panel for the spell's cooldown. A SpeedCasting bonus of 0 keeps the
    /// full time; any other bonus scales it by bonus/100, so coolDown 4 with bonus 50 waits 2
    /// seconds.
    /// </summary>
    IEnumerator CoolDownSpell(Spells spell)
    {
        spellFeedbackGO.SetActive(true);
        spellFeedbackText.text = "";

        var haveMagicKnowledgeBonus = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.SpeedCasting, uICharacterInGame.MyPlayer );

        float bonus = haveMagicKnowledgeBonus == 0 ? 1 : haveMagicKnowledgeBonus / 100f;

        yield return new WaitForSeconds(spell.coolDown * bonus);
        spellFeedbackGO.SetActive(false);
    }

    /// <summary>
    /// Copies runeSequence into a new array and returns false only when no rune is chosen.
    /// </summary>
    public bool ReturnSpellSequence(out int[] newList)
    {
        List<int> templist = new List<int>();

        for (int i = 0; i < runeSequence.Count; i++)
        {
            templist.Add(runeSequence[i]);
        }

        newList = templist.ToArray();

        return newList.Length != 0;
    }
}
