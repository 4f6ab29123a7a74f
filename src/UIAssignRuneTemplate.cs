/*
 * Displays a rune entry named after its rune: Start fetches the SpellRune sprite by the
 * GameObject's name and sets the title key from that name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAssignRuneTemplate : MonoBehaviour
{
    public Spells MySpell { get; set; }

    [SerializeField] private TextMeshProUGUI runeTitle = null;
    [SerializeField] private Image runeImage = null;

    private void Start()
    {
        runeImage.sprite = AssetsManager.Instance.ReturnSelectedSprite(name, "SpellRune");
        runeImage.gameObject.name = name;
        runeTitle.text = "Resources/" + name;
    }
}
