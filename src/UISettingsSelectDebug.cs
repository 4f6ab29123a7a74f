/*
 * Debug selector that tints its Image to show whether the item at the selected index exists for
 * the configured class, body type and attachment: white if it does, red if not. The customization
 * name prefixes come from the first NpcManager found and are looked up once per enable.
 */
using UnityEngine;
using UnityEngine.UI;
public class UISettingsSelectDebug : UISettingsSelect
{
    [SerializeField] private ResourcesEnum.Class itemClass;
    [Tooltip("Should only be used and added for the head cosmetics with the default item class")]
    [SerializeField] private PlayerManager.PlayerBodyType headBodyType;
    [SerializeField] private bool hasAttachment;

    private Image myImage;
    private string itemNameToUse = string.Empty;
    private string headNameToUse = string.Empty;
    public override void Enable()
    {
        base.Enable();

        myImage = GetComponent<Image>();
        // Needs an NpcManager in the scene; its out values fill the cached prefixes that SetText
        // uses.
        FindObjectOfType<NpcManager>().ReturnCustomizationPrefixName(itemClass, headBodyType, out string itemName, out string headName);
        itemNameToUse = itemName;
        headNameToUse = headName;
    }
    public override void SetText()
    {
        base.SetText();

        int itemIndex = GetComponent<UISettingsSelect>().currentIndex;
        if (Utils.ReturnIfItemExistsInListOfBodyType(Utils.ReturnListOfItemsFromDictSO(itemClass), itemIndex, hasAttachment, headBodyType, headNameToUse, itemNameToUse, out _))
        {
            myImage.color = Color.white;
        }
        else
        {
            myImage.color = Color.red;
        }
    }
}
