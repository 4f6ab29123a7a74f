using System.Collections.Generic;
using PixelCrushers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Used to select a group of Outline over Buttons - allow multiple selection of buttons outline w/ group indexer
/// </summary>
[RequireComponent(typeof(Outline), typeof(Button))]
public class UIEnableOutlineOnButton : MonoBehaviour, IPointerClickHandler
{
    [Header("Unique index group per section - allow to reset all other icons from the same group")]
    [SerializeField]
    [HelpBox("If the button is not interactable, we don't select it", HelpBoxMessageType.Warning)]
    private int indexGroup = 1;
    private Outline MyOutline { get; set; }
    private Button MyButton { get; set; }

    /// <summary>
    /// Static, so it is shared by every button; outlines are grouped by indexGroup, and the group
    /// decides which outlines are turned off together.
    /// </summary>
    public static Dictionary<int, List<Outline>> MyCustomGroupOutline { get; set; }
    
    private void Awake()
    {
        if (MyCustomGroupOutline == null)
        {
            MyCustomGroupOutline = new Dictionary<int, List<Outline>>();
        }
        MyButton = GetComponent<Button>();
        MyOutline = GetComponent<Outline>();

        // Fails at once if the required components were removed after the object was added.
        if (MyOutline == null || MyButton == null)
        {
            throw new MissingReferenceException("Button or Outline is null");
        }

        if (MyCustomGroupOutline.ContainsKey(indexGroup))
        {
            // Checks for an existing entry so re-registering never adds the same outline twice.
            if (!MyCustomGroupOutline[indexGroup].Contains(MyOutline))
            {
                MyCustomGroupOutline[indexGroup].Add(MyOutline);
            }
        }
        else
        {
            MyCustomGroupOutline.Add(indexGroup, new List<Outline>{ MyOutline });
        }
    }


    /// <summary>
    /// Called by Unity when the user clicks on the UI element this component is attached to
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks on a non-interactable button leave the outlines unchanged.
        if (!MyButton.interactable)
            return;
            
        MyOutline.enabled = true;
        UpdateDictionary();
    }

    private void OnEnable()
    {
        if (!MyCustomGroupOutline.ContainsKey(indexGroup))
        {
            MyCustomGroupOutline.Add(indexGroup, new List<Outline>());
        }
        if (!MyCustomGroupOutline[indexGroup].Contains(MyOutline))
        {
            MyCustomGroupOutline[indexGroup].Add(MyOutline);
        }
    }

    private void OnDisable()
    {
        // A disabled button leaves its own group only; it registers again in OnEnable.
        if (MyCustomGroupOutline.ContainsKey(indexGroup))
        {
            MyCustomGroupOutline[indexGroup].Remove(MyOutline);
        }
    }

    /// <summary>
    /// Allow external script to turn it off
    /// </summary>
    public void DisableOutline()
    {
        UpdateDictionary();
        MyOutline.enabled = false;
    }
    
    private void UpdateDictionary()
    {
        foreach (var dictionaryOfGroup in MyCustomGroupOutline)
        {
            if (dictionaryOfGroup.Key == indexGroup)
            {
                foreach (var outline in dictionaryOfGroup.Value)
                {
                    // Turns off all other outlines in this group only; destroyed ones are skipped.
                    if (outline != null && outline != MyOutline)
                    {
                        outline.enabled = false;
                    }
                }
            }
        }
    }
}
