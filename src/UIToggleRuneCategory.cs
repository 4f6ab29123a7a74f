/*
 * Header for a collapsible rune category. SetCategory clones the category template next to this
 * header, gives the clone's UISetCategoryRune a rune type and wires the expand button. From then
 * on, the button shows or hides that clone and swaps its own sprite.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UIToggleRuneCategory : MonoBehaviour {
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
	void Start() {
		// The header text is the GameObject name prefixed with "Spells/".
		title.text = "Spells/" + this.name;
	}

	public void SetCategory(ResourcesEnum.RuneType runeType) {
		var menuClone = Instantiate(toggleCategory, transform.parent);
		menuClone.name = runeType.ToString();
		// From here on toggleCategory refers to the clone. A second call would clone the clone and
		// add another click listener, so one click would toggle twice.
		toggleCategory = menuClone;

		menuClone.GetComponentInChildren<UISetCategoryRune>().currentRuneCategory = runeType;

		buttonImage.sprite = closedMenuSprite;
		expandableButton.onClick.AddListener( () => {
			ButtonPressed();
		}
		);
	}

	void ButtonPressed() {
		// The state starts true, so the first click hides the category and shows the open sprite.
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
