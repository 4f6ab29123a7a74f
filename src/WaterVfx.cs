/*
 * Plays a short bubble burst when the player takes damage or talks, but only while the water
 * manager reports the player in water. Handlers are hooked to static events while the component is
 * enabled and unhooked when it is disabled. The particle system is cached in Start, so events
 * raised before then are skipped.
 */
using UnityEngine;

/// <summary>
/// Script to set the players vfx underwater.
/// </summary>
public class WaterVfx : MonoBehaviour
{
    [SerializeField] private GameObject waterBubbleVfx;
    [SerializeField] private Transform bubblePosition;
    private ParticleSystem BubbleEffect { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps this handler from being subscribed twice if OnEnable runs
        // again.
        PlayerFormulas.PlayerIsDamaged -= PlayerIsDamaged;
        PlayerFormulas.PlayerIsDamaged += PlayerIsDamaged;

        QuestGamePlayCustomEvents.PlayerIsTalkingUnderwater -= PlayUnderwaterBubbleEffect;
        QuestGamePlayCustomEvents.PlayerIsTalkingUnderwater += PlayUnderwaterBubbleEffect;
    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDamaged -= PlayerIsDamaged;
        QuestGamePlayCustomEvents.PlayerIsTalkingUnderwater -= PlayUnderwaterBubbleEffect;
    }

    private void PlayerIsDamaged(PlayerManager.Player currentPlayer, int dmg, bool isPoison)
    {
        PlayUnderwaterBubbleEffect();
    }

    private void Start()
    {
        if (waterBubbleVfx != null)
        {
            BubbleEffect = waterBubbleVfx.GetComponent<ParticleSystem>();
        }
    }

    /// <summary>
    /// function to play a small bubble burst underwater.
    /// </summary>
    public void PlayUnderwaterBubbleEffect()
    {
        if (WaterManager.Instance != null && WaterManager.Instance.IsPlayerInWater && BubbleEffect != null)
        {
            // Stopping first restarts the burst from its beginning if one is still playing.
            BubbleEffect.Stop();
            BubbleEffect.Play();

            PlayerAudio.Instance.PlayUnderwaterEffect();
        }
    }
}
