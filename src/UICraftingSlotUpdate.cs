/*
 * Keeps one ingredient slot of the suggested-recipe panel in step with the selected recipe. It
 * shows how many of the required ingredient the player holds across inventory and bank against how
 * many are needed, and colours the held count by whether it suffices.
 * UICraftingSlots.RecipeDisplayed supplies the recipe, and inventory or bank changes re-run the
 * count from the stored ingredients. It also sets the slot's placeholder sprite for enchanting or
 * regular crafting, and can replay a VFX.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingSlotUpdate : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    [Tooltip("If TRUE, the slot will be updated to have the correct sprite visual")]
    private bool isEnchantingItemSlotOnly;

    [SerializeField]
    [Header("VFX For Slot")]
    private GameObject vfxSlotEffect;

    public GameObject textGroup;
    public TextMeshProUGUI textAvailable;
    public TextMeshProUGUI textRequired;
    [Tooltip("this is the icon that represents the place where the item is crafted.")]
    public Image craftingLocation;

    [SerializeField]
    [Tooltip("This is the gameobject that has the Image that shows the current crafting location")]
    private Image locationImage;

    #endregion

    #region Key Fields

    /// <summary>
    /// The Image on this GameObject. RecipeDisplayed shows requirements only while it is enabled.
    /// </summary>
    private Image IngredientImage
    {
        get;
        set;
    }

    private Dictionary<string, int> CraftingIngredients
    {
        get;
        set;
    }

    private string RecipeName
    {
        get;
        set;
    }

    #endregion

    #region Key Functions
    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, so the handlers stay attached while the object
    /// is disabled.
    /// </summary>
    private void Awake()
    {
        UICraftingSlots.RecipeDisplayed += RecipeDisplayed;
        InventoryManager.InventoryChanged += InventoryChanged;
        BankManager.InventoryBankChanged += BankInventoryChanged;
        IngredientImage = GetComponent<Image>();
    }

    private void OnDestroy()
    {
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;
        InventoryManager.InventoryChanged -= InventoryChanged;
        BankManager.InventoryBankChanged -= BankInventoryChanged;
    }

    private void OnEnable()
    {
        StartCoroutine(WaitAFrame());
    }

    /// <summary>
    /// Polls each frame until UIFadedValuesTemplate exists, because RecipeDisplayed reads its alpha
    /// values. It then replays the last stored ingredients, with a null recipe name, so the slot
    /// reflects them after being re-enabled.
    /// </summary>
    private IEnumerator WaitAFrame()
    {
        while (UIFadedValuesTemplate.Instance == null)
        {
            yield return null;
        }
        RecipeDisplayed(CraftingIngredients, null, null);
    }

    private void Start()
    {
        LocationHasChanged(PlayerManager.CraftingToolRequiredForPlayer);
    }

    private void BankInventoryChanged(bool isReset)
    {
        InventoryChanged();
    }

    public Sprite ReturnLocationSprite()
    {
        if(UIManualCrafting.IsRecipeManual)
        {
            return UICraftingVisualReference.instance.manualCrafting;
        }

        else
        {
            return ReturnSpriteFromVisualRef();
        }
    }

    /// <summary>
    /// A null argument falls back to the player's current crafting tool requirement.
    /// </summary>
    private Sprite ReturnSpriteFromVisualRef(ResourcesEnum.CraftingToolRequirement? craftingToolRequirement = null)
    {
        return ResourcesEnum.ReturnCraftingStationSprite(craftingToolRequirement != null ? (ResourcesEnum.CraftingToolRequirement)craftingToolRequirement :
            PlayerManager.CraftingToolRequiredForPlayer);
    }

    /// <summary>
    /// The sprite depends on enchanting mode and isEnchantingItemSlotOnly: false gives the
    /// rune-slot sprite and true gives the item-slot sprite. Returns early while
    /// UICraftingVisualReference has no instance.
    /// </summary>
    private void LocationHasChanged(ResourcesEnum.CraftingToolRequirement craftingLocationEnum)
    {
        if (UICraftingVisualReference.instance == null)
        {
            return;
        }

        // crafting rune/item slot
        if(UIEnchantCrafting.IsRecipeEnchanting == true)
        {
            craftingLocation.sprite = isEnchantingItemSlotOnly == false ? 
                UICraftingVisualReference.instance.EnchantingRuneSlot :
                UICraftingVisualReference.instance.EnchantingItemSlot;
        }
        else
        {
            craftingLocation.sprite = UICraftingVisualReference.instance.defaultUnknownIngredient;
        }
    }

    private void InventoryChanged()
    {
        if(CraftingIngredients != null)
        {
            DisplayRequirement(CraftingIngredients, RecipeName);
        }
    }

    /// <summary>
    /// When we select a crafting recipe
    /// </summary>
    /// <param name="craftingInfo"></param>
    /// <param name="recipeName"></param>
    /// <param name="item"></param>
    private void RecipeDisplayed(Dictionary<string, int> craftingInfo, string recipeName, InventoryManager.Item item)
    {
        LocationHasChanged(PlayerManager.CraftingToolRequiredForPlayer);

        // A null craftingInfo, such as the reset broadcast, hides the text and dims the location
        // icon. It keeps the stored ingredients, so InventoryChanged still recalculates them.
        if (craftingInfo != null && IngredientImage.enabled == true)
        {
            RecipeName = recipeName;
            CraftingIngredients = craftingInfo;
            textGroup.SetActive(true);
            DisplayRequirement(CraftingIngredients, RecipeName);
            Color enabledAlpha = new Color(UIColorTemplate.Instance.colorTextTitleLight.r, UIColorTemplate.Instance.colorTextTitleLight.g, 
                UIColorTemplate.Instance.colorTextTitleLight.b, UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDisabled);
            locationImage.color = enabledAlpha;
        }
        else
        {
            Color backToOriginColor = new Color(UIColorTemplate.Instance.colorTextTitleLight.r, UIColorTemplate.Instance.colorTextTitleLight.g, 
                UIColorTemplate.Instance.colorTextTitleLight.b, UIFadedValuesTemplate.Instance.craftingIconDisabled);
            locationImage.color = backToOriginColor;
            textGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Display the icon crafting icon 
    /// </summary>
    /// <param name="craftingInfo"></param>
    /// <param name="recipeName"></param>
    private void DisplayRequirement(Dictionary<string, int> craftingInfo, string recipeName)
    {
        // Both loops match keys against this GameObject's name rather than recipeName. If no key
        // matches, the texts keep their previous values.
        int amount = 0;

        // add more amount if necessary        
        var ingredients = InventoryManager.Instance.ReturnTotalIngredientInInventoryAndBank(name);
        // Sums every stack of the ingredient across inventory and bank, so stacks of 3 and 4 give
        // 7.
        foreach (var Ingredients in ingredients)
        {
            for (int i = 0; i < Ingredients.Value.Count; i++)
            {
                if (Ingredients.Key == name)
                {
                    amount += Ingredients.Value[i].quantity;
                }
            }
        }

        // Display Required Crafting Info
        foreach (KeyValuePair<string, int> item in craftingInfo)
        {
            if (item.Key == name)
            {
                textRequired.text = item.Value.ToString();
                textAvailable.text = amount.ToString();
                // Need 5, Have 7
                if (amount >= item.Value)
                {
                    // Holding exactly the required amount counts as enough, for example 5 of 5.
                    textAvailable.color = UICraftingVisualReference.instance.enoughIngredientColor;
                }
                else
                {
                    textAvailable.color = UICraftingVisualReference.instance.notEnoughIngredientColor;
                }
            }
        }
    }

    public void SetVFXState(bool isVisible)
    {
        if (isVisible)
        {
            // Stopping before Play restarts the particles from the beginning even if they were
            // still playing.
            vfxSlotEffect.GetComponent<ParticleSystem>().Stop();
            vfxSlotEffect.GetComponent<ParticleSystem>().Play();
        }

        vfxSlotEffect.SetActive(isVisible);
    }

    #endregion
}
