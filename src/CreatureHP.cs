/*
 * Tracks a creature's hit points and applies every kind of damage it takes: trigger hits from
 * projectiles, traps and spells, direct hits through UpdateHP, and damage-over-time ticks through
 * UpdateHPWithDot. Start waits until serialization has finished and MyCreature has been assigned,
 * and only then applies the nightmare multiplier and caches the type string and camera. Hits go
 * from SetProjectileDamages either into UpdateHP or, for spells, through UpdateMagicalProjectile
 * and UpdateHPFromSpell into UpdateHPWithDot; both damage paths end in CreatureIsDeadUpdate. Once
 * HP drops below 1 it calls KillCreature, which awards XP, calls SetDeath and starts
 * StartDeathSequence. The shared IsDead flag makes sure the death runs only once.
 */
using Dravivan.Items;
using System.Collections;
using UnityEngine;

public class CreatureHP : CreatureBase
{
    /// <summary>
    /// Signature of the damage event: dmg is the amount actually subtracted after reduction, and
    /// isKilled is true only for the single call from StartDeathSequence, which passes 0 damage.
    /// </summary>
    public delegate void OnCreatureDamaged(Creatures myCreature, int dmg, bool isKilled);
    /// <summary>
    /// Static, so one subscription receives hits from every creature; UpdateHP raises it after each
    /// hit, but UpdateHPWithDot and the spell path never raise it.
    /// </summary>
    public static event OnCreatureDamaged CreatureIsDamaged;

    /// <summary>
    /// Prefab instantiated at RootJointTr for every hit, DoT tick and XP popup; its root must carry
    /// CreatureDisplayDamage because GetComponent is called on the new instance.
    /// </summary>
    [SerializeField] private GameObject creatureDmgInfo;
    [Tooltip("Set to FALSE, in a village for example, when you don't want a creature to respawn.")]
    public bool canCreatureRespawnOnDeath = true;
    /// <summary>
    /// When true, CheckSecondaryEffect skips the roll against reductionEffect and always goes on to
    /// apply effects.
    /// </summary>
    public bool overrideSecondaryEffect = false;
    /// <summary>
    /// Makes CreatureIsDeadUpdate return false, so HP can fall below 1 without death; the kamikaze
    /// branch calls KillCreature directly and is not blocked by this flag.
    /// </summary>
    [SerializeField] private bool isTheCreatureImmortal;
    /// <summary>
    /// Holds an empty string until Start has run; it is passed to the blood effect on every hit.
    /// </summary>
    private string creatureType = string.Empty;

    private BoxCollider MyBoxCollider { get; set; }

    public Creatures MyCreature { get; set; }

    private Transform mainCameraTransform;
    /// <summary>
    /// Captured in KillCreature from the freeze state before secondary coroutines are stopped; it
    /// chooses between the shard explosion and CreatureDeath.OnDeath.
    /// </summary>
    private bool CreatureExplodeInIceShards { get; set; }

    private IEnumerator Start()
    {
        MyBoxCollider = GetComponent<BoxCollider>();

        if (MyBoxCollider == null || BehaviorTree == null || CreatureMove == null || MyCreatureTriggerGameplay == null)
            throw new MissingComponentException("Missing component for Box Collider or BehaviorTree! or CreatureTriggerGameplay: " + name);

        // These waits run in order, one frame per check, and MyCreature is assigned by other code.
        // Until the last loop exits, the nightmare multiplier, creatureType and
        // mainCameraTransform are all unset.
        while (SerializationManager.Instance == null) { yield return null; }
        while (!SerializationManager.IsSerializationComplete) { yield return null; }
        while (MyCreature == null) { yield return null; }

        // Only the hp field is scaled; for example, hp 100 with nightmareModifier 2 becomes 200,
        // while maxHP keeps its value.
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position).ToString().Contains("Nightmare"))
        {
            MyCreature.hp *= MyCreature.nightmareModifier;
            MyCreature.isCreatureInNightmare = true;
        }

        creatureType = MyCreature.creatureType.ToString();
        mainCameraTransform = Camera.main.transform;
        yield return null;
    }

    /// <summary>
    /// Puts a creature straight into the dead state on load without awarding XP, raising the event
    /// or running the death sequence; it marks the tile, removes the creature from combat by id and
    /// deactivates the object.
    /// </summary>
    public void SetDeathOnReload(string _id)
    {
        IsDeadOnReload = true;
        IsDead = true;
        TileManager.instance.UpdateTileStateInDictionary(transform.position, true);
        CombatManager.Instance.SetCreatureToCombat(false, _id);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        // A hidden creature ignores all trigger contacts, including the kamikaze contact with the
        // player.
        if (MyCreature.IscreatureHidden)
            return;

        SetProjectileDamages(other);
    }

    /// <summary>
    /// The kamikaze check comes first, so touching the player kills the creature through
    /// KillCreature whatever its HP, and it still awards XP.
    /// </summary>
    public void SetProjectileDamages(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && CreatureAbility.MyCreature.isKamikaze)
        {
            IsDead = true;
            KillCreature();
            return;
        }

        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles) || TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Spell))
        {
            // Once dead, the creature ignores further projectile and spell contacts.
            if (IsDead)
                return;

            // The owner is searched for in the colliding object's children; when there is none,
            // the contact does nothing.
            ProjectileOwner projectile = other.GetComponentInChildren<ProjectileOwner>();

            if (projectile != null)
            {
                // A projectile with no creature, player, spell or trap owner deals no damage.
                if (projectile.Creature == null && projectile.Player == null && projectile.MySpell == null && !projectile.IsTrap) return;
                
                // Projectiles fired by a creature of the same creatureType are ignored, so
                // creatures of one kind don't hurt each other.
                if (projectile.Creature != null && projectile.Creature.creatureType == MyCreature.creatureType) return;

                // A purely magical projectile deals only spell damage and skips the physical
                // branches below.
                if (projectile.IsMagicalProjectile && !projectile.IsPhysicalProjectile) { UpdateMagicalProjectile(projectile); return; }

                // A trap's damage is read before ResetOwner(true), and it is applied with no crit
                // or backstab; a magical trap also applies its spell first.
                if (projectile.IsTrap)
                {
                    float dmg = projectile.ReturnProjectileOwnerDmg();
                    if (projectile.IsMagicalProjectile) UpdateMagicalProjectile(projectile);
                    projectile.ResetOwner(true);
                    UpdateHP(Mathf.RoundToInt(dmg), false, false, false, false);
                }
                else if (projectile.Player != null)
                {
                    bool isMissileCrit = false;
                    float dmg = projectile.ReturnPlayerProjectileDmg();
                    float critChance;
                    // Pistols take their crit chance from LuckyShotFirearm and every other item
                    // class from AdditionalProjectileCritHitBonus.
                    if (projectile.Attributes.itemClass == ResourcesEnum.Class.Pistol)
                        critChance = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.LuckyShotFirearm, projectile.Player);
                    else
                        critChance = PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.AdditionalProjectileCritHitBonus, projectile.Player);

                    // The roll is an integer from 0 to 100 inclusive, and a crit happens when roll
                    // <= critChance; a chance of 25 therefore crits on 26 of the 101 possible
                    // rolls.
                    if (UnityEngine.Random.Range(0, 101) <= critChance)
                    {
                        isMissileCrit = true;
                        // The crit doubles the damage before reduction: 15 becomes 30, and with
                        // reductionDmg 20 UpdateHP then applies 24.
                        dmg *= 2;
                    }
                    // reductionDmg is taken once, inside UpdateHP.

                    if (projectile.IsMagicalProjectile) UpdateMagicalProjectile(projectile);
                    projectile.ResetOwner(true);
                    UpdateHP(Mathf.RoundToInt(dmg), isMissileCrit, false, false, false);
                
                    // Ammo and destroy-on-hit items remove the bullet, which requires a
                    // ProjectileThrow on the collider's parents; projectile.Item is read here
                    // without a null check.
                    if (projectile.Item.resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Ammo || PlayerFormulas.ItemDurability.ReturnIfProjectileIsDestroyOnHit(projectile.Item))
                        other.GetComponentInParent<ProjectileThrow>().DestroyBulletTypeAmmo(false);
                }
            }
        }
    }

    private void UpdateMagicalProjectile(ProjectileOwner projectile)
    {
        // A magical projectile with no spell only logs and deals no damage.
        if (projectile.MySpell == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Magical Projectile is null?", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // Called before UpdateHPFromSpell reads spell.spellDmg.
        projectile.UpdateSpellDmgs();
        UpdateHPFromSpell(projectile.MySpell, projectile.Player);
    }

    /// <summary>
    /// Spell damage ignores reductionDmg and crits and goes through UpdateHPWithDot, so it raises
    /// no CreatureIsDamaged event and plays no hit reaction or blood.
    /// </summary>
    private void UpdateHPFromSpell(Spells spell, PlayerManager.Player player)
    {
        if (IsDead)
            return;

        //Base damage from the spell
        int finalDmg = spell.spellDmg;

        //Creature dmg resistance - is the creature weak against that type of element?
        bool isCreatureWeakAgainst = false;
        bool isFireMagicalProjectile = false;
        bool isPoisonMagicalProjectile = false;

        // Only the creature's single weakness value is checked, tested with HasFlag so that
        // combined spell types count. Weakness values with no case here, such as Bleeding, leave
        // damage unchanged.
        switch (MyCreature.creatureWeaknessEnum)
        {
            case Creatures.CreatureResistance.Fire:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.FireArcane))
                {
                    isCreatureWeakAgainst = true;
                    isFireMagicalProjectile = true;
                }
                break;
            case Creatures.CreatureResistance.Light:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.LightArcane))
                    isCreatureWeakAgainst = true;
                break;
            case Creatures.CreatureResistance.Poison:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.PoisonArcane))
                    isCreatureWeakAgainst = true;
                break;
            case Creatures.CreatureResistance.Ice:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.IceArcane))
                    isCreatureWeakAgainst = true;
                break;
            case Creatures.CreatureResistance.Nature:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.NatureArcane))
                    isCreatureWeakAgainst = true;
                break;
            case Creatures.CreatureResistance.Conjuration:
                if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.ConjurationArcane))
                    isCreatureWeakAgainst = true;
                break;
        }

        // A weakness doubles the base damage, so spellDmg 12 becomes 24.
        if (isCreatureWeakAgainst)
            finalDmg *= 2;

        // Fire takes precedence over poison for the display flag, so a fire plus poison spell
        // shows as burning only.
        if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.FireArcane))
            isFireMagicalProjectile = true;
        else if (spell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.PoisonArcane))
            isPoisonMagicalProjectile = true;

        // Secondary effects are applied before the direct damage. With a null player,
        // CheckSecondaryEffect returns at once, so creature-owned and trap spells add no effects.
        CheckSecondaryEffect(player, null, spell.dotDmg, spell);
        UpdateHPWithDot(Mathf.RoundToInt(finalDmg), false, isPoisonMagicalProjectile, isFireMagicalProjectile);
    }

    public int UpdateHP(int dmg, bool isCritical, bool isBackstab, bool isTorch, bool isHitByBrokenWeapon)
    {
        // Returns -1 when the creature is already dead; otherwise it returns the damage actually
        // applied after reduction.
        if (IsDead)
            return -1;

        CreatureDisplayDamage.SpecialTextDisplay textType = CreatureDisplayDamage.SpecialTextDisplay.None;
        bool isMissileOrBackstab = false;

        // Multiply the damage based on the percentage reduction (can be 20 damage when you hit it, but can be higher with upgrades)
        dmg -= Mathf.RoundToInt(dmg * MyCreature.reductionDmg / 100f);

        MyCreature.hp -= dmg;

        // The non-short-circuit & and | give the same results as && and || here. Crit plus
        // backstab is tested first so that it wins over either label alone.
        if (isCritical & isBackstab)
            textType = CreatureDisplayDamage.SpecialTextDisplay.CriticalBackstab;
        else if (isBackstab)
            textType = CreatureDisplayDamage.SpecialTextDisplay.Backstab;
        else if (isCritical)
            textType = CreatureDisplayDamage.SpecialTextDisplay.Critical;

        if (isCritical | isBackstab)
            isMissileOrBackstab = true;

        // The popup is rotated to the player camera's current rotation, while mainCameraTransform
        // is handed to DisplayText.
        CreatureDisplayDamage creatureDmgIndicatorDisplay = Instantiate(creatureDmgInfo, RootJointTr.position, PlayerMovement.Instance.cameraTr.rotation).GetComponent<CreatureDisplayDamage>();
        
        if (isHitByBrokenWeapon) creatureDmgIndicatorDisplay.IsHitByBrokenWeapon = true;

        creatureDmgIndicatorDisplay.DisplayText(isMissileOrBackstab, textType, dmg, mainCameraTransform);

        CreatureBloodEffect.PlayBloodFx(isTorch, creatureType);

        // The death check runs before the event, so a killing hit has already started
        // KillCreature; the hit reaction plays only when the creature survives and is animated.
        if (!CreatureIsDeadUpdate() && !CreatureAbility.MyCreature.isNotAnimated)
            StartCoroutine(AnimController.PlayHitReaction());

        // isKilled is always false here; the killing notification comes from StartDeathSequence
        // after its 0.1 s delay.
        CreatureIsDamaged?.Invoke(MyCreature, dmg, false);

        return dmg;
    }

    public float ReturnCurrentCreatureHPPercent()
    {
        // Uses maxHP unchanged, while Start may have scaled hp by the nightmare modifier.
        return MyCreature.hp / MyCreature.maxHP;
    }

    public void UpdateHPWithDot(int dmg, bool isBleeding, bool isPoison, bool isBurning)
    {
        // Applied with no IsDead check, no reduction, no event and no hit reaction, so every tick
        // subtracts the full amount.
        MyCreature.hp -= dmg;

        CreatureDisplayDamage dmgIndicator = Instantiate(creatureDmgInfo, RootJointTr.position, PlayerMovement.Instance.cameraTr.rotation).GetComponent<CreatureDisplayDamage>();
        dmgIndicator.DisplayText(false, CreatureDisplayDamage.SpecialTextDisplay.None, dmg, mainCameraTransform);
        dmgIndicator.IsBleeding = isBleeding;
        dmgIndicator.IsPoison = isPoison;
        dmgIndicator.IsBurning = isBurning;

        // Any tick that takes HP below 1 triggers death; later ticks do not repeat it because of
        // the IsDead guard.
        CreatureIsDeadUpdate();
    }

    private bool CreatureIsDeadUpdate()
    {
        // An immortal creature never dies through this check, however low its HP goes.
        if (isTheCreatureImmortal)
            return false;

        // Returns true only on the call that switches the creature to dead: hp 0 dies, hp 1
        // survives.
        if (MyCreature.hp < 1 && !IsDead)
        {
            IsDead = true;
            KillCreature();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reuses the damage popup prefab with the XP text type to show the XP gained on a kill.
    /// </summary>
    private void UpdateXPIndicator(int xp)
    {
        CreatureDisplayDamage dmgIndicator = Instantiate(creatureDmgInfo, RootJointTr.position, PlayerMovement.Instance.cameraTr.rotation).GetComponent<CreatureDisplayDamage>();
        dmgIndicator.DisplayText(false, CreatureDisplayDamage.SpecialTextDisplay.XP, xp, mainCameraTransform);
        dmgIndicator.IsBleeding = false;
        dmgIndicator.IsPoison = false;
        dmgIndicator.IsBurning = false;
        dmgIndicator.IsXpString = true;
    }

    public void CheckSecondaryEffect(PlayerManager.Player currentPlayer, InventoryManager.Item item, int dmg, Spells spell = null)
    {
        // The roll runs from 0 to 100 and is compared with reductionEffect; for example, a roll of
        // 40 plus a BloodTaste bonus of 15 gives 55, which passes a reductionEffect of 50.
        int randomNb = UnityEngine.Random.Range(0, 101);

        float bleedingChance = 0;
        float poisonChance = 0;
        float freezeChance = 0;
        float stunChance = 0;
        float fireChance = 0;

        if (currentPlayer != null)
        {
            if (currentPlayer.attributes.playerClass == Classes.Class.Barbarian)
            {
                randomNb += (int)PlayerFormulas.ReturnExtraBonusPerTypeFromEquippedAndSkills(ResourcesEnum.EffectBonusType.BloodTaste, currentPlayer);
                Skills berserkSkill = PlayerManager.Instance.ReturnCurrentPlayerSkill(currentPlayer, ResourcesEnum.EffectBonusType.BerserkAttack);
                bleedingChance += berserkSkill.dmgApplied * berserkSkill.currentLevel;
            }
        }
        else
        {
            if (DebugPrintManager.Instance.enableCombatDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Combat, "There is no Player doing damages! Is it another creature or a spell?", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // Effects apply only when the roll is strictly above reductionEffect, unless the override
        // flag is set.
        if (randomNb > MyCreature.reductionEffect || overrideSecondaryEffect)
        {
            if (item != null)
            {
                // A broken weapon applies no secondary effects at all.
                if (item.resourcesItem.isWeaponBroken)
                    return;

                bleedingChance = PlayerFormulas.ReturnExtraWeaponBonusPerType(ResourcesEnum.EffectBonusType.BleedingBonus, item, currentPlayer);
                poisonChance = PlayerFormulas.ReturnExtraWeaponBonusPerType(ResourcesEnum.EffectBonusType.PoisonBonus, item, currentPlayer);
                freezeChance = PlayerFormulas.ReturnExtraWeaponBonusPerType(ResourcesEnum.EffectBonusType.FreezeBonus, item, currentPlayer);
                stunChance = PlayerFormulas.ReturnExtraWeaponBonusPerType(ResourcesEnum.EffectBonusType.StunBonus, item, currentPlayer);
                fireChance = PlayerFormulas.ReturnExtraWeaponBonusPerType(ResourcesEnum.EffectBonusType.FireBonus, item, currentPlayer);

                // When a weapon has any freeze bonus, bleed, poison, stun and fire are all skipped
                // for that hit.
                if (freezeChance > 0)
                {
                    // An immunity to Ice blocks the freeze; a weakness doubles the value given to
                    // StartFreeze, so a freeze bonus of 3.7 is cast to 3 and becomes 6.
                    if (!ReturnCreatureSecondaryEffectState(out int extraDmgFromResistance, Creatures.CreatureResistance.Ice, (int)freezeChance))
                        StartCoroutine(CreatureAbility.StartFreeze(extraDmgFromResistance));
                }
                else
                {
                    if (bleedingChance > 0)
                    {
                        // The hit damage, doubled on weakness, is cut to 10% for the DoT: 45 gives
                        // 4.5, which rounds to 4, and a weak creature gets 90, which gives 9.
                        if (!ReturnCreatureSecondaryEffectState(out int extraDmgFromResistance, Creatures.CreatureResistance.Bleeding, dmg))
                            StartCoroutine(CreatureSecondaryEffects.DotEffect(bleedingChance, Mathf.RoundToInt(extraDmgFromResistance * 0.1f), true, false, false, 1));
                    }

                    if (poisonChance > 0)
                    {
                        if (!ReturnCreatureSecondaryEffectState(out int extraDmgFromResistance, Creatures.CreatureResistance.Poison, dmg))
                            StartCoroutine(CreatureSecondaryEffects.DotEffect(poisonChance, Mathf.RoundToInt(extraDmgFromResistance * 0.1f), false, true, false, 1));
                    }

                    if (stunChance > 0)
                    {
                        // Stun is tested against the Light resistance, not a stun resistance.
                        if (!ReturnCreatureSecondaryEffectState(out int extraDmgFromResistance, Creatures.CreatureResistance.Light, (int)stunChance))
                            StartCoroutine(CreatureAbility.StartStun(extraDmgFromResistance));
                    }

                    if (fireChance > 0)
                    {
                        if (!ReturnCreatureSecondaryEffectState(out int extraDmgFromResistance, Creatures.CreatureResistance.Fire, dmg))
                            StartCoroutine(CreatureSecondaryEffects.DotEffect(fireChance, Mathf.RoundToInt(extraDmgFromResistance * 0.1f), false, false, true, 1));
                    }
                }
            }
            else
            {
                if (spell == null)
                    return;

                // Unlike HasFlag elsewhere, this matches the exact enum value. Fire plus Ice does
                // nothing on purpose, any other combination matches no case, and spells skip the
                // immunity and weakness check.
                switch (spell.spellTypeEnum)
                {
                    case ResourcesEnum.SpellType.FireArcane | ResourcesEnum.SpellType.IceArcane:
                        break;
                    case ResourcesEnum.SpellType.FireArcane:
                        // The duration is tick count times delay: 5 ticks at 0.5 gives 2.5, and
                        // the tick delay goes in place of the 1 that item effects pass.
                        fireChance = spell.dotTickNb * spell.dotTickDelay;
                        StartCoroutine(CreatureSecondaryEffects.DotEffect(fireChance, spell.dotDmg, false, false, true, spell.dotTickDelay));
                        break;
                    case ResourcesEnum.SpellType.IceArcane:
                        freezeChance = spell.spellDuration;
                        StartCoroutine(CreatureAbility.StartFreeze(freezeChance));
                        break;
                    case ResourcesEnum.SpellType.PoisonArcane:
                        poisonChance = spell.dotTickNb * spell.dotTickDelay;
                        StartCoroutine(CreatureSecondaryEffects.DotEffect(poisonChance, spell.dotDmg, false, true, false, spell.dotTickDelay));
                        break;
                    case ResourcesEnum.SpellType.LightArcane:
                        stunChance = spell.spellDuration;
                        StartCoroutine(CreatureAbility.StartStun(stunChance));
                        break;
                }
            }
        }
    }

    private bool ReturnCreatureSecondaryEffectState(out int incDmg, Creatures.CreatureResistance resistance, int dmg)
    {
        // The incoming value passes through unchanged unless the creature's single weakness
        // matches, in which case it is doubled.
        incDmg = dmg;

        int isCreatureImmuneAgainst = MyCreature.creatureImmunityEnum == resistance ? 1 : 0;
        if ((MyCreature.creatureWeaknessEnum == resistance ? 1 : 0) > 0)
            incDmg *= 2;

        // Returns true when the creature is immune, which tells callers to skip the effect.
        return isCreatureImmuneAgainst > 0;
    }

    public void KillCreature()
    {
        // XP is computed from the creature and shared among all players; the popup and sound play
        // only outside nightmare levels.
        int XP = PlayerFormulas.UpdateAllPlayersXP(PlayerFormulas.ReturnCreatureXPDeath(CreatureAbility.MyCreature), MyCreature.isCreatureInNightmare, false);

        // KillCreature does not check IsDead itself, so its callers set IsDead before calling it.
        if (!MyCreature.isCreatureInNightmare)
        {
            UpdateXPIndicator(XP);
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.addXPFromCreature);
        }

        CombatManager.Instance.SetCreatureToCombat(false, BehaviorTree._Id);
        SetDeath();

        if (CreatureSecondaryEffects != null)
        {
            // The freeze state is read before StopAllRunningCoroutines so that the shard death can
            // still be chosen.
            CreatureExplodeInIceShards = CreatureSecondaryEffects.IsCreatureFrozen;
            CreatureSecondaryEffects.StopAllRunningCoroutines();
        }

        StartCoroutine(StartDeathSequence());
    }

    private void SetDeath()
    {
        // The next move position is handed to CreatureIsDead before the behavior tree and
        // animations are stopped.
        CreatureIsDead(CreatureMove.GetCreatureNextPosition());
        IsDead = true;
        BehaviorTree.StopAllRunningCoroutines();
        if (!CreatureAbility.MyCreature.isNotAnimated)
            AnimController.StopAllAnimations();
        CreatureSpecialAbility.ResetBehaviorOnDeath();

        // Passing true finds these components even on inactive children; each one is flagged only
        // if it exists.
        CreatureAttackEvent creatureAttackEvent = GetComponentInChildren<CreatureAttackEvent>(true);
        CreatureVFXEvent creatureVFXEvent = GetComponentInChildren<CreatureVFXEvent>(true);
        CreatureAudioEvent creatureAudioEvent = GetComponentInChildren<CreatureAudioEvent>(true);
        if (creatureAttackEvent)
            creatureAttackEvent.IsCreatureDead = true;
        if (creatureAudioEvent)
            creatureAudioEvent.IsCreatureDead = true;
        if (creatureVFXEvent)
            creatureVFXEvent.IsCreatureDead = true;
    }

    private IEnumerator StartDeathSequence()
    {
        // The collider is shrunk first and disabled 0.1 s later.
        MyBoxCollider.size = new Vector3(0.1f, 0.1f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        MyBoxCollider.enabled = false;

        // Subscribers get the kill notification with 0 damage, after the collider is disabled and
        // before the death is serialized.
        CreatureIsDamaged?.Invoke(MyCreature, 0, true);

        //Serialize Creature's remaining position, Player Kill Count, IsDead
        SerializationManager.Instance.SetCreatureDead(BehaviorTree, MyCreature.isCreatureInNightmare, canCreatureRespawnOnDeath);
        // A normal death needs a CreatureDeath component on this object; a frozen creature
        // shatters instead.
        if (!CreatureExplodeInIceShards)
            GetComponent<CreatureDeath>().OnDeath();
        else
            CreatureSecondaryEffects.CreatureExplodesInShards();

        if (MyCreatureTriggerGameplay != null)
            MyCreatureTriggerGameplay.CreatureIsDead();

        // Only the shard path destroys the object, and it does so after the trigger gameplay has
        // been told of the death.
        if (CreatureExplodeInIceShards)
            Destroy(gameObject);
    }
}
