/*
 * Same collapsible header for spell categories. SetCategory clones the template beside this header
 * and assigns a spell type to the clone's UISetCategorySpell. The expand button then toggles the
 * clone's visibility and the button sprite, and SetSpellCategoryVisibility lets other code show or
 * hide the clone directly.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UIToggleSpellCategory : MonoBehaviour {
	
	#region Properties 
	[SerializeField]
	private TextMeshProUGUI title;
	[SerializeField]
	private Sprite openMenuSprite;
	[SerializeField]
	private Sprite closedMenuSprite;
	[SerializeField]
	private GameObject toggleCategory;
	[SerializeField]
	private Button expandableButton;
	[SerializeField]
	private Image buttonImage;

	//Members 
	private bool ToggleButtonState { get; set; } = true;
	#endregion

	#region Main 
	// Start is called before the first frame update
	void Start() {
		title.text = "Spells/" + this.name;
	}

	public void SetCategory(ResourcesEnum.SpellType spellType) {
		var menuClone = Instantiate(toggleCategory, transform.parent);
		menuClone.name = spellType.ToString();
		// Later toggles act on this clone, not the template. Calling SetCategory again would clone
		// the clone and add another listener.
		toggleCategory = menuClone;

		menuClone.GetComponentInChildren<UISetCategorySpell>().currentSpellCategory = spellType;

		buttonImage.sprite = closedMenuSprite;
		expandableButton.onClick.AddListener(() => {
			ButtonPressed();
		}
		);
	}

	/// <summary>
	/// Changes only the active state; ToggleButtonState and the sprite stay as they are. For
	/// example, hiding the clone here while the state is true means the next click sets the state
	/// to false and the clone stays hidden.
	/// </summary>
	public void SetSpellCategoryVisibility(bool isVisible) {
		toggleCategory.SetActive(isVisible);
	}

	void ButtonPressed() {
		ToggleButtonState = !ToggleButtonState;
		if (toggleCategory != null) {
			if (ToggleButtonState) {
				buttonImage.sprite = closedMenuSprite;
			} else {
				buttonImage.sprite = openMenuSprite;
			}
			toggleCategory.SetActive(ToggleButtonState);
		}
	}
	#endregion
}
