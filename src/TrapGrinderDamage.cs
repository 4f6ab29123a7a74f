using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static PlayerManager;

public class TrapGrinderDamage : MonoBehaviour
{
    [SerializeField, Tooltip("Will check and damage the player if set to TRUE")]
    private bool shouldPlayerBeDamaged = true;

    [SerializeField, Tooltip("When the trap is reaching the max value, the dmgs are 100%")]
    int trapGrinderDmgPerSeconds = 15;

    [SerializeField]
    private float dmgEverySeconds = 0.5f;

    public void StopDamages(Collider other, TrapGrinderPosition.GrinderPosition grinderPosition)
    {
        StopAllCoroutines();
    }

    public void StartDamages(Collider other, TrapGrinderPosition.GrinderPosition grinderPosition)
    {
        //Main method to calculate the different positions and the direction if the player is about to touch the trap
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && shouldPlayerBeDamaged)
        {
            StartCoroutine(DmgOverTime(grinderPosition));
        }
    }

    /// <summary>
    /// Damage applies at once, then repeats every dmgEverySeconds by restarting itself until
    /// StopDamages stops all coroutines. Each trigger entry starts another chain.
    /// </summary>
    private IEnumerator DmgOverTime(TrapGrinderPosition.GrinderPosition grinderPosition)
    {
        //Execute the dmg now
        DmgPlayers(ReturnCharactedTouched(grinderPosition));

        //Delay before we check again for dmg status, back to the coroutine
        yield return new WaitForSeconds(dmgEverySeconds);
        StartCoroutine(DmgOverTime(grinderPosition));

        yield return null;
    }

    /// <summary>
    /// Facing is taken from the player transform against the trap forward. A nearly parallel facing
    /// (|dot| &gt; 0.1) chooses left or right rows, and a nearly perpendicular facing uses the
    /// signed angle to choose up or down. Center always hits the whole team.
    /// </summary>
    private List<Player> ReturnCharactedTouched(TrapGrinderPosition.GrinderPosition grinderPosition)
    {
        float dot = Vector3.Dot(transform.TransformDirection(Vector3.forward), PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward));
        float angle = Vector3.SignedAngle(transform.TransformDirection(Vector3.forward), PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward), Vector3.up);

        bool flat = Utils.CompareTwoFloatsValue(dot, 0, .1f);

        //Normal grinder
        if (grinderPosition == TrapGrinderPosition.GrinderPosition.Center)
        {
            //The center grinder hits the full team no matter what
            return PlayerManager.Instance.ReturnAllCharacterInTeam();
        }
        else
        {
            //Depending on the better dot product we will hit in some directions things to hit the first row of the grid in that direction
            if (dot > 0f && !flat)
            {
                //Z Positive rotating ways
                if(grinderPosition == TrapGrinderPosition.GrinderPosition.ZLeftSide)
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Left);
                else
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Right);
            }
            else if (dot < 0.5f && !flat)
            {
                //Z negative rotating ways
                if (grinderPosition == TrapGrinderPosition.GrinderPosition.ZLeftSide)
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Right);
                else
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Left);
            }

            if (angle > 0f)
            {
                //X Positive rotating ways
                if (grinderPosition == TrapGrinderPosition.GrinderPosition.ZLeftSide)
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Down);
                else
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Up);
            }
            else
            {
                //X Negative rotating ways
                if (grinderPosition == TrapGrinderPosition.GrinderPosition.ZLeftSide)
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Up);
                else
                    return PlayerManager.Instance.ReturnFirstRowCharacters(PlayerMovement.PlayerDirection.Down);
            }
        }
    }

    /// <summary>
    /// A null list is ignored, and the blood effect shows only when someone is hit. Each listed
    /// character takes the full trapGrinderDmgPerSeconds per tick, not a per-second rate.
    /// </summary>
    private void DmgPlayers(List<Player> myPlayers)
    {
        if (myPlayers == null)
        {
            return;
        }

        //IF the CUrrent players' positioin has some characters we display the bloody effect
        if(myPlayers.Count > 0)
            UICharacterDmgFeedback.Instance.StartEffect(UICharacterDmgFeedback.DmgEffect.Blood);

        //We get only one dmg per row of char
        for (int i = 0; i < myPlayers.Count; i++)
        {
            PlayerFormulas.UpdatePlayerHealth(myPlayers[i], -trapGrinderDmgPerSeconds, false);
        }
    }

    /// <summary>
    /// Only x and y are used, so this gives the angle in the XY plane in the range -PI to PI.
    /// </summary>
    public static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }

    public static float AngleInDeg(Vector3 vec1, Vector3 vec2)
    {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }
}
