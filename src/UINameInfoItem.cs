/*
 * Shows a name label for one ResourcesItem and keeps its stack count current. SetItemCanvas shows
 * or hides the label through the canvas group's alpha. Showing builds the text and, for stackable
 * items, starts polling for count changes. Hiding stops the polling and resets the cached count to
 * -1.
 */
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;

public class UINameInfoItem : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI nameInfoItemText;
  [SerializeField] private CanvasGroup canvasGroup;
  public static UINameInfoItem Instance { get; set; }
  public ResourcesItem Item { get; set; }
  private string ItemName { get; set; } = string.Empty;
  private string ItemQuestPrefix { get; set; } = string.Empty;
  private int CurrentStackValue { get; set; } = -1;
  [SerializeField] private float updateCheckDelay = 0.1f;
  private void OnEnable()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }
  public void SetItemCanvas(ResourcesItem resourcesItem, bool isEnabled)
  {
    Item = resourcesItem;
    canvasGroup.alpha = isEnabled ? 1 : 0;

    if (isEnabled)
    {
      // The count is cached first because SetItemDescription prints CurrentStackValue.
      CurrentStackValue = Item.currentStackable;
      SetItemDescription();

      if (Item.stackable)
      {
        StartCoroutine(CheckCurrentStackValue());
      }
    }
    else
    {
      StopAllCoroutines();
      CurrentStackValue = -1;
    }
  }
  private void SetItemDescription()
  {
    string questItemIndicator = Item.IsQuestItem() ? $"\n({LocalizationManager.GetTranslation(LocalizationPathsList.ReturnLocalizationPathForResourceItem(Item, true))})" : string.Empty;

    ItemQuestPrefix = questItemIndicator;

    nameInfoItemText.text = ParamLocalizationManager.LocalizedQualityItem(Item);

    ItemName = nameInfoItemText.text;

    // When the localizer returns a dead-character name, that name replaces the quality name, and
    // ItemName keeps it for later rewrites.
    if (ParamLocalizationManager.LocalizeDeadCharacter(Item, out string localizedItemName, out _))
    {
      ItemName = localizedItemName;
      nameInfoItemText.text = ItemName;
    }

    if (Item.stackable)
    {
      nameInfoItemText.text += $" ({CurrentStackValue}){ItemQuestPrefix}";
    }
  }
  /// <summary>
  /// Each pass rewrites the label only if the count moved, waits updateCheckDelay, then starts a
  /// fresh copy of itself; StopAllCoroutines ends the chain.
  /// </summary>
  private IEnumerator CheckCurrentStackValue()
  {
    if (Item.stackable && Item.currentStackable != CurrentStackValue)
    {
      CurrentStackValue = Item.currentStackable;
      nameInfoItemText.text = $"{ItemName} ({CurrentStackValue}){ItemQuestPrefix}";
    }

    yield return new WaitForSeconds(updateCheckDelay);

    StartCoroutine(CheckCurrentStackValue());
  }
}
