using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//This class set the emptyCharacter in the visual list of characters when the character has been added to the list, since by default the list is kept as it is.
//Thus we don't have to create and destroy characters every time we move them.
//We mostly, just disable the visual section

[RequireComponent(typeof(UICharacterInGameEmptyLoot))]
public class UICharacterInGameEmpty : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int characterInGameSlotCurrentPosition = 1;
    public Vector2 RectPosition;

    private UICharacterInGameEmptyLoot UICharacterInGameEmptyLoot { get; set; }
    private CanvasGroup CanvasGroup { get; set; }
    private Image Image { get; set; }

    #region Default Unity Methods

    void OnEnable()
    {
        // Removing the handler before adding it keeps a repeated OnEnable from subscribing twice.
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdate;
        UICharacterInGamePosition.CharacterPositionUpdate += CharacterPositionUpdate;

        if (!UICharacterInGameEmptyLoot)
        {
            UICharacterInGameEmptyLoot = GetComponentInChildren<UICharacterInGameEmptyLoot>(true);
        }
        if (!CanvasGroup)
        {
            CanvasGroup = GetComponentInChildren<CanvasGroup>(true);
        }
        if (!Image)
        {
            Image = GetComponentInChildren<Image>(true);
        }
    }

    void OnDisable()
    {
        UICharacterInGamePosition.CharacterPositionUpdate -= CharacterPositionUpdate;
    }

    void Start()
    {
        CharacterPositionUpdate();
        UpdatePosition();
    }

    #endregion

    #region Set Values

    /// <summary>
    /// A false value only hides the slot. Turning the loot pass-through back on requires both flags
    /// to be true, and it is never turned off here.
    /// </summary>
    public void UpdateCanvasGroup(bool shouldEnable, bool enableLootPassThrough)
    {
        CanvasGroup.enabled = shouldEnable;
        Image.enabled = shouldEnable;

        if (shouldEnable)
        {
            if (enableLootPassThrough)
            {
                if (!UICharacterInGameEmptyLoot.enabled)
                {
                    UICharacterInGameEmptyLoot.enabled = true;
                }
            }
        }
    }

    //Called every time a player changes its position or is added/removed in the group
    private void CharacterPositionUpdate()
    {
        // Keeps the empty graphic behind the portrait within the same parent, so a visible
        // portrait covers it.
        transform.SetAsFirstSibling();
    }

    //Called when the player disables/enables a character
    private void UpdatePosition()
    {
        RectPosition = transform.parent.localPosition;
    }
    //Called when the player changes the position of a character
    public void UpdatePosition(int newPos)
    {
        RectPosition = transform.parent.localPosition;
        characterInGameSlotCurrentPosition = newPos;
    }

    #endregion

    #region Pointer Events

    /// <summary>
    /// Hovering an empty slot makes it the drop target for a portrait that is being dragged.
    /// </summary>
    public void OnPointerEnter(PointerEventData data)
    {
        UICharacterInGame.CurrentSelectedCharacter = ReturnSelectedGO(data.pointerEnter);
    }

    private GameObject ReturnSelectedGO(GameObject go)
    {
        if (TagsList.CompareSelectedTags(go.tag, TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterUIInGameEmpty)))
        {
            return go;
        }
        else
        {
            return Utils.FindParentWithTag(go, TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterUIInGameEmpty));
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UICharacterInGame.CurrentSelectedCharacter = null;
    }
    #endregion
}
