using UnityEngine;


/// <summary>
/// For each level in the nightmare, it will call the fade-in and fade-out animations on the Nightmare model.
/// </summary>
public class NightmareLevelTransition : MonoBehaviour
{
    [SerializeField] private bool isFadeIn = true;
    [SerializeField] private float fadeInSpeed = 2f;
    [SerializeField] private float fadeOutpeed = 1f;

    public void TriggerEnter(Collider other)
    {
        // Each trigger plays one direction, with the speed that matches that direction.
        NightmareManager.Instance.StartFadeTransition(isFadeIn, isFadeIn ? fadeInSpeed : fadeOutpeed, true);

        NPCBarksSetup.Instance.SetNightmareBark(NPCBarksSetup.BarkGroupType.Nightmare, NPCBarksSetup.BarkVariableType.Positive);
    }
}
