/*
 * Drives the party's light. It fades intensity and range toward requested values through
 * coroutines, restores defaults, and counts how many dark-area volumes the team is inside. Each
 * change is mirrored into the light-properties object of a CharacterLightManager. On a save
 * reload, the light, the dark counter and the area id are read back from that object. The first
 * enabled instance becomes the static Instance, and enabling or disabling resets the light to its
 * serialized defaults.
 */
using UnityEngine;

public class CharacterLight : MonoBehaviour
{
    [SerializeField]
    private Light characterLight;
    [SerializeField]
    private float defaultCharacterLightIntensity = 1.0f;
    [SerializeField]
    private float defaultCharacterLightRange = 8.0f;

    /// <summary>
    /// Number of dark volumes currently entered. The setter adds one for each true and subtracts
    /// one for each false, so overlapping volumes nest. Example: entering A and then B gives 2, and
    /// leaving A gives 1, so the team is still dark.
    /// </summary>
    private int darkAreaCnt = 0;
    private bool isTeamInDarkArea = false;
    public bool IsTeamInDarkArea
    {
        get { return isTeamInDarkArea; }
        set
        {
            darkAreaCnt += (value) ? 1 : -1;

            // The flag follows the counter, not the assigned value: assigning false while the
            // count is 2 leaves it true.
            isTeamInDarkArea = darkAreaCnt > 0;
        }
    }

    public string CurrentDarkAreaGuid { get; set; } = string.Empty;

    /// <summary>
    /// True when the team is in no dark area or the given volume id differs from the stored one, so
    /// a trigger can tell a new volume from the current one.
    /// </summary>
    public bool ReturnIfTeamIsEnteringNewAreaVolume(string id)
    {
        return !IsTeamInDarkArea || this.CurrentDarkAreaGuid != id;
    }

    private void OnEnable()
    {
        // Only the first enabled component claims the static Instance; later ones leave it as it
        // is.
        if(CharacterLight.Instance == null)
        {
            CharacterLight.Instance = this;
        }

        this.ResetCharacterLight();

        // Removing the handler before adding it keeps a single subscription even if the component
        // is enabled again.
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        SaveGameManager.SaveGameIsReloaded += SaveGameIsReloaded;
    }

    private void OnDisable()
    {
        this.ResetCharacterLight();

        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
    }

    public void UpdateCharacterLightIntensity(float lerpDuration, FadeLight.Fade fade, float intensity, bool isIntensityPercent)
    {
        // FadeLightSource swaps its two intensity arguments on Fade.Out, so both branches fade
        // from the light's current intensity to the target. The target is always clamped to
        // 0..defaultCharacterLightIntensity.
        if (fade == FadeLight.Fade.In)
        {
            // As a percentage, fading in divides: at intensity 0.5 and a value of 0.5 the target
            // is 1.0, capped by the default. The stored state is then reset to the defaults.
            this.StartCoroutine(FadeLight.FadeLightSource(lerpDuration, characterLight.intensity, Mathf.Clamp((isIntensityPercent) ? (this.characterLight.intensity / intensity) : intensity, 0, defaultCharacterLightIntensity), fade, characterLight));

            this.SetLightProperties(true, null, null);
        }
        else
        {
            // As a percentage, fading out multiplies: 0.8 current with 0.5 gives 0.4. That same
            // target is stored as the current intensity, and the state is marked dark.
            this.StartCoroutine(FadeLight.FadeLightSource(lerpDuration, Mathf.Clamp((isIntensityPercent) ? (this.characterLight.intensity * intensity) : intensity, 0, defaultCharacterLightIntensity), characterLight.intensity, fade, characterLight));

            this.SetLightProperties(false, null, Mathf.Clamp((isIntensityPercent) ? (this.characterLight.intensity * intensity) : intensity, 0, defaultCharacterLightIntensity));
        }
    }

    public void UpdateCharacterLightDistance(float lerpDuration, float intensity, FadeLight.Fade fade)
    {
        // The parameter named intensity is used as the target range here, and it is also the value
        // that gets stored.
        this.StartCoroutine(ExtensionMethods.LerplightRange(characterLight, intensity, lerpDuration, fade != FadeLight.Fade.In));

        this.SetLightProperties(false, intensity, null);
    }

    public void ResetCharacterLightIntensity(float lerpDuration)
    {
        this.StartCoroutine(FadeLight.FadeLightSource(lerpDuration, characterLight.intensity, defaultCharacterLightIntensity, FadeLight.Fade.In, characterLight));

        this.SetLightProperties(true, null, defaultCharacterLightIntensity);
    }

    public void ResetCharacterLightDistance(float lerpDuration)
    {
        this.StartCoroutine(ExtensionMethods.LerplightRange(characterLight, defaultCharacterLightRange, lerpDuration, true));

        this.SetLightProperties(true, defaultCharacterLightRange, null);
    }

    public void ResetCharacterLight()
    {
        // Applies the defaults at once, without fading.
        this.characterLight.intensity = defaultCharacterLightIntensity;
        this.characterLight.range = defaultCharacterLightRange;
        // The setter decrements the counter first, so the next line forces it back to zero;
        // isTeamInDarkArea ends false either way.
        this.IsTeamInDarkArea = false;
        this.darkAreaCnt = 0;
        this.CurrentDarkAreaGuid = string.Empty;
        this.SetLightProperties(true, null, null);
    }

    public static CharacterLight Instance { get; set; }

    /// <summary>
    /// Restores the light from the manager's stored properties and does nothing if no manager
    /// exists.
    /// </summary>
    private void SaveGameIsReloaded()
    {
        CharacterLightManager characterLightManager = this.ReturnLightManager();

        if(characterLightManager == null)
        {
            return;            
        }

        CharacterLightManager.CharacterLightChangesProperties lightChangesProperties = characterLightManager.ReturnCurrentPlayerLightProperties();

        this.characterLight.intensity = lightChangesProperties.currentCharacterLightIntensity;
        this.characterLight.range = lightChangesProperties.currentCharacterLightRange;
        // The saved counter is restored first, and the dark flag is derived from it.
        this.darkAreaCnt = lightChangesProperties.darkAreaCnt;
        // Assigns the backing field directly so the property setter does not move the counter.
        this.isTeamInDarkArea = this.darkAreaCnt > 0;
        this.CurrentDarkAreaGuid = lightChangesProperties.myGuid;
    }

    /// <summary>
    /// Copies the light state into the object returned by ReturnCurrentPlayerLightProperties. A
    /// reset first writes both defaults, then any given range or intensity overrides them; null
    /// leaves that value as it was. Example: (true, 8.0, null) stores range 8.0 and the default
    /// intensity.
    /// </summary>
    private void SetLightProperties(bool isReset, float? newLightRange, float? newLightIntensity)
    {
        CharacterLightManager characterLightManager = this.ReturnLightManager();

        if (characterLightManager == null)
        {
            return;
        }

        CharacterLightManager.CharacterLightChangesProperties lightChangesProperties = characterLightManager.ReturnCurrentPlayerLightProperties();

        if (isReset)
            lightChangesProperties.currentCharacterLightRange = this.defaultCharacterLightRange;

        if (newLightRange != null && newLightRange.HasValue)
        {
            lightChangesProperties.currentCharacterLightRange = newLightRange.Value;
        }

        if (isReset)
            lightChangesProperties.currentCharacterLightIntensity = this.defaultCharacterLightIntensity;

        if (newLightIntensity != null && newLightIntensity.HasValue)
        {
            lightChangesProperties.currentCharacterLightIntensity = newLightIntensity.Value;
        }

        // The stored dark flag comes from isReset, not from the counter, while the counter and the
        // area id are copied as they stand.
        lightChangesProperties.isTeamInDarkArea = !isReset;

        lightChangesProperties.darkAreaCnt = this.darkAreaCnt;

        lightChangesProperties.myGuid = this.CurrentDarkAreaGuid;
    }

    private CharacterLightManager ReturnLightManager()
    {
        // Falls back to a scene search when the manager's static Instance is not set; the result
        // can still be null.
        return (CharacterLightManager.Instance == null) ? FindAnyObjectByType<CharacterLightManager>() : CharacterLightManager.Instance;
    }
}
