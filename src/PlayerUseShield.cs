using System.Collections;
using UnityEngine;

/// <summary>
/// This script will be executed when the player presses the button to be on guard: isGuardSelected should be enabled first
/// </summary>
public class PlayerUseShield : MonoBehaviour
{
    [SerializeField]
    private BoxCollider shieldCollider;
    public float ShieldDuration { get; set; }

    private void OnEnable()
    {
        // The collider starts disabled; only TriggerShield turns it on.
        SetShieldCollider(false);
    }

    public void TriggerShield()
    {
        SetShieldCollider(true);
        // Each trigger starts its own countdown, so an earlier countdown can turn the shield off
        // before a later one ends.
        StartCoroutine(StartCountDown());
    }

    private IEnumerator StartCountDown()
    {
        yield return new WaitForSeconds(ShieldDuration);
        SetShieldCollider(false);
        yield return null;
    }

    private void SetShieldCollider(bool isActive)
    {
        shieldCollider.enabled = isActive;
    }

    /// <summary>
    /// Only fires while the shield collider is enabled.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)) || other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Spell)))
        {
            // If the parried object has a projectile owner, it means its the regular projectile; spells don't have projectile owners... 
            if (other.GetComponentInChildren<ProjectileOwner>(true) != null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "Need to add the durability loss!");
                Destroy(other.gameObject);
            }

            if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)))
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "The shield parried a spell! Need to make sure we want to parry spells!");
            }
        }
    }
}
