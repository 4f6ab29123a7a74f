/*
 * Lets the player harvest a hit object by playing a slash sound, then advancing that object's
 * HarvestingProgress. It uses the slash component that it fetches from PlayerUseWeapon.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerUseWeapon))]
public class PlayerHarvest : MonoBehaviour
{
    private PlayerSlashes PlayerSlashes { get; set; }

    private System.Collections.IEnumerator Start()
    {
        // Polls once per frame until PlayerUseWeapon exposes its slash component, which can be set
        // later than this Start.
        while (PlayerSlashes == null)
        {
            PlayerSlashes = GetComponent<PlayerUseWeapon>().PlayerSlashes;
            yield return null;
        }

        yield return null;
    }

    public void HarvestItem(GameObject hitObject)
    {
        if (hitObject == null)
        {
            return;
        }

        PlayerSlashes.StartAudioEffectAttack(global::PlayerSlashes.SlashAudioType.None);

        hitObject.GetComponent<HarvestingProgress>().UpdateProgress();
    }
}
