/*
 * Swaps the look of an invisible pressure plate once, on Start. When the linked plate is not
 * visible, its mesh object is hidden; the floor mesh is shown in its place, or hidden too when
 * isFullyInvisible is set. Visible plates are left untouched. PressurePlate sets isVisible to
 * false in GameplayTriggerAfterStart when projectiles are ignored, so the result depends on which
 * runs first.
 */
using UnityEngine;

public class PressurePlateVisibleState : MonoBehaviour
{
    [Tooltip("Ref to check if the Pp should be hidden or not")]
    public PressurePlate myPressurePlate;
    [Space(6)]
    [Tooltip("If fully invisible, will hide every mesh of the pressure plate")]
    [SerializeField] private bool isFullyInvisible;
    [Tooltip("Ref to the pressure plate we want to hidden")]
    [SerializeField] private GameObject pressurePlateToHide;
    [Tooltip("Ref to the new visual when hidden")]
    [SerializeField] private GameObject floorMeshToEnable;

    private void Start()
    {
        // isVisible is read only here, so later changes to it do not update these objects.
        if (!myPressurePlate.isVisible)
        {
            if (isFullyInvisible)
            {
                if (floorMeshToEnable)
                {
                    floorMeshToEnable.SetActive(false);
                }

                if (pressurePlateToHide)
                {
                    pressurePlateToHide.SetActive(false);
                }
            }
            else 
            {
                if (floorMeshToEnable)
                {
                    floorMeshToEnable.SetActive(true);
                }

                if (pressurePlateToHide)
                {
                    pressurePlateToHide.SetActive(false);
                }
            }
        }
    }
}
