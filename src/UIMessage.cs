/*
 * Shows a result message with an optional item icon and count. The UpdateImage overloads set the
 * icon from a resource name or a sprite, or hide it. UpdateText sets the message, and
 * UpdateFizzleImage shows the fizzle sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour
{
    [SerializeField] private Image createdItemSprite;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Sprite fizzleImage;
    /// <summary>
    /// Holds the count text, separate from the message text above.
    /// </summary>
    [SerializeField] private TextMeshProUGUI TextMeshProUGUI;

    public void UpdateImage(string itemName, int? cnt)
    {
        ResourceManager.Instance.SetSprite(createdItemSprite, itemName);
        if (cnt != null)
        {
            // A count shows only when it is above 1. For example, 3 shows "3", while null, 0 or 1
            // leave the text blank.
            if (cnt > 1)
            {
                TextMeshProUGUI.text = cnt.ToString();
            }
            else
            {
                TextMeshProUGUI.text = "";
            }
        }
        else
        {
            TextMeshProUGUI.text = "";
        }
        createdItemSprite.gameObject.SetActive(true);
    }

    public void UpdateImage()
    {
        TextMeshProUGUI.text = "";
        createdItemSprite.gameObject.SetActive(false);
    }

    public void UpdateImage(Sprite sprite)
    {
        TextMeshProUGUI.text = "";
        createdItemSprite.sprite = sprite;
        createdItemSprite.gameObject.SetActive(true);
    }

    public void UpdateText(string newText)
    {
        text.text = newText;
    }

    public void UpdateFizzleImage()
    {
        // The count text is left as it was.
        createdItemSprite.gameObject.SetActive(true);
        createdItemSprite.sprite = fizzleImage;
    }
}
