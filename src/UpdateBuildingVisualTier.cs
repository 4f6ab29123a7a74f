/*
 * Passes UpdateVisualTier on to the assigned BuildingClass, which takes the hideout's current
 * level and shows the building states up to it.
 */
using UnityEngine;

public class UpdateBuildingVisualTier : MonoBehaviour
{
    [SerializeField]
    BuildingClass buildingClass;

    public void UpdateVisualTier()
    {
        buildingClass.UpdateVisualState();
    }
}
