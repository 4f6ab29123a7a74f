/*
 * Shared controller for the main gameplay canvas that shows and hides the in-world popups: sign
 * message, NPC name, item info, level-up notice and the fire camp rest button. The first enabled
 * manager registers itself in the static instance, and other scripts call its Set methods to
 * toggle one panel at a time or ResetUIPanels to hide them all. In the main menu it caches only
 * its Canvas and CanvasScaler and skips looking up the level-up panel, so the gameplay panel
 * references must be supplied another way there.
 */
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// We manage main canvas UI
/// </summary>
[RequireComponent(typeof(Canvas))]
public class UICanvasManager : MonoBehaviour
{
    /// <summary>
    /// Filled by the first manager enabled and never cleared here, so a later manager never
    /// replaces it.
    /// </summary>
    public static UICanvasManager instance;

    [HeaderAttribute("Set to true for Main Menu only. Skips the Assignation for all text in the real game.")]
    [SerializeField]
    private bool isManagerInMainMenu;
    
    [SerializeField]
    private GameObject signPopupMessage;
    [SerializeField]
    private GameObject levelUpMessage;
    [SerializeField]
    private TextMeshProUGUI signPopupMessageText;

    /// <summary>
    /// Alpha of the rest button when resting is allowed.
    /// </summary>
    [SerializeField]
    private float defaultFadedCanvasValue = 0.75f;

    /// <summary>
    /// Alpha of the rest button when resting is refused; it stays visible but cannot be clicked.
    /// </summary>
    [SerializeField]
    private float defaultBusyCanvasValue = 0.25f;
    
    [SerializeField]
    private GameObject npcInformationGO;

    [SerializeField]
    private CanvasGroup myFireCampRestCanvas;

    [SerializeField]
    private NPCInformation npcInformation;

    public Canvas Canvas { get; set; }
    public CanvasScaler CanvasScaler { get; set; }


    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }

        Canvas = GetComponent<Canvas>();
        CanvasScaler = GetComponent<CanvasScaler>();
        
        if (isManagerInMainMenu)
        {
            return;
        }

        // Falls back to a tagged scene object when no panel was assigned in the inspector.
        if (levelUpMessage == null)
        {
            levelUpMessage =
                GameObject.FindGameObjectWithTag(
                    TagsList.ReturnSelectedTag(TagsList.TagsLists
                        .PlayerLevelUpInfo));
        }
    }

    /// <summary>
    /// Hides each popup; the sign text is left as it was, since SetSignMessage only writes text
    /// when showing.
    /// </summary>
    public void ResetUIPanels()
    {
        ShowFireCampRestButton(false);
        SetSignMessage(string.Empty, false);
        SetItemUIInfoOnScreen(null, false);
        SetLevelUpInfo(false);
    }

    public void ShowFireCampRestButton(bool isVisible)
    {
        // Showing only takes effect when the crafting building singleton exists; otherwise the
        // button is hidden even if isVisible is true.
        if (UICraftingBuilding.Instance && isVisible)
        {
            var canRestAtFireCamp =
                UICraftingBuilding.Instance.ReturnIfPlayerCanRestAtFireCamp();

            myFireCampRestCanvas.interactable = canRestAtFireCamp;
            myFireCampRestCanvas.blocksRaycasts = canRestAtFireCamp;
            // With the defaults, a player who can rest sees 0.75 alpha and a clickable button, and
            // one who cannot sees 0.25 alpha that ignores clicks.
            myFireCampRestCanvas.alpha =
                canRestAtFireCamp ? defaultFadedCanvasValue : defaultBusyCanvasValue;
            return;
        }

        myFireCampRestCanvas.interactable = false;
        myFireCampRestCanvas.blocksRaycasts = false;
        myFireCampRestCanvas.alpha = 0;
    }

    /// <summary>
    /// Returns the popup's RectTransform so the caller can position it.
    /// </summary>
    public RectTransform SetSignMessage(string message, bool isEnable)
    {
        signPopupMessage.SetActive(isEnable);
        
        if (isEnable)
        {
            signPopupMessageText.text = message;
        }
        
        return signPopupMessage.GetComponent<RectTransform>();
    }

    public RectTransform SetNPCInformation(string npcName, bool isEnable)
    {
        if (!isEnable)
        {
            npcInformationGO.SetActive(isEnable);
        }

        if (isEnable)
        {
            // The text is set before activation so the panel never appears with the previous name.
            npcInformation.SetNPCText(npcName);
            npcInformationGO.SetActive(isEnable);
        }
        
        return signPopupMessage.GetComponent<RectTransform>();
    }

    public void SetItemUIInfoOnScreen(ResourcesItem item, bool isEnable)
    {
        // Does nothing when no item info singleton exists.
        if (UINameInfoItem.Instance)
        {
            UINameInfoItem.Instance.SetItemCanvas(item, isEnable);
        }
    }
    
    public void SetLevelUpInfo(bool isEnable)
    {
        levelUpMessage.SetActive(isEnable);

        if (isEnable)
        {
            // The fade coroutine runs on this manager, so it stops if this manager's GameObject is
            // deactivated.
            StartCoroutine(levelUpMessage.GetComponentInChildren<UICharacterLevelUp>().FadeXPPanel());
        }
    }
}
