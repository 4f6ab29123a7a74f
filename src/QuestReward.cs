using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the display of a quest reward item in the UI, including the item's name, image, quantity and XP value.
/// </summary>
/// <remarks>
/// Responsibilities:
/// <list type="bullet">
/// <item>Displays the item name and image in the UI element for quest rewards.</item>
/// <item>Displays the quantity of the item if it's greater than 1, otherwise hides the quantity UI element.</item>
/// <item>Displays the XP value associated with the quest reward if applicable.</item>
/// <item>Destroys the XP reward GameObject when the quest reward UI element is destroyed.</item>
/// </list>
/// </remarks>
public class QuestReward : MonoBehaviour
{

    #region FIELDS

    string itemName = default;
    int itemCnt = default;
    int xp = default;

    #endregion

    #region PROPERTIES
    [SerializeField]
    private Image rewardImage = default; // Image UI of the reward (item / xp)
    
    /// <summary>
    /// Item name to place in the UI element for quest rewards
    /// </summary>
    public string ItemName
    {
        get => itemName;
        set
        {

            itemName = value;

            if (textReward != null)
            {
                // The item is looked up by name to build its localized quality text, so the name
                // has to match a known resource.
                textReward.text = ParamLocalizationManager.LocalizedQualityItem(ResourceManager.Instance.ReturnItemInstance(itemName));
            }

            // The GameObject is renamed after the item, which makes reward entries easy to tell
            // apart in the hierarchy.
            name = ItemName;

        }
    }

    [SerializeField]
    private TextMeshProUGUI textReward = default; // Text of the item reward.

    /// <summary>
    /// If item name is greater than 1, it will show the item cnt in the UI element for quest rewards
    /// </summary>
    public int ItemCnt
    {
        get => itemCnt;
        set
        {
            itemCnt = value;

            if (textItemNbReward != null)
            {

                // A count of 1 or less hides the count label. Nothing in this setter turns it back
                // on for a later count above 1.
                if (ItemCnt > 1)
                {
                    textItemNbReward.text = ItemCnt.ToString();
                }
                else
                {
                    textItemNbReward.gameObject.SetActive(false);

                }
            }
        }
    }

    [SerializeField]
    private TextMeshProUGUI textItemNbReward = default; // Text of the item cnt reward.

    /// <summary>
    /// Skill XP reward value
    /// </summary>
    public int XP
    {
        get => xp;
        set {
            xp = value;
            if(xpReward != null)
            {
                xpReward.text = XP.ToString();
            }
        }
    }

    [SerializeField]
    private TextMeshProUGUI xpReward = default; // Text of the XP reward.

    /// <summary>
    /// The Parernt of encapsulating the xp reward.
    /// To destroy when the quest reward UI element is destroyed
    /// </summary>
    public GameObject XpRewardParent { get; set; } = default;


    #endregion

    #region MONOBEHAVIOUR METHODS

    /// <summary>
    /// Unity's Start() method, used to set the sprite of the item on the UI element for quest rewards
    /// </summary>
    /// <see cref="ResourceManager.SetSprite(Image, string)"/>
    void Start()
    {
        if (rewardImage != null)
        {
            // Runs in Start, so ItemName has to be set before the first frame or the sprite is
            // looked up with an empty name.
            ResourceManager.Instance.SetSprite(rewardImage, ItemName);
        }

    }

    /// <summary>
    /// OnDestroy() method, which is called when the quest reward UI element is destroyed. This method destroys the XP reward GameObject.
    /// </summary>
    private void OnDestroy()
    {
        if (XpRewardParent != null)
        {
            // The XP parent is a separate object and is not a child here, so it has to be
            // destroyed explicitly.
            Destroy(XpRewardParent);
        }
    }

    #endregion
}
