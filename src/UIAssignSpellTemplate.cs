/*
 * Sets up one spell entry named after its spell. Start loads the sprite, the title key and the
 * Spells reference by GameObject name, points the locked panel's tooltip at that spell, and then
 * shows or hides the lock. The lock panel stays active while the selected character lacks the
 * minimum skill for the spell. It is rechecked on each skill-refresh event from PlayerManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAssignSpellTemplate : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI spellTitle;
    [SerializeField] private Image spellImage;
    [SerializeField] private GameObject lockedSpellPanel;
    public Spells MySpell { get; set; }

    void OnEnable()
    {
        PlayerManager.CharacterUpdateSkillRefreshSpell -= PlayerUpdatedSkill;
        // Removing the handler first keeps a single subscription even if OnEnable runs again.
        PlayerManager.CharacterUpdateSkillRefreshSpell += PlayerUpdatedSkill;
    }

    void OnDisable()
    {
        PlayerManager.CharacterUpdateSkillRefreshSpell -= PlayerUpdatedSkill;
    }

    public void PlayerUpdatedSkill()
    {
        UpdateSpellLockPanel();
    }


    private void Start()
    {
        spellImage.sprite = SpellsManager.Instance.ReturnSpellSprite(name);
        spellImage.gameObject.name = name;
        spellTitle.text = "Spells/" + name;
        MySpell = SpellsManager.Instance.ReturnSpellReference(name);

        // Passing true also searches inactive children, because the locked panel may already be
        // hidden at this point.
        UIToolTip uIToolTip = lockedSpellPanel.GetComponentInChildren<UIToolTip>(true);

        if (uIToolTip != null)
        {
            uIToolTip.IsSpellLockedImage = true;
            uIToolTip.SpellLockedImage = MySpell;
        }

        UpdateSpellLockPanel();
    }

    private void UpdateSpellLockPanel()
    {
        if (SkillsManager.instance.ReturnIfPlayerReachedMinimumSkillForSpell(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), MySpell))
        {
            lockedSpellPanel.SetActive(false);
        }
        else
        {
            lockedSpellPanel.SetActive(true);
        }
    }
}
