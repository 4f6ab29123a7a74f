/*
 * Builds the spells panel's category headers once, then shows or hides each header and its spacer
 * depending on whether the player is a spell caster and whether that category is learnt.
 * EnableCanvas subscribes to spell-found, character-selection and panel-change events, creates the
 * headers if they don't exist yet, and then refreshes visibility. DisableCanvas removes those
 * subscriptions. Headers and spacers are kept in two dictionaries keyed by the combined flag value
 * passed to SpawnCategory. ResetSpellsOnReload destroys them and clears the creation flag, so the
 * next EnableCanvas rebuilds everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICreateSpells : MonoBehaviour
{
    [SerializeField]
    private GameObject spellCategoryTitle;

    [Tooltip("This is the title for the spells")]
    [SerializeField]
    private GameObject spellTitle;
    [SerializeField]
    private GameObject spacer;

    /// <summary>
    /// Holds the header and spacer for each category, switched on and off together. Keys are
    /// combined flags such as FireArcane | FireResistance, not the single enum value the loop
    /// matched.
    /// </summary>
    private Dictionary<ResourcesEnum.SpellType, List<GameObject>> MyCategories { get; set; } = new Dictionary<ResourcesEnum.SpellType, List<GameObject>>();
    /// <summary>
    /// Header components under the same combined keys as MyCategories, so a key found in one is
    /// looked up in the other.
    /// </summary>
    private Dictionary<ResourcesEnum.SpellType, UIToggleSpellCategory> MyTitlesCategories { get; set; } = new Dictionary<ResourcesEnum.SpellType, UIToggleSpellCategory>();


    /// <summary>
    /// Guards CreateSpells so it builds only once. ResetSpellsOnReload clears it.
    /// </summary>
    private bool Is1stTimeCreated { get; set; }


    public static UICreateSpells Instance { get; set; }
    private void OnEnable()
    {
        // The first enabled instance is kept. Later instances don't replace it, and nothing here
        // clears it on disable.
        if (Instance == null)
        {
            Instance = this;
        }
    }
    public void EnableCanvas()
    {

        // Removing before adding keeps a repeated EnableCanvas from subscribing the same handlers
        // twice.
        SpellsManager.SpellIsFound -= SetSpellCategoryVisible;
        UICharacterIconCreation.CharacterSelectionChanged -= SetSpellCategoryVisible;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;

        SpellsManager.SpellIsFound += SetSpellCategoryVisible;
        UICharacterIconCreation.CharacterSelectionChanged += SetSpellCategoryVisible;
        UIMainWindow.PanelHasChanged += PanelHasChanged;

        // CreateSpells must run first, because UpdateSpellsCategories only walks entries already
        // in the dictionaries. If the managers are missing, both dictionaries stay empty and
        // nothing is shown.
        CreateSpells();
        UpdateSpellsCategories();
    }


    public void DisableCanvas()
    {
        SpellsManager.SpellIsFound -= SetSpellCategoryVisible;
        UICharacterIconCreation.CharacterSelectionChanged -= SetSpellCategoryVisible;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }


    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Spells)
        {
            SetSpellCategoryVisible();
        }
    }

    public void ResetSpellsOnReload()
    {
        foreach (KeyValuePair<ResourcesEnum.SpellType, List<GameObject>> item in MyCategories)
        {
            foreach (GameObject go in item.Value)
            {
                Destroy(go);
            }
        }

        MyCategories.Clear();
        MyTitlesCategories.Clear();

        // Destroy is deferred to the end of the frame, so childCount does not shrink during the
        // loop and every child is visited. This includes the spells title.
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        Is1stTimeCreated = false;
    }


    private void SetSpellCategoryVisible()
    {
        // For a non-caster, every header and spacer is hidden whatever categories are learnt.
        // Casters fall through to the per-category check.
        if (PlayerManager.Instance.ReturnIfPlayerSpellCaster() == false)
        {
            foreach (KeyValuePair<ResourcesEnum.SpellType, List<GameObject>> item in MyCategories)
            {

                SetTitleVisible(item.Key, false);
                SetCategoryVisible(item.Value, false);
            }
            return;
        }
        UpdateSpellsCategories();
    }

    private void UpdateSpellsCategories()
    {
        foreach (KeyValuePair<ResourcesEnum.SpellType, List<GameObject>> item in MyCategories)
        {
            // The learnt check receives the combined flag key, for example IceArcane |
            // IceResistance, not a single spell type.
            if (SpellsManager.Instance.ReturnIfCategoryLearnt(item.Key))
            {
                SetTitleVisible(item.Key, true);
                SetCategoryVisible(item.Value, true);
                continue;
            }

            SetTitleVisible(item.Key, false);
            SetCategoryVisible(item.Value, false);
        }
    }

    private void SetCategoryVisible(List<GameObject> gameObjects, bool visible)
    {
        foreach (GameObject item in gameObjects)
        {
            item.SetActive(visible);
        }
    }


    private void SetTitleVisible(ResourcesEnum.SpellType spellType, bool visible)
    {
        // A key with no stored header is skipped without error.
        if (MyTitlesCategories.TryGetValue(spellType, out UIToggleSpellCategory uIToggleSpellCategory))
        {
            uIToggleSpellCategory.SetSpellCategoryVisibility(visible);
            uIToggleSpellCategory.gameObject.SetActive(visible);
        }
    }


    private void CreateSpells()
    {
        if (Is1stTimeCreated)
        {
            return;
        }

        // Enum.GetValues returns the values sorted by their underlying number, which sets the
        // order in which headers are spawned.
        ResourcesEnum.SpellType[] values =
            System.Enum.GetValues(typeof(ResourcesEnum.SpellType)) as ResourcesEnum.SpellType[];

        // Returns before setting Is1stTimeCreated, so a later EnableCanvas retries once both
        // managers exist.
        if (SkillsManager.instance == null || PlayerManager.Instance == null)
        {
            return;
        }


        // The overall title is instantiated first, so it sits above every category header in
        // sibling order.
        Instantiate(spellTitle, transform);

        // Only FireArcane, IceArcane, PoisonArcane, LightArcane, ConjurationArcane and
        // NatureArcane start a category. Every other value adds nothing, because it is folded into
        // one of these groups.
        for (int i = 0; i < values.Length; i++)
        {
            //Setup each category
            //We can change the order in which they appear manually
            //We want to group all fire with fire resistance
            //ice with ice resistance
            if (values[i] == ResourcesEnum.SpellType.FireArcane)
            {
                SpawnCategory(values[i], ResourcesEnum.SpellType.FireArcane | ResourcesEnum.SpellType.FireResistance);
                continue;
            }

            if (values[i] == ResourcesEnum.SpellType.IceArcane)
            {
                SpawnCategory(values[i], ResourcesEnum.SpellType.IceArcane | ResourcesEnum.SpellType.IceResistance);
                continue;
            }

            if (values[i] == ResourcesEnum.SpellType.PoisonArcane)
            {
                SpawnCategory(values[i], ResourcesEnum.SpellType.PoisonArcane | ResourcesEnum.SpellType.PoisonResistance);
                continue;
            }

            if (values[i] == ResourcesEnum.SpellType.LightArcane)
            {
                SpawnCategory(values[i], ResourcesEnum.SpellType.LightArcane | ResourcesEnum.SpellType.LightResistance);
                continue;
            }

            if (values[i] == ResourcesEnum.SpellType.ConjurationArcane)
            {
                SpawnCategory(values[i], ResourcesEnum.SpellType.ConjurationArcane);
                continue;
            }

            if (values[i] == ResourcesEnum.SpellType.NatureArcane)
            {
                // Nature is the last branch, so it needs no continue. Its group bundles many
                // utility and buff types under one header.
                SpawnCategory(values[i],
                    ResourcesEnum.SpellType.NatureArcane | ResourcesEnum.SpellType.Invisibility
                    | ResourcesEnum.SpellType.UnderwaterBreathing | ResourcesEnum.SpellType.Portal
                    | ResourcesEnum.SpellType.Lightweight | ResourcesEnum.SpellType.StrengthIncrease
                    | ResourcesEnum.SpellType.DexterityIncrease | ResourcesEnum.SpellType.LuckIncrease
                    | ResourcesEnum.SpellType.HealRegeneration | ResourcesEnum.SpellType.Heal
                    | ResourcesEnum.SpellType.Armor | ResourcesEnum.SpellType.Benediction
                    | ResourcesEnum.SpellType.Weapon);
            }
        }

        // Set only after the loop finishes. A second call returns early, even if nothing was
        // spawned.
        Is1stTimeCreated = true;
    }

    private void SpawnCategory(ResourcesEnum.SpellType categorySpellType, ResourcesEnum.SpellType spellType)
    {
        // Header then spacer are added as children in that order, so each category appears as a
        // header followed by its spacer.
        GameObject title = Instantiate(spellCategoryTitle, transform);
        title.name = categorySpellType.ToString();
        title.GetComponentInChildren<UIToggleSpellCategory>().SetCategory(spellType);
        // Both objects start hidden. UpdateSpellsCategories or SetSpellCategoryVisible decides
        // later whether they show.
        title.SetActive(false);


        GameObject spacer1 = Instantiate(spacer, transform);
        spacer1.SetActive(false);

        // TryAdd keeps the first entry if the same key arrives again. A repeated key would leave
        // the new header and spacer in the hierarchy but untracked by the dictionaries.
        MyTitlesCategories.TryAdd(spellType, title.GetComponent<UIToggleSpellCategory>());
        MyCategories.TryAdd(spellType, new List<GameObject>() { title, spacer1 });
    }
}
