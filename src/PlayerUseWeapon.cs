using System.Collections;
using UnityEngine;

/// <summary>
/// This event will be executed when the player press the attack button.
/// 
/// ACTION ATTACK BUTTON FOR WEAPON
///     weapon : Bring attack prefabs
///         IsPlayerHarvesting() : Determine if a harvestable target is in front of the player
///         IsPlayerAttacking() : Determine if hit an enemy or the surround
///         PlayerAttack.AttackIsSuccess() : Attack result
/// </summary>
[RequireComponent(typeof(PlayerHarvest))]
[RequireComponent(typeof(PlayerAttack))]
public class PlayerUseWeapon : MonoBehaviour
{
    [Tooltip("Max heigth from ground to check the harvesting item")]
    [SerializeField]
    private Vector3 playerHarvestRaycastOffset = new Vector3(0, 0.5f, 0);
    [SerializeField]
    private LayerMask myLayerMaskHarvesting;
    [SerializeField]
    private LayerMask myLayerMaskMelee;

    [SerializeField]
    private GameObject playerSlashes;
    public PlayerSlashes PlayerSlashes { get; set; }
    private PlayerHarvest PlayerHarvest { get; set; }
    private PlayerAttack PlayerAttack { get; set; }

    private float maxDistanceRaycast;
    private Vector3 playerOffset;
    private Transform myPlayerTr { get; set; }

    public delegate void OnPlayerSwingWeapon();
    public static event OnPlayerSwingWeapon PlayerSwingsWeapon;

    private IEnumerator Start()
    {
        // Requires an object with the PlayersSlashes tag in the scene, otherwise this throws; the
        // copy is named after the parent to identify the player.
        GameObject go = Instantiate(playerSlashes, GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayersSlashes)).transform);
        go.name = transform.parent.name;

        PlayerHarvest = GetComponent<PlayerHarvest>();
        PlayerAttack = GetComponent<PlayerAttack>();

        // Raycasts use myPlayerTr, so PlayerAttackChoice must not run before this wait ends.
        while (PlayerPositionManager.Player == null)
        {
            yield return null;
        }

        myPlayerTr = PlayerPositionManager.Player.transform;
        // Includes inactive children, since the slashes object may start disabled.
        PlayerSlashes = go.GetComponentInChildren<PlayerSlashes>(true);
        playerOffset = Vector3.up * PlayerMovement.Instance.rayCastHeigth;
        maxDistanceRaycast = PlayerMovement.Instance.MaxRaycastDistance;
    }

    private void OnDisable()
    {
        if (PlayerSlashes != null)
        {
            PlayerSlashes.DisableSlashes();
        }
    }



    /// <summary>
    /// Resolves a weapon swing: harvests the target in front of the player if there is one,
    /// otherwise attacks forward (with a possible second attack).
    /// Returns -1 when the used object is not a weapon.
    /// </summary>
    public int PlayerAttackChoice(bool isWeapon, System.Type type, ResourceManager.CombatAttributes attributes, InventoryManager.Item item, PlayerManager.Player currentPlayer, bool canReach, out bool isHarvesting, out ResourcesEnum.CraftingToolRequirement harvestingRequirement)
    {
        int attackDamages = 0;
        isHarvesting = false;
        harvestingRequirement = ResourcesEnum.CraftingToolRequirement.None;

        // Attack only if the object is a weapon
        if (!isWeapon)
        {
            // -1 separates "not a weapon" from 0, which a weapon swing returns for a harvest or a
            // failed attack.
            return -1;
        }

        if (DebugPrintManager.Instance.enableWeaponStatsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat,
            "Attacking with item.Type: " + type + " attributes.maxAtkDmg : " + attributes.maxAtkDmg + " attributes.minAtkDmg : " + attributes.minAtkDmg);
        }

        // Harvesting is tested first, so a harvestable object in range takes priority over any
        // enemy.
        isHarvesting = IsPlayerHarvesting(out RaycastHit hit, out harvestingRequirement);

        //Trigger an action based on "Player Swings Weapon"
        PlayerSwingsWeapon?.Invoke();

        if (isHarvesting)
        { //Harvest, like an axe swing toward a harvestable tree or stone breaking apart
            PlayerHarvest.HarvestItem(hit.transform.gameObject);

            // For tool durability loss
            PlayerFormulas.DurabilityDmg.SetItemDurabilityLoss(0f, item.resourcesItem.IsHarvestingTool(harvestingRequirement) ? PlayerFormulas.DurabilityDmg.DurabilityType.HarvestingTool : PlayerFormulas.DurabilityDmg.DurabilityType.NoHarvestingTool, item);

            StartCoroutine(TutorialManager.Instance.DisplayTutorialDelay(new() { TutorialManager.TutorialSection.HarvestingResources }, -1));
        }
        else
        { //Melee / Ranged Weapons, like daggers swing, longsword swing and bow/xbow shot forward
            PlayerSlashes.SlashAudioType myCategoryType = IsPlayerAttacking(out CreatureAbility myCurrentCreature);
            // Out of reach always counts as a miss, and no creature is passed.
            if (canReach)
            {
                attackDamages = PlayerAttack.AttackIsSuccess(myCategoryType, item, myCurrentCreature, attributes, currentPlayer);

                // Second attack if success
                if (attackDamages > 0 && PlayerFormulas.ReturnIfSkillBonusIsSuccess(ResourcesEnum.EffectBonusType.SecondAttackChanceBonus, currentPlayer))
                {
                    StartCoroutine(EnableSecondAttack(attributes, item, currentPlayer));
                }
            }
            else
            {
                attackDamages = PlayerAttack.AttackIsSuccess(PlayerSlashes.SlashAudioType.Missed, item, null, attributes, currentPlayer);
            }
        }
        return attackDamages;
    }

    private IEnumerator EnableSecondAttack(ResourceManager.CombatAttributes attributes, InventoryManager.Item item, PlayerManager.Player currentPlayer)
    {
        // The target is raycast again after the delay, so the second strike may hit something else
        // or miss.
        yield return new WaitForSeconds(PlayerFormulas.secondAttackDelay);

        PlayerSlashes.SlashAudioType myCategoryType = IsPlayerAttacking(out CreatureAbility myCurrentCreature);
        PlayerAttack.AttackIsSuccess(myCategoryType, item, myCurrentCreature, attributes, currentPlayer, true);
    }

    public void PlayerUsesParryWeapon()
    {
        PlayerSlashes.SpawnParryPrefabEffect();
    }

    /// <summary>
    /// This verify if the player is harvesting something specific
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    private bool IsPlayerHarvesting(out RaycastHit hit, out ResourcesEnum.CraftingToolRequirement harvestingRequirement)
    {
        //There is no specific requirement to harvest, just need to melee
        harvestingRequirement = ResourcesEnum.CraftingToolRequirement.None;

        // This ray starts at the fixed harvest offset, while melee uses the player movement ray
        // height.
        if (Physics.Raycast(myPlayerTr.position + playerHarvestRaycastOffset, myPlayerTr.forward, out hit, maxDistanceRaycast, myLayerMaskHarvesting))
        {
            //Adequate harvesting tool requirement
            if (DebugPrintManager.Instance.enableHarvestingDebug)
            {
                Utils.DebugCustomDisplay(true, hit.transform.gameObject, Utils.DebugCode.Informative, hit.point.ToString() + " " + hit.transform.name);
            }
            if (hit.transform.gameObject.TryGetComponent<HarvestingProgress>(out HarvestingProgress harvestingProgress))
            {
                harvestingRequirement = harvestingProgress.ReturnHarvestingResourceClass();
            }
            // A hit on the harvest layer counts as harvesting even without a HarvestingProgress,
            // leaving the requirement as None.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Verify if the player attack something with any equippment
    /// </summary>
    /// <param name="myCurrentCreature"></param>
    /// <returns></returns>
    private PlayerSlashes.SlashAudioType IsPlayerAttacking(out CreatureAbility myCurrentCreature)
    {
        myCurrentCreature = null;
        if (Physics.Raycast(myPlayerTr.position + playerOffset, myPlayerTr.forward, out RaycastHit hit, maxDistanceRaycast, myLayerMaskMelee))
        {
            // Enemy is decided by the hit transform's tag, but CreatureAbility is read from the
            // hit collider, which can be null if they differ.
            if (hit.transform.tag == TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy))
            {
                myCurrentCreature = hit.collider.gameObject.GetComponent<CreatureAbility>();
                return PlayerSlashes.SlashAudioType.Creature;
            }

            if (DebugPrintManager.Instance.enableSlashDamagesDebug)
            {
                Utils.DebugCustomDisplay(true, hit.transform.gameObject, Utils.DebugCode.Combat, hit.point.ToString() + " " + hit.transform.name);
            }

            // Any non-enemy hit on the melee mask counts as a wall.
            return PlayerSlashes.SlashAudioType.Wall;
        }

        return PlayerSlashes.SlashAudioType.Missed;
    }
}
