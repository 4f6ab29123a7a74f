/*
 * When the player enters, serializes all character inventories into a static buffer, empties them,
 * and tells InventoryManager where dropped items go. On a gameplay update while the object is
 * active, the saved inventories are restored once GamePlayController confirms the requirement.
 */
using UnityEngine;

public class NakedChallenge : Gameplay
{
    [Tooltip("The position where the items will be dropped when the challenge starts in on the drag handler.")]
    [SerializeField]
    private Transform dropppedItemsPosition;

    /// <summary>
    /// Static, so every instance shares the last saved snapshot.
    /// </summary>
    public static byte[] inventoryData;

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            RestoreCharactersInventories();
        }
    }

    public void EnteredTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            SaveCharactersInventories();
        }
    }

    private void SaveCharactersInventories()
    {
        // The snapshot is taken before the inventories are cleared.
        inventoryData = PlayerManager.Instance.SaveCharactersInventories();
        PlayerManager.Instance.ClearCharacterInventories(true);

        InventoryManager.Instance.CallCustomDelegateOnNakedChallengeUpdate(true, dropppedItemsPosition);
    }

    private void RestoreCharactersInventories()
    {
        // Logging does not return, so the requirement check below still runs.
        if (inventoryData == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, $"No inventoryData available! Serialization has failed? Or Did you kill all creatures using debug menu?", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new Gameplay[] { this }))
        {

            PlayerManager.Instance.RestoreCharactersInventories(inventoryData);

            InventoryManager.Instance.CallCustomDelegateOnNakedChallengeUpdate(false, null);
        }
    }
}
