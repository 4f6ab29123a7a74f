/*
 * Decides which stage of the boss fight applies and whether the boss should spin. The stage is the
 * first list entry whose health threshold lies below the creature's current health percent. Spin
 * is chosen when enough spawned columns lie within a tile radius of a position; otherwise the
 * current stage's flag decides. The creature ability is fetched lazily from the manager singleton,
 * and the grid size is copied from the player movement singleton once that exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class BossFightBehavior : MonoBehaviour
{
    public static BossFightBehavior Instance;

    [SerializeField]
    [Tooltip("The minimum nb of columns around to start the check for the spin.")]
    private int minNbOfcolumnsAroundToCheckSpin = 3;

    [Tooltip("The min distance in TILES for the boss fight to trigger the spin if surrounded by columns.")]
    [SerializeField]
    private float minTileDistanceForSpinCheck = 2f;

    /// <summary>
    /// Stays 0 until Start reads it. While it is 0 the spin radius is 0, so only columns exactly at
    /// the position count.
    /// </summary>
    private float gridSize = 0f;

    [System.Serializable]
    public class BossFightStage
    {        
        public string name = "Stage";
        public bool canUsePounceAttack = true;
        [Tooltip("The minimum health percent to trigger the second stage.")]
        [Range(0f, 1f)]
        public float minHealthPercentForCurrentStage;
        public bool canUseSpinAttack;
        [Space(6f)]
        public int maxNbOfColumnsInArena = 10;
        public int minNbOfColumnsInArena = 4;
        public int maxNbOfColumnsSpawnedAtOnce = 3;
        public int maxTilesDistanceAroundPlayer = 5;
    }
   
    /// <summary>
    /// Order matters: Find returns the first entry whose threshold is below the health percent, so
    /// a low threshold placed early would shadow the entries after it.
    /// </summary>
    public List<BossFightStage> bossFightStage = new List<BossFightStage>();

    private CreatureAbility _creatureAbility = null;
    /// <summary>
    /// Looked up from BossFightManager on first read, so that manager's Instance must already be
    /// set by then.
    /// </summary>
    public CreatureAbility CreatureAbility
    {
        get
        {
            if (_creatureAbility == null)
            {
                _creatureAbility = BossFightManager.Instance.ReturnCreatureAbility();
            }
            return _creatureAbility;
        }
        private set { _creatureAbility = value; }
    }

    private void OnEnable() { Instance = this; } 

    /// <summary>
    /// Polls once per frame until the player movement singleton exists, then copies its grid size.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        while (PlayerMovement.Instance == null)
        {
            yield return null;
        }
        gridSize = PlayerMovement.Instance.gridSize;
    }

    public bool ReturnIfShouldSpin(Vector3 currentPosition)
    {
        List<Vector3> allPositions = BossFightManager.Instance.ReturnAllSpawnedColumns();
        // The total count is checked first because fewer columns in the arena can never give
        // enough nearby. Example: a minimum of 3, a distance of 2 tiles and gridSize 1 give a
        // 2-unit radius; columns at distances 1, 2 and 2.5 count as two, so the stage flag
        // decides.
        if (allPositions.Count >= minNbOfcolumnsAroundToCheckSpin)
        {         
            List<Vector3> allRaisedColumnsAround = allPositions.FindAll(x => Vector3.Distance(x, currentPosition) <= minTileDistanceForSpinCheck * gridSize);
            if (allRaisedColumnsAround.Count >= minNbOfcolumnsAroundToCheckSpin)
            {
                return true;
            }

        }
        return ReturnIfCreatureCanSpinAttack();
    }

    private bool ReturnIfCreatureCanSpinAttack()
    {
        var bossFightCurrentStage = ReturnCurrentBossFightStage();
        // Null when no threshold is strictly below the health percent. For example, at 0% health a
        // stage with threshold 0 does not match.
        if (bossFightCurrentStage == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No Boss Fight Stage found! Returning false for Spin Attack!");
            return false;
        }
        return bossFightCurrentStage.canUseSpinAttack;
    }

    /// <summary>
    /// Loop through the BossFightStage List from the first entry to the last. 
    /// The current stage is the first one with a percentage less than the CreatureHp current %.
    /// </summary>
    public BossFightStage ReturnCurrentBossFightStage()
    {
        // The comparison is strict: at exactly 50% health, a stage with threshold 0.5 is skipped.
        return bossFightStage.Find(x => CreatureAbility.CreatureHP.ReturnCurrentCreatureHPPercent() > x.minHealthPercentForCurrentStage);
    }

    /// <summary>
    /// Forces the boss into a stage by setting health just above that stage's threshold; negative
    /// indices are not rejected here.
    /// </summary>
    public void ChangeBossFightStage(int stage)
    {
        if (stage >= bossFightStage.Count)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The stage requested is higher than the number of stages available! Returning!");
            return;
        }
        // Example: maxHP 1000 and threshold 0.5 gives hp 510, which is in that stage; a threshold
        // of 0 gives 10, which keeps the boss alive.
        CreatureAbility.MyCreature.hp = CreatureAbility.MyCreature.maxHP * bossFightStage[stage].minHealthPercentForCurrentStage + 10;
    }

}
