/*
 * Applies a fixed damage amount to the player's team when the player steps on a spike trap, with
 * the amount chosen at start from the linked spike trap's difficulty. StartDamages receives the
 * colliding object and, for the player, starts a coroutine. If the player is moving, it measures
 * their distance to the trap twice, a short delay apart, to tell whether they are leaving. Leaving
 * hits only the characters returned for the opposite direction of travel, while approaching or
 * standing still hits the whole team.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Control for the step on traps
/// </summary>
public class TrapDamage : MonoBehaviour
{
    [Tooltip("Will check and damage the player if set to TRUE")]
    [SerializeField]
    bool shouldPlayerBeDamaged = true;

    [Tooltip("Reference to the spike trap for checking the dmgs")]
    [SerializeField]
    TrapSpikes trapSpikesRef;

    [Tooltip("When the trap is fully extended, the trap does the damages.")]
    [SerializeField]
    int trapMaxDmgFullExtension = 25;

    [Serializable]
    public class SpikeDifficultyDamages
    {
        public TrapSpikes.SpikeDifficultyLevel difficultyLevel;
        public int trapDamages;
    }

    [SerializeField]
    List<SpikeDifficultyDamages> trapSpikesDamagesList;

    [SerializeField]
    float delayBetweenTwoDistanceCheck = 0.1f;

    public bool SetPlayerCanBeDamaged
    {
        get { return shouldPlayerBeDamaged; }
        set { shouldPlayerBeDamaged = value; }
    }

    private void Start()
    {
        // The first list entry whose difficulty matches the spike trap's wins; if none matches,
        // the Inspector value of trapMaxDmgFullExtension is kept.
        for (int idx = 0; idx < trapSpikesDamagesList.Count; ++idx)
        {
            if (trapSpikesDamagesList[idx].difficultyLevel == trapSpikesRef.spikeDifficulty)
            {
                trapMaxDmgFullExtension = trapSpikesDamagesList[idx].trapDamages;
                break;
            }
        }
    }

    /// <summary>
    /// Main method to control for the damages
    /// </summary>
    /// <param name="other">Player or Enemy</param>
    public void StartDamages(Collider other)
    {
        // Get player
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && shouldPlayerBeDamaged)
        {
            StartCoroutine(CalculateTotalDamages(true));
        }
    }

    /// <summary>
    /// Calculate the total damage sent to the tile
    /// </summary>
    IEnumerator CalculateTotalDamages(bool isPlayer)
    {
        Transform playerTr = PlayerMovement.Instance.playerTr;
        // StartDamages always passes true, so the branch taken depends only on whether the player
        // is moving.
        if (isPlayer && PlayerMovement.Instance.IsMoving)
        {
            float distFromPlayer1stPos = Vector3.Distance(transform.position, playerTr.position);

            yield return new WaitForSeconds(delayBetweenTwoDistanceCheck);

            float distFromPlayer2ndPos = Vector3.Distance(transform.position, playerTr.position);

            ///when player's going away from the trap, only first row takes dmgs
            if (distFromPlayer1stPos < distFromPlayer2ndPos)
            {
                List<PlayerManager.Player> playerWithDMGs = new List<PlayerManager.Player>();

                // Each direction is mapped to its opposite before asking for first-row characters;
                // any other direction value leaves the list empty, which is still passed to
                // DmgPlayers.
                switch (PlayerMovement.Instance.playerDirection)
                {
                    case PlayerMovement.PlayerDirection.Right:
                        playerWithDMGs.AddRange(PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Left));
                        break;
                    case PlayerMovement.PlayerDirection.Left:
                        playerWithDMGs.AddRange(PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Right));
                        break;
                    case PlayerMovement.PlayerDirection.Up:
                        playerWithDMGs.AddRange(PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Down));
                        break;
                    case PlayerMovement.PlayerDirection.Down:
                        playerWithDMGs.AddRange(PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Up));
                        break;
                }

                DmgPlayers(playerWithDMGs);
            }
            ///else all allies take dmgs
            else
            {
                DmgPlayers(PlayerManager.Instance.ReturnAllCharacterInTeam());
            }
        }
        else if (isPlayer)
        {
            DmgPlayers(PlayerManager.Instance.ReturnAllCharacterInTeam());
        }

        yield return null;
    }

    /// <summary>
    /// Apply the trap damages to the given players
    /// </summary>
    void DmgPlayers(List<PlayerManager.Player> myPlayers)
    {
        UICharacterDmgFeedback.Instance.StartEffect(UICharacterDmgFeedback.DmgEffect.Blood);

        // The amount is negated so the formula receives a health change rather than a damage
        // value.
        PlayerFormulas.UpdateAllPlayersHealthAndDurabilityFromTraps(myPlayers, -trapMaxDmgFullExtension);
    }
}
