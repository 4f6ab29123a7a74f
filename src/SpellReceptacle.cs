using ProtoBuf;
using UnityEngine;

/// <summary>
/// Used for gameplay element were player needs to socket a spell in order to progress
/// </summary>
[System.Serializable, ProtoContract]
public class SpellReceptacle : GameplayTrigger
{
    [Tooltip("Which spell category type needs to be cast on the receptable to activate it.")]
    public ResourcesEnum.SpellType spellType = default;

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
    }

    /// <summary>
    /// Any collider whose children carry a ProjectileOwner with a spell of the matching type
    /// triggers the gameplay; every other collider is ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        var projectileOwner = other.GetComponentInChildren<ProjectileOwner>();
        if (projectileOwner != null)
        {
            if (projectileOwner.MySpell != null)
            {
                if (projectileOwner.MySpell.spellTypeEnum == spellType)
                {
                    // Runs again on every matching hit, so repeated casts trigger again.
                    UpdateBehaviour();
                }
            }
        }
    }
}
