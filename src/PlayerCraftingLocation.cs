/*
 * Trigger volume for a crafting building. When the player enters, it becomes the static instance,
 * sets the crafting flag and passes its tool requirement to PlayerManager; leaving clears the flag
 * and withdraws that requirement. Both paths then call LocationChanged(true).
 */
using UnityEngine;

public class PlayerCraftingLocation : MonoBehaviour
{
    public static PlayerCraftingLocation instance;

    public bool IsPlayerCraftingBuilding;

    [SerializeField] private BuildingClass buildingClass;

    [Tooltip("Set the current tools needed for crafting")]
    [SerializeField] private ResourcesEnum.CraftingToolRequirement toolLocationForCrafting;

    /// <summary>
    /// Reads the tier from the assigned building component, so that component must be set.
    /// </summary>
    public BuildingClass.BuildingLevel CurrentBuildingTier => buildingClass.buildingLevel;

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            instance = this;
            IsPlayerCraftingBuilding = true;
            PlayerManager.UpdateCraftingToolRequirement(true, toolLocationForCrafting);
            PlayerManager.Instance.LocationChanged(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            IsPlayerCraftingBuilding = false;
            PlayerManager.UpdateCraftingToolRequirement(false, toolLocationForCrafting);
            PlayerManager.Instance.LocationChanged(true);
        }
    }
}
