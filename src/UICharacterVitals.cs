/*
 * Shows the selected character's name, class, level and HP, MP and XP bars with "current / max"
 * text. On enable, on each subscribed event and on UpdateUIVisibilityState, it starts the
 * CharacterUpdate coroutine. That coroutine waits until PlayerManager exists, serialization is
 * complete and characters are created, and only then reads the character. Coroutines can only
 * start on an active object, so every entry point checks activeInHierarchy first.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterVitals : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI characterName;
    [SerializeField] TextMeshProUGUI characterProfession;
    [SerializeField] TextMeshProUGUI characterLevel;
    [SerializeField] Slider sliderHP;
    [SerializeField] Slider sliderMP;
    [SerializeField] Slider sliderXP;

    [SerializeField] TextMeshProUGUI textHP;
    [SerializeField] TextMeshProUGUI textMP;
    [SerializeField] TextMeshProUGUI textXP;

    private void OnEnable()
    {
        // During OnEnable the object is already active in the hierarchy, so this first call does
        // start an update.
        CharacterSelectionChanged();
        RemoveEvents();
        UICharacterIconCreation.CharacterSelectionChanged += CharacterSelectionChanged;
        PlayerManager.CharacterUpdateSkill += CharacterSelectionChanged;
        PlayerFormulas.PlayerVitalsChanged += CharacterSelectionChanged;
        PlayerManager.CharacterUpdateStat += CharacterSelectionChanged;
        SaveGameManager.SaveGameIsReloaded += SaveGameIsReloaded;
        InventoryManager.InventoryChanged += CharacterSelectionChanged;
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    private void RemoveEvents()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= CharacterSelectionChanged;
        PlayerManager.CharacterUpdateSkill -= CharacterSelectionChanged;
        PlayerFormulas.PlayerVitalsChanged -= CharacterSelectionChanged;
        PlayerManager.CharacterUpdateStat -= CharacterSelectionChanged;
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        InventoryManager.InventoryChanged -= CharacterSelectionChanged;
    }

    public void SaveGameIsReloaded()
    {
        // Requests made while the object is inactive are dropped rather than queued; the call in
        // OnEnable catches up when the panel is shown again.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CharacterUpdate());
        }
    }

    private void CharacterSelectionChanged()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CharacterUpdate());
        }
    }

    public void UpdateUIVisibilityState()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CharacterUpdate());
        }
    }

    /// <summary>
    /// Each wait polls once per frame with no timeout; if a condition never becomes true, the
    /// coroutine keeps waiting until the GameObject is deactivated or destroyed. Several events in
    /// one frame each start their own coroutine, and they all write the same labels.
    /// </summary>
    IEnumerator CharacterUpdate()
    {
        while (!PlayerManager.Instance)
        {
            yield return null;
        }
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }

        PlayerManager.Player characterStats = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        if (characterStats == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "UICharacterVitals - CharacterUpdate() - No Characters found!", Utils.DebugCode.Informative);
            yield break;
        }
        // The short name is preferred, and the full name is used when nameShort is null or empty.
        characterName.text = (string.IsNullOrEmpty(characterStats.attributes.nameShort)) ? characterStats.attributes.name : characterStats.attributes.nameShort;
        // The class label is looked up through I2 Localization with a "Skills/" key prefix
        // followed by the class string.
        characterProfession.text = I2.Loc.LocalizationManager.GetTranslation("Skills/" + Classes.ReturnPlayerClassString(characterStats.attributes.playerClass));
        characterLevel.text = characterStats.attributes.currentLevel.ToString();
        // maxValue is set before value because a Slider clamps its value to its range, and an old,
        // smaller maximum would cut the new value.
        sliderHP.maxValue = PlayerFormulas.ReturnMaxHealth(characterStats);
        sliderHP.value = characterStats.attributes.currentHealth;
        // The text reads back from the slider, so it shows the clamped value: for example,
        // currentHealth 120 with a maximum of 100 reads "100 / 100".
        textHP.text = sliderHP.value.ToString() + " / " + sliderHP.maxValue.ToString();
        sliderMP.maxValue = PlayerFormulas.ReturnMaxMana(characterStats);
        sliderMP.value = characterStats.attributes.currentMana;
        textMP.text = sliderMP.value.ToString() + " / " + sliderMP.maxValue.ToString();
        // The XP bar's maximum is the next-level threshold from ReturnNextXPLevel, so the bar
        // fills as the character approaches that level.
        sliderXP.maxValue = PlayerFormulas.ReturnNextXPLevel(characterStats);
        sliderXP.value = characterStats.attributes.currentXp;
        textXP.text = sliderXP.value.ToString() + " / " + sliderXP.maxValue.ToString();
    }
}
