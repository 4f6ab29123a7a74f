/*
 * Activates gameplay when the team's total character weight lies in an inclusive range, either
 * when the player enters or, with isTriggerOnEnter off, when the player exits. In enter mode,
 * UpdateGameplay waits delayBeforeActivation and then checks the weight again. Meanwhile
 * CheckIfCheating polls every 0.1 s to cancel a pending activation, or to call UpdateBehaviour
 * again when the weight leaves the range. isCoroutineStarted marks a pending activation and is
 * cleared on exit, on disable, or when the wait ends.
 */
using Dravivan.Environment;
using Dravivan.Player;
using System.Collections;
using UnityEngine;

namespace Dravivan.Environment.Weight
{
    public class WeightTrigger : GameplayTrigger
    {
        [SerializeField]
        private float maxWeightAllowed;
        [SerializeField]
        private float minWeightAllowed;
        [SerializeField]
        [Tooltip("Can only trigger on enter or on exit - not both!")]
        private bool isTriggerOnEnter = true;
        [Tooltip("Must be hand free?")]
        [SerializeField]
        private bool isCharacterHandFree = true;
        [SerializeField]
        private float delayBeforeActivation;

        private bool isCoroutineStarted;

        public override void GameplayTriggerAfterStart()
        {
            base.GameplayTriggerAfterStart();

            // If min is above max, no weight can be both ≤ max and ≥ min, so the trigger could
            // never fire.
            if (minWeightAllowed > maxWeightAllowed)
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "minWeightAllowed is > to maxWeightAllowed");
            }
        }

        public override void GameplayAfterOnDisable()
        {
            base.GameplayAfterOnDisable();

            // Disabling stops a pending activation, so a later enter may start it again.
            isCoroutineStarted = false;
        }

        public void PlayerEntersTrigger(Collider other)
        {
            if (isTriggerOnEnter == false)
                return;

            if (!other.CompareTag(TagsList.ReturnPlayerTag()))
                return;

            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
                return;

            if (isCoroutineStarted)
                return;

            // This is started by name so that CheckIfCheating can stop it with
            // StopCoroutine("UpdateGameplay").
            if (IsWeightValidated())
                StartCoroutine("UpdateGameplay");

            // Each enter without a pending activation starts another polling loop. Only StopAllCoroutines on exit ends them.
            StartCoroutine(CheckIfCheating());
        }

        public void PlayerExitsTrigger(Collider other)
        {
            // In enter mode, leaving ends both the polling loop and any pending activation. The
            // exit-mode logic below only runs when isTriggerOnEnter is false.
            if (isTriggerOnEnter == true && other.CompareTag(TagsList.ReturnPlayerTag()))
            {
                StopAllCoroutines();
                isCoroutineStarted = false;
                return;
            }

            if (!other.CompareTag(TagsList.ReturnPlayerTag()))
                return;

            if (GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
                return;

            if (IsWeightValidated())
                StartCoroutine("UpdateGameplay");
        }

        private IEnumerator CheckIfCheating()
        {
            yield return new WaitForSeconds(0.1f);

            // The first branch handles a weight that left the range after activation was
            // confirmed, so UpdateBehaviour runs again. The second cancels a pending activation.
            // The third restarts activation when the weight returns to the range.
            if (IsWeightValidated() == false && GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this))
                UpdateBehaviour();
            else if (IsWeightValidated() == false)
            {
                StopCoroutine("UpdateGameplay");

                isCoroutineStarted = false;
            }
            else if (IsWeightValidated() == true && GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this) == false && isCoroutineStarted == false)
                StartCoroutine("UpdateGameplay");

            // Schedules the next check, so the loop repeats every 0.1 s until StopAllCoroutines
            // ends it.
            StartCoroutine(CheckIfCheating());
        }


        /// <summary>
        /// When isCharacterHandFree is set, validation fails while any item is dragged. Both bounds
        /// are inclusive: with min 50 and max 80, a total of 80 passes and 80.5 fails.
        /// </summary>
        private bool IsWeightValidated()
        {
            if (isCharacterHandFree == true && DragHandler.ResourcesInstanceItemDragged != null)
                return false;

            if (PlayerManager.Instance.ReturnAllCharactersWeightInTeam() <= maxWeightAllowed && PlayerManager.Instance.ReturnAllCharactersWeightInTeam() >= minWeightAllowed)
                return true;
            else
                return false;
        }

        private IEnumerator UpdateGameplay()
        {
            isCoroutineStarted = true;

            yield return new WaitForSeconds(delayBeforeActivation);

            if (IsWeightValidated())
                UpdateBehaviour();

            isCoroutineStarted = false;
        }
    }
}
