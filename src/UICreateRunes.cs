/*
 * Builds the rune panel's contents once under this transform: a title, a placeholder spacer, and a
 * hidden header plus spacer for each RuneType, all kept in MyCategories. EnableCanvas subscribes
 * to rune-consumed and panel-change events, builds the contents, and then reveals the categories
 * the player has learnt. The placeholder spacer is destroyed once the player has found any rune.
 * ResetRunesOnReload destroys everything and clears the flag so the next EnableCanvas builds
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ResourcesEnum;
using static UIPanelType;

public class UICreateRunes : MonoBehaviour
{
    /// <summary>
    /// The first instance to be enabled keeps the slot; later ones never replace it.
    /// </summary>
    public static UICreateRunes Instance { get; set; }

    /// <summary>
    /// Holds the header and its spacer for each rune type. Both start inactive and are only ever
    /// switched on by DisplayDefaultTextMessage.
    /// </summary>
    private Dictionary<RuneType, List<GameObject>> MyCategories { get; set; } = new Dictionary<RuneType, List<GameObject>>();


    [SerializeField] private GameObject runeCategoryTitle = null;

    [Tooltip("This is the title for the runes")]
    [SerializeField] private GameObject runeTitle = null;
    [SerializeField] private GameObject spacer = null;

    /// <summary>
    /// The placeholder spacer under the title. It is set to null after being destroyed so the
    /// destroy happens only once.
    /// </summary>
    private GameObject Spacer { get; set; }

    /// <summary>
    /// Guards CreateRunes against building the panel twice; only ResetRunesOnReload clears it.
    /// </summary>
    private bool Is1stTimeCreated { get; set; }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void EnableCanvas()
    {
        PlayerManager.RuneIsConsummed -= DisplayDefaultTextMessage;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
        PlayerManager.RuneIsConsummed += DisplayDefaultTextMessage;
        UIMainWindow.PanelHasChanged += PanelHasChanged;

        CreateRunes();
        DisplayDefaultTextMessage();
    }

    public void DisableCanvas()
    {
        PlayerManager.RuneIsConsummed -= DisplayDefaultTextMessage;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    public void ResetRunesOnReload()
    {
        foreach (var myCat in MyCategories)
        {
            foreach (GameObject obj in myCat.Value)
            {
                Destroy(obj);
            }
        }

        MyCategories.Clear();

        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is visited. This also removes the title and the placeholder spacer,
        // which are not tracked in MyCategories.
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        // Clearing the dictionary above matters as well: SpawnCategory uses Add, which throws if a
        // rune type is already present when the panel is rebuilt.
        Is1stTimeCreated = false;
    }

    private void PanelHasChanged(PanelType panelType)
    {
        if (panelType == PanelType.Spells)
        {
            DisplayDefaultTextMessage();
        }
    }

    private void DisplayDefaultTextMessage()
    {
        if (PlayerManager.Instance == null)
        {
            return;
        }

        foreach (var myCat in MyCategories)
        {
            if (PlayerManager.Instance.ReturnIfRuneCategoryLearnt(myCat.Key))
            {
                foreach (GameObject obj in myCat.Value)
                {
                    if (!obj.activeSelf)
                        obj.SetActive(true);
                }
            }
        }

        // The placeholder only shows while the player has found no runes; it is removed the first
        // time that changes.
        if (PlayerManager.Instance.ReturnIfPlayerFoundRunes() && Spacer != null)
        {
            Destroy(Spacer);
            Spacer = null;
        }
    }

    private void CreateRunes()
    {
        if (Is1stTimeCreated)
        {
            return;
        }

        // If either manager is missing, it returns without setting the flag, so a later
        // EnableCanvas tries again.
        if (SkillsManager.instance == null || PlayerManager.Instance == null)
        {
            return;
        }

        Instantiate(runeTitle, this.transform);

        Spacer = Instantiate(spacer, transform);

        foreach (RuneType currenSkillCategory in System.Enum.GetValues(typeof(RuneType)))
        {
            SpawnCategory(currenSkillCategory);
        }

        Is1stTimeCreated = true;
    }



    private void SpawnCategory(RuneType runeType)
    {
        GameObject category = Instantiate(runeCategoryTitle, transform);
        category.name = runeType.ToString();
        category.GetComponentInChildren<UIToggleRuneCategory>().SetCategory(runeType);
        category.SetActive(false);
        GameObject categorySpacer = Instantiate(spacer, transform);
        categorySpacer.SetActive(false);

        // Each header is paired with its own spacer so that both can be revealed together when the
        // category is learnt.
        MyCategories.Add(runeType, new List<GameObject>() { category, categorySpacer });
    }
}
