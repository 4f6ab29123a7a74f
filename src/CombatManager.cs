/*
 * Tracks whether the team is in combat, drives combat music, and applies creature attacks to the
 * team. Creatures report their combat state by id, and music fades in when the first one joins and
 * out when none remain. Attack targets come from the creature's facing relative to the player: the
 * angle picks which two slots form the front row, and a dead front character exposes the slot
 * behind. Physical hits pass hit, critical, block, armor and trait checks before health drops,
 * while projectiles and spells arrive through the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CombatManager : MonoBehaviour
{
    public static CombatManager Instance;

    Transform PlayerTr {get; set;}
    bool isTeamInCombat;

    public bool IsTeamInCombat 
    {
        // Reports true while any tracked creature is in combat, and falls back to the stored flag
        // only when none is.
        get { 
            return ReturnIfTeamIsInCombat();
        } 
        // The setter starts or stops music directly and leaves isMusicPlaying unchanged.
        set 
        {
            isTeamInCombat = value;
            SetCombatMusic(value);
        }
    }

    [Tooltip("Enable Combat Music")]
    [SerializeField]
    private bool enableCombatMusic;
    [ConditionalHide("enableCombatMusic", true)]
    [SerializeField]
    private bool isLevelSpecific;
    [SerializeField, ConditionalHide("isLevelSpecific", true)]
    private AreaLocation.AreaLocationName areaLocationName;
    /// <summary>
    /// Refreshed from PlayerManager on every trigger hit, before spells are applied.
    /// </summary>
    List<PlayerManager.Player> MyPlayersInTeam {get; set;} = new List<PlayerManager.Player>();

    /// <summary>
    /// Maps creature id to whether that creature is currently in combat. Entries stay until
    /// ClearCreatureInCombatDictionary is called.
    /// </summary>
    Dictionary<string, bool> dictOfCreaturesInCombat = new Dictionary<string, bool>();

    /// <summary>
    /// Guards SetCreatureToCombat so the fade-in and fade-out each run once per combat.
    /// </summary>
    bool isMusicPlaying;
    bool isTeamInvisible;
    bool isTeamIgnoreDmgs;

    private bool ReturnIfTeamIsInCombat()
    {
        foreach(KeyValuePair<string, bool> dictEntry in dictOfCreaturesInCombat)
        {
            if (dictEntry.Value)
            {
                return true;
            }
        }        
        return isTeamInCombat;
    }

    public bool IsTeamInvisible 
    {
        get { 
            return isTeamInvisible;
        } 
        set 
        {
            isTeamInvisible = value;
        }
    }

    public bool IsTeamIgnoreDmgs 
    {
        get { 
            return isTeamIgnoreDmgs;
        } 
        set 
        {
            isTeamIgnoreDmgs = value;
        }
    }

    private void OnEnable() 
    {
        if (Instance == null) Instance = this;    
    }

    /// <summary>
    /// Waits one frame at a time until PlayerMovement exists, then caches the player transform that
    /// ReturnTeamPosition measures against.
    /// </summary>
    IEnumerator Start()
    {
        while (PlayerMovement.Instance == null) yield return null;
        PlayerTr = PlayerMovement.Instance.playerTr;
    }

    private void SetCombatMusic(bool isStarting)
    {
        // Music changes only when enabled and, if isLevelSpecific is set, only while the player is
        // in areaLocationName.
        if (!enableCombatMusic) return;

        if (!isLevelSpecific || (isLevelSpecific && areaLocationName == PlayerManager.AreaLocationName))
        {
            if(MusicManager.Instance != null)
            {
                if (isStarting) MusicManager.Instance.FadeInCombatMusic();
                else MusicManager.Instance.FadeOutCombatMusic();
            }
        }
    }

    public void SetCreatureToCombat(bool isInCombat, string _id)
    {
        // Empty ids are ignored, so they never count toward combat.
        if (string.IsNullOrEmpty(_id)) return;
        if (dictOfCreaturesInCombat.ContainsKey(_id)) dictOfCreaturesInCombat[_id] = isInCombat;
        else dictOfCreaturesInCombat.Add(_id, isInCombat);

        // The count is taken after the update. It reaches exactly 1 when the first creature enters
        // combat, which starts the music, and 0 when the last one leaves, which stops it.
        var trues = dictOfCreaturesInCombat.Where(x => x.Value).Select(x => x.Value).ToList();
        if (trues != null)
        {
            if (trues.Count == 1 && !isMusicPlaying)
            {
                SetCombatMusic(true);
                isMusicPlaying = true;
            } 
            else if (trues.Count < 1 && isMusicPlaying)
            {
                SetCombatMusic(false);
                isMusicPlaying = false;
            } 
        }
    }

    public void ClearCreatureInCombatDictionary()
    {
        // Resets isMusicPlaying without fading the music out.
        dictOfCreaturesInCombat.Clear();
        isMusicPlaying= false;
    }

    public void PlayerIsAttackedPhysical(Transform CreatureTr, Creatures currentCreature, int dmg, Spells spellEffect)
    {
        // Each returned player is attacked separately, so a group attack can hit several players
        // with independent rolls.
        List<PlayerManager.Player> myPlayers = ReturnPlayerAvailableForAttack(CreatureTr, currentCreature.isAttackGroup);
        for (int i = 0; i < myPlayers.Count; i++)
        {
            bool isCreatureCriticalMelee;
            if (PlayerFormulas.ReturnIfMeleeAttackHitTarget(myPlayers[i], currentCreature, false, out isCreatureCriticalMelee)) 
            {
                int hitDmg = dmg;
                if (isCreatureCriticalMelee){
                    // A critical hit doubles dmg for this player only.
                    hitDmg *= 2;
                }

                if (PlayerFormulas.ReturnIfBlockSuccess(myPlayers[i], currentCreature, hitDmg))
                {
                    // A successful block spares only this player; the others are still attacked.
                    continue;
                }

                // For example, a critical hit turns 10 damage into 20, armor might bring that to
                // 14.6, which rounds to 15, and Arachnophobia against a spider makes it 30.
                int myFinalDmg = Mathf.RoundToInt(PlayerFormulas.ReturnDamagesWithArmorReduction(myPlayers[i], hitDmg));
                bool isPlayerPoisoned;
                // isPlayerPoisoned is only used in the debug message below.
                PlayerFormulas.PlayerResistsTheEffect(myPlayers[i], spellEffect, SpellsManager.Instance.ReturnResistanceForSpell(spellEffect), currentCreature, out isPlayerPoisoned);

                if (currentCreature.creatureType == Creatures.CreatureType.Spider && PlayerManager.Instance.ReturnIfPlayerHasTrait(myPlayers[i], Traits.TraitsClass.Arachnophobia)) 
                {
                    if (DebugPrintManager.Instance.enableCombatDebug) Utils.DebugCustomDisplay (true, gameObject, Utils.DebugCode.LowWarning, "The Player is affected by the Arachnophobia trait and is x2 damaged: " + myPlayers[i].attributes.name + " Creature: " + currentCreature.creatureName);
                    myFinalDmg *= 2;
                }

                if (DebugPrintManager.Instance.enableCombatDebug) Utils.DebugCustomDisplay (true, gameObject, Utils.DebugCode.LowWarning, "Creature is attacking physical: should poison? "+ isPlayerPoisoned);

                // Damage is passed as a negative health change.
                PlayerFormulas.UpdatePlayerHealth(myPlayers[i], -myFinalDmg);
            }
        }
    }

    private List<PlayerManager.Player> ReturnPlayerAvailableForAttack(Transform CreatureTr, bool isAttackGroup)
    {
        List<PlayerManager.Player> myPlayers = new List<PlayerManager.Player>();
        List<int> myPlayerInOrder = new List<int>();

        // eulerAngles.y lies in [0, 360), so the direction checks below only see values from 0 to
        // 360.
        var myTeamPos = ReturnTeamPosition(CreatureTr);
        float offSet = 0.1f; // not sure about this, but sounds good
        List<UICharacterInGame> UICharactersInGame = PlayerManager.Instance.uICharacterInGamePosition.GetComponentsInChildren<UICharacterInGame>().ToList();

        // For example, 90 becomes 90.1 and rounds to 90, giving direction 1, while 359.6 becomes
        // 359.7 and rounds to 360, giving direction 3.
        int myAngle = Mathf.RoundToInt((myTeamPos + offSet));

        // Each direction lists the two front slots first and the two slots behind them second,
        // paired by position; direction 0 pairs slot 2 with 0 and slot 3 with 1.
        if (ReturnOrientationDirection(myAngle) == 0)
            {
                myPlayerInOrder = ReturnIfOneCharacterCanBeHit(UICharactersInGame, new List<int>(){2, 3}, new List<int>(){0, 1});
            }
        else if (ReturnOrientationDirection(myAngle) == 1)
            {
                myPlayerInOrder = ReturnIfOneCharacterCanBeHit(UICharactersInGame, new List<int>(){1, 3}, new List<int>(){0, 2});
            }
        else if (ReturnOrientationDirection(myAngle) == 2)
            {
                myPlayerInOrder = ReturnIfOneCharacterCanBeHit(UICharactersInGame, new List<int>(){0, 1}, new List<int>(){2, 3});
            }
        else 
            {
                myPlayerInOrder = ReturnIfOneCharacterCanBeHit(UICharactersInGame, new List<int>(){0, 2}, new List<int>(){1, 3});
            }

        // Keeps only living team members standing in the chosen slots, so a dead or empty back
        // slot yields no target there.
        for (int i = 0; i < UICharactersInGame.Count; i++)
        {
            for (int j = 0; j < myPlayerInOrder.Count; j++)
            {
                if (UICharactersInGame[i].CharacterInGameSlotCurrentPosition == myPlayerInOrder[j] && UICharactersInGame[i].MyPlayer != null && UICharactersInGame[i].MyPlayer.attributes.isInTeam && !UICharactersInGame[i].MyPlayer.IsPlayerDead)
                {
                    myPlayers.Add(UICharactersInGame[i].MyPlayer);
                }
            }
        }

        // Single-target attacks drop one candidate at random, so two candidates become one.
        if (!isAttackGroup && myPlayers.Count > 1)
        {
            myPlayers.RemoveAt(Random.Range(0, myPlayers.Count));
        }

        return myPlayers;

    }

    /// <summary>
    /// For angles from 0 to 360: 0 to 44 gives 0, 45 to 134 gives 1, 135 to 224 gives 2, and 225 to
    /// 360 gives 3.
    /// </summary>
    private int ReturnOrientationDirection(int angle)
    {
        if (angle > -45 && angle < 45)
        {
            return 0;
        }
        else if ((angle > 44 && angle < 135) || (angle > -315 && angle < -225))
        {
            return 1;
        }
        else if (angle > 134 && angle < 225)
        {
            return 2;
        }
        else 
        {
            return 3;
        }
    }

    /// <summary>
    /// Index j of the two lists must line up. A dead character at firstRowPlayers[j] adds
    /// secondRowPlayers[j] instead, exposing the character behind, while an empty or non-team front
    /// slot adds nothing.
    /// </summary>
    private List<int> ReturnIfOneCharacterCanBeHit(List<UICharacterInGame> UICharactersInGame, List<int> firstRowPlayers, List<int> secondRowPlayers)
    {
        List<int> myPlayerInOrder = new List<int>();
        for (int i = 0; i < UICharactersInGame.Count; i++)
        {
            for (int j = 0; j < firstRowPlayers.Count; j++)
            {
                if (UICharactersInGame[i].CharacterInGameSlotCurrentPosition == firstRowPlayers[j] && UICharactersInGame[i].MyPlayer != null && UICharactersInGame[i].MyPlayer.attributes.isInTeam)
                {
                    if (UICharactersInGame[i].MyPlayer.IsPlayerDead)
                    {
                        myPlayerInOrder.Add(secondRowPlayers[j]);
                    }
                    else 
                    {
                        myPlayerInOrder.Add(firstRowPlayers[j]);
                    }
                }
            }
        }
        return myPlayerInOrder;
    }

    private float ReturnTeamPosition(Transform CreatureTr)
     {
         // Measures the yaw between the creature's forward direction and the player's forward
         // direction.
         var angle = Quaternion.FromToRotation (CreatureTr.TransformDirection (Vector3.forward), PlayerTr.TransformDirection (Vector3.forward)).eulerAngles.y;

         return angle;
     }

    /// <summary>
    /// Lets an attack effect reuse the trigger handling with a collider it passes in.
    /// </summary>
    public void CreatureAttackVFX(Collider collider)
    {
        OnTriggerEnter(collider);
    }

    private void OnTriggerEnter(Collider other)
    {
        // tag.Contains matches any tag that includes the projectile or spell tag name.
        if (other.tag.Contains(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)) || other.tag.Contains(TagsList.ReturnSelectedTag(TagsList.TagsLists.Spell)))
        {
            ProjectileOwner projectileOwner = other.gameObject.GetComponentInChildren<ProjectileOwner>();
            if (projectileOwner == null) return;

            ReturnAllPlayersInTeam();

            // An owner with no spell, player, creature or trap source does nothing.
            if (projectileOwner.MySpell == null && projectileOwner.Player == null && projectileOwner.Creature == null && !projectileOwner.IsTrap) return;

            if (projectileOwner.IsMagicalProjectile)
            {
                // A magical projectile with only a spell set deals nothing here, but its owner
                // component is still destroyed below.
                if (projectileOwner.Creature != null || projectileOwner.Player != null || projectileOwner.IsTrap)
                {
                    // Spells hit every team member regardless of facing.
                    for (int i = 0; i < MyPlayersInTeam.Count; i++)
                    {
                        ResourcesEnum.ResistanceType res;
                        PlayerFormulas.PlayerIsAttackedWithSpell(MyPlayersInTeam[i], projectileOwner.MySpell, out res);

                        bool isPlayerResistsTheEffect;
                        PlayerFormulas.PlayerResistsTheEffect(MyPlayersInTeam[i], projectileOwner.MySpell, res, projectileOwner.Creature, out isPlayerResistsTheEffect);
                    }
                    UICharacterDmgFeedback.Instance.SetSpellEffect(projectileOwner.MySpell);
                }
            }
            else 
            {
                // Melee
                bool isAttackGroup = false;
                if (projectileOwner.Creature != null)
                {
                    isAttackGroup = projectileOwner.Creature.isAttackGroup;
                }
                // When the root object is tagged as a projectile, its transform is used for the
                // facing check; otherwise the owner's own transform is used.
                Transform CreatureTr = projectileOwner.transform.root.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles)) ? projectileOwner.transform.root : projectileOwner.transform;
                List<PlayerManager.Player> myPlayers = ReturnPlayerAvailableForAttack(CreatureTr, isAttackGroup);
                if (myPlayers.Count < 1) return;
                // One target is picked at random from the candidates, even for group attacks.
                PlayerManager.Player randomPlayer = myPlayers.Count > 1 ? myPlayers[Random.Range(0, myPlayers.Count)] : myPlayers[0];
                int myFinalDmg = Mathf.RoundToInt(PlayerFormulas.ReturnDamagesWithArmorReduction(randomPlayer, projectileOwner.ReturnProjectileOwnerDmg()));
                PlayerFormulas.UpdatePlayerHealth(randomPlayer, -myFinalDmg);
            }

            // Only the ProjectileOwner component is destroyed, not its GameObject, so the same
            // object cannot deal damage again through this component.
            if (projectileOwner != null) Destroy(projectileOwner);
        }
    }

    private void ReturnAllPlayersInTeam()
    {
        MyPlayersInTeam.Clear();
        // Replaces the list with the one PlayerManager returns.
        MyPlayersInTeam = PlayerManager.Instance.ReturnAllCharacterInTeam();
    }
}
