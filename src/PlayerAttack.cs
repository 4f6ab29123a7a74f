/*
 * Resolves a player's melee attack against a creature: it plays the slash effect, decides hit or
 * miss, and computes and applies damage. AttackIsSuccess returns -1 on a miss or a missing target
 * and 0 for a shield hit. Otherwise it returns the value that the creature's UpdateHP reports.
 * AttackWithWeapon starts from the weapon total, then applies backstab, critical, item and
 * weakness multipliers and Barbarian skills in that order, while a Berserk bonus lands later
 * through a delayed coroutine. The PlayerSlashes reference comes from PlayerUseWeapon in Start and
 * must be set before any attack.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PlayerUseWeapon))]
public class PlayerAttack : MonoBehaviour
{
    private PlayerSlashes PlayerSlashes { get; set; }

    private IEnumerator Start()
    {
        // PlayerUseWeapon may not have set up its PlayerSlashes yet, so the lookup is retried once
        // per frame until it returns a value.
        while (PlayerSlashes == null)
        {
            PlayerSlashes = GetComponent<PlayerUseWeapon>().PlayerSlashes;
            yield return null;
        }

        yield return null;
    }
    
    public int AttackIsSuccess(PlayerSlashes.SlashAudioType slashAudioType, InventoryManager.Item item, CreatureAbility myCreature,
         ResourceManager.CombatAttributes attributes, PlayerManager.Player currentPlayer, bool isSecondChance = false)
    {
        int myDmgs = 0;
        bool isTorch = false;

        // Only a torch that is not empty counts as a torch here, and that switches both the miss
        // and hit effects to the torch sound.
        if (item.resourcesItem.ReturnIfTorchItem() && !item.resourcesItem.IsTorchEmpty())
        {
            isTorch = true;
        }

        // A missing target counts as a miss: the effect still plays, and -1 tells the caller
        // nothing was hit.
        if (myCreature == null) //the attack fail
        {
            PlayerSlashes.StartVFXSlashEffect(item, isTorch == false ? PlayerSlashes.SlashAudioType.Missed : PlayerSlashes.SlashAudioType.Torch);

            return -1;
        }

        // The hit roll also outputs isCriticalHit, which is passed on to the damage calculation.
        if (PlayerFormulas.ReturnIfMeleeAttackHitTarget(currentPlayer, myCreature.MyCreature
            , true, out bool isCriticalHit, item.resourcesItem.isWeaponBroken, false, null) == false) //the attack fail
        {
            PlayerSlashes.StartVFXSlashEffect(item, isTorch == false ? PlayerSlashes.SlashAudioType.Missed : PlayerSlashes.SlashAudioType.Torch);

            return -1;
        }

        if (isTorch)
        {
            slashAudioType = PlayerSlashes.SlashAudioType.Torch;
        }

        PlayerSlashes.StartVFXSlashEffect(item, slashAudioType);

        // A shield hit only logs and myDmgs stays 0, so every successful shield attack returns 0.
        if (item.resourcesItem.resourceClass == ResourcesEnum.Class.Shield)
        {
            AttackWithShield(item);
        }
        else
        {
            myDmgs = AttackWithWeapon(item, myCreature, attributes, isCriticalHit, currentPlayer, isSecondChance);
        }

        return myDmgs;
    }

    // Placeholder for future function
    private void AttackWithShield(InventoryManager.Item item)
    {
        UnityEngine.Debug.Log("Attack with shield! : " + item.resourcesItem.itemName);

    }

    private int AttackWithWeapon(InventoryManager.Item item, CreatureAbility myCurrentCreature,
        ResourceManager.CombatAttributes attributes, bool isCritical, PlayerManager.Player currentPlayer, bool isSecondChance)
    {
        int myDmgs = 0;
        bool isBackStabSuccess = false;

        if (myCurrentCreature != null)
        {
            PlayerFormulas.ReturnWeaponTotalDmg(currentPlayer, attributes, item, true, out myDmgs, out bool isTorchLit);

            // For future status / second effect application
            myCurrentCreature.CreatureHP.CheckSecondaryEffect(currentPlayer, item, myDmgs);

            // A backstab needs three things: the position test, a dagger and a successful
            // BackstabBonus skill roll. It doubles the damage and counts toward both backstab
            // achievements.
            if (IsPlayerBehindCreature(myCurrentCreature) && item.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Dagger &&
                PlayerFormulas.ReturnIfSkillBonusIsSuccess(ResourcesEnum.EffectBonusType.BackstabBonus, currentPlayer))
            {
                isBackStabSuccess = true;

                myDmgs *= 2;

                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CombatBackstab10, true);
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CombatBackstab25, true);
            }

            // A critical hit doubles the damage again unless this is a second-chance attack.
            // Example: a weapon total of 10 becomes 20 after a backstab and 40 after a critical.
            myDmgs = isCritical && isSecondChance == false ? myDmgs *= 2 : myDmgs; //we multiply the total amount by 2 if there is a critical hit

            if (item.resourcesItem.ReturnIfItemIncreasesCreatureDamages(myCurrentCreature.MyCreature, out float totalbonus))
            {
                // The item and weakness multipliers each round after applying. For example, 40 ×
                // 1.25 = 50, then 50 × 1.1 = 55.
                myDmgs = Mathf.RoundToInt(myDmgs * totalbonus);
            }

            if (myCurrentCreature.MyCreature.ReturnCreatureWeaknessWeaponDamages(item.resourcesItem, out float bonus))
            {
                myDmgs = Mathf.RoundToInt(myDmgs * bonus);
            }

            // Unlike the check in AttackIsSuccess, this flag is true for any torch item, empty or
            // not.
            bool isTorch = item.resourcesItem.ReturnIfTorchItem();

            //Barbarian bonus
            if (isSecondChance == false && currentPlayer.attributes.playerClass == Classes.Class.Barbarian)
            {
                if (isCritical == true)
                {
                    if (PlayerFormulas.ReturnIfSkillBonusIsSuccess(ResourcesEnum.EffectBonusType.Rage, currentPlayer))
                    {
                        Skills rageSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(currentPlayer, ResourcesEnum.EffectBonusType.Rage);
                        // Rage replaces the damage with a percentage of it rather than adding to
                        // it: with 40 damage and dmgApplied 150, the result is 60.
                        int dmgs = Mathf.RoundToInt(myDmgs * rageSkill.dmgApplied / 100f);

                        if(DebugPrintManager.Instance.enableSkillsDebug)
                        {
                            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Skills, "Rage skill is applied! : " + myDmgs.ToString() + " " + dmgs.ToString(),
                            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                        }
                       
                        myDmgs = dmgs;
                    }
                }

                if (PlayerFormulas.ReturnIfSkillBonusIsSuccess(ResourcesEnum.EffectBonusType.BerserkAttack, currentPlayer)) //than we add extra damages, following time delay
                {
                    if (DebugPrintManager.Instance.enableSkillsDebug)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Skills, "BerserkAttack Success!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    }

                    float extraPrecisionBonus = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.BerserkPrecision, currentPlayer);

                    Skills berserkSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(currentPlayer, ResourcesEnum.EffectBonusType.BerserkAttack);
                    // The extra damage is a percentage of the post-Rage damage, raised by
                    // BerserkPrecision. For example, 60 × (20 + 5) / 100 = 15.
                    int dmgs = Mathf.RoundToInt(myDmgs * (berserkSkill.dmgApplied + extraPrecisionBonus) / 100f); //we get the amount of extra damages
                    // The coroutine applies this amount later as a separate UpdateHP call, so it
                    // is not part of the value this method returns.
                    StartCoroutine(AddExtraDamages(myCurrentCreature, isCritical, isBackStabSuccess, isTorch, item, dmgs));
                }
            }

            // The value returned to the caller is the result of UpdateHP, not the computed damage
            // itself.
            myDmgs = myCurrentCreature.CreatureHP.UpdateHP(myDmgs, isCritical, isBackStabSuccess, isTorch, item.resourcesItem.isWeaponBroken);
        }

        return myDmgs;
    }

    private IEnumerator AddExtraDamages(CreatureAbility myCurrentCreature, bool isCritical, bool isBackStabSuccess, bool isTorchActive, InventoryManager.Item item, int extraDmgs)
    {
        // Waits PlayerFormulas.extraDamagesDelay seconds, then applies the extra damage with the
        // same critical, backstab and torch flags as the main hit.
        yield return new WaitForSeconds(PlayerFormulas.extraDamagesDelay);

        if (DebugPrintManager.Instance.enableSkillsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Skills, "Extra Damages applied! : " + extraDmgs.ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        myCurrentCreature.CreatureHP.UpdateHP(extraDmgs, isCritical, isBackStabSuccess, isTorchActive, item.resourcesItem.isWeaponBroken);
    }

    /// <summary>
    /// The largest distance between the two projected points at which the player still counts as
    /// behind the creature.
    /// </summary>
    private float minDistanceForBackstab = 0.2f;
    
    private bool IsPlayerBehindCreature(CreatureAbility myCurrentCreature)
    {
        //we take a fixed position in front of the creature.
        Vector3 creaturePosition = myCurrentCreature.transform.position + myCurrentCreature.transform.forward * 3.0f;

        //we take a fixed position in front of the player. We use the 6.0f as the distance is sometimes is not added, and one frame after, it is.
        Vector3 playerPosition = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.transform.forward * 6.0f;

        //we calculate the distance between both positions. If dist is <= than the minDistance , the backstab attack is Successful.
        float dist = Vector3.Distance(creaturePosition, playerPosition);

        // Example: a player standing 3 units behind the creature and facing the same way projects
        // exactly onto the creature's point, a distance of 0. Facing another direction moves the
        // point well beyond 0.2.
        return dist <= minDistanceForBackstab;
    }
}
