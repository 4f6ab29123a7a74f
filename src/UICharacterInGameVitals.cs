using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Set the character in-game panel vitals (HP, MP, plus in TP show the damages received by character)
/// </summary>
public class UICharacterInGameVitals : MonoBehaviour
{
    [SerializeField] private float splashDuration = 1.25f;

    //Show blood damages
    public GameObject            bloodEffect;
    private TextMeshProUGUI      dmgBloodTxt { get; set; }

    //Show damage on poison
    public GameObject            poisonEffect;
    private TextMeshProUGUI      dmgPoisonTxt { get; set; }

    public Slider                                   sliderHP;
    public Slider                                   sliderMP;
    public UICharacterInGame                        UICharacterInGame { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps one subscription even if OnEnable runs twice without an
        // OnDisable in between, so a hit never splashes twice.
        PlayerFormulas.PlayerVitalsChanged -= new PlayerFormulas.OnPlayerVitalsChanged(UpdateVitals);
        PlayerFormulas.PlayerIsDamaged -= new PlayerFormulas.OnPlayerDamaged(PlayerIsDamaged);

        PlayerFormulas.PlayerVitalsChanged += new PlayerFormulas.OnPlayerVitalsChanged(UpdateVitals);
        PlayerFormulas.PlayerIsDamaged += new PlayerFormulas.OnPlayerDamaged(PlayerIsDamaged);
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerVitalsChanged -= new PlayerFormulas.OnPlayerVitalsChanged(UpdateVitals);
        PlayerFormulas.PlayerIsDamaged -= new PlayerFormulas.OnPlayerDamaged(PlayerIsDamaged);
    }

    private IEnumerator Start()
    {
        // PlayerManager may be created after this panel, so setup waits one frame at a time until
        // it exists.
        while (PlayerManager.Instance == null) { yield return null; }

        this.UICharacterInGame = this.GetComponent<UICharacterInGame>();

        // Both splash objects must hold a TextMeshProUGUI child, or DisplaySplashDmg fails when it
        // sets the text.
        dmgBloodTxt     = bloodEffect.GetComponentInChildren<TextMeshProUGUI>(true);
        dmgPoisonTxt    = poisonEffect.GetComponentInChildren<TextMeshProUGUI>(true);
        UpdateVitals();
    }

    /// <summary>
    /// Check is the character/player is the one receiving the damage
    /// </summary>
    /// <param name="currentPlayer"></param>
    /// <param name="dmg"></param>
    private void PlayerIsDamaged(PlayerManager.Player currentPlayer, int dmg, bool isPoison)
    {
        // The damage event can arrive before Start has run, so the component is looked up here as
        // well.
        if (UICharacterInGame == null) { UICharacterInGame = GetComponent<UICharacterInGame>(); }
        if (currentPlayer == UICharacterInGame.MyPlayer) { DisplayDmg(dmg, isPoison); }
    }

    /// <summary>
    /// Update the HP and MP values of the character being hit
    /// </summary>
    private void UpdateVitals()
    {
        // A vitals event that fires before Start has set UICharacterInGame is skipped; Start
        // refreshes the vitals once setup is done.
        if (this.UICharacterInGame == null) { return; }
        PlayerManager.Player player = this.UICharacterInGame.MyPlayer;
        sliderHP.maxValue   = player.attributes.maxHealth;
        sliderHP.value      = player.attributes.currentHealth;
        sliderMP.maxValue   = player.attributes.maxMana;
        sliderMP.value      = player.attributes.currentMana;
    }

    public void DisplayDmg(int dmg, bool isPoison)
    {
        // Each hit starts its own coroutine, so overlapping hits share one text; the first to
        // finish blanks it and hides both splashes early.
        StartCoroutine(DisplaySplashDmg(dmg, isPoison));   
    }
    private IEnumerator DisplaySplashDmg(int dmg, bool isPoison)
    {
        //Play sound only if the character is not dead
        if(!this.UICharacterInGame.MyPlayer.attributes.isPlayerDead)
        { 
            PlayerAudio.Instance.PlayHitDamage(this.UICharacterInGame.MyPlayer.attributes.isCharacterMale); 
        }

        if (dmgBloodTxt == null) { dmgBloodTxt = bloodEffect.GetComponentInChildren<TextMeshProUGUI>(true); }
        if (dmgPoisonTxt == null) { dmgPoisonTxt = poisonEffect.GetComponentInChildren<TextMeshProUGUI>(true); }
        TextMeshProUGUI dmgText     = isPoison ? dmgPoisonTxt : dmgBloodTxt;

        // Only one splash shows at a time: poison hides blood and blood hides poison.
        bloodEffect.SetActive(!isPoison);
        poisonEffect.SetActive(isPoison);

        dmgText.text                = dmg.ToString();
        yield return new WaitForSeconds(splashDuration);

        dmgText.text                = "";
        bloodEffect.SetActive(false);
        poisonEffect.SetActive(false);
    }
}
