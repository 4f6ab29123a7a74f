using UnityEngine;

/// <summary>
/// Flame of a torch model held in a hand (party and character preview). It shows the torch item
/// it was given: full light while the torch burns well, half light once it is weak, and the flame
/// goes out (the object is switched off) when the torch is spent. TorchPlayer reports those
/// changes for every torch it burns; only the model showing that item follows them.
/// </summary>
public class Torchelight : MonoBehaviour
{
    public enum TorchIntensity
    {
        None,
        Half,
        Full
    }

    [SerializeField]
    [Tooltip("Light of the flame; the intensity it has in the scene is the full intensity.")]
    private Light torchLight;

    [SerializeField]
    [Tooltip("Share of the full intensity kept while the torch burns at half.")]
    private float halfIntensityRatio = 0.5f;

    public ResourcesItem TorchItem { get; set; }

    private float? FullIntensity { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription across repeated enables.
        TorchPlayer.TorchLightHasChanged -= UpdateTorchEffectWhenHeld;
        TorchPlayer.TorchLightHasChanged += UpdateTorchEffectWhenHeld;
    }

    private void OnDisable()
    {
        TorchPlayer.TorchLightHasChanged -= UpdateTorchEffectWhenHeld;
    }

    /// <summary>
    /// Ignored unless torchItem is the item this model shows. None puts the flame out; the caller
    /// switches the object back on before lighting it again.
    /// </summary>
    public void UpdateTorchEffectWhenHeld(TorchIntensity torchIntensity, ResourcesItem torchItem, bool isFromPlayer)
    {
        if (torchItem != TorchItem)
        {
            return;
        }

        if (torchIntensity == TorchIntensity.None)
        {
            gameObject.SetActive(false);
            return;
        }

        if (torchLight == null)
        {
            torchLight = GetComponentInChildren<Light>(true);
        }

        if (torchLight != null)
        {
            if (!FullIntensity.HasValue)
            {
                FullIntensity = torchLight.intensity;
            }

            torchLight.intensity = torchIntensity == TorchIntensity.Full ? FullIntensity.Value : FullIntensity.Value * halfIntensityRatio;
        }
    }
}
