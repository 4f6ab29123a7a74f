/*
 * Spawns loot into the world. Each item goes into its own projectile container, or into an
 * instance of a given quest prefab, and is handed to its LootRandomInstantiate. Floating items are
 * lifted, and an item over a trap hole is either dropped into it or registered with it. Each item
 * then gets a new guid and is recorded as dropped. The list overload returns the new guids in item
 * order, and soul items also advance achievement counters.
 */
using Dravivan.Items;
using System.Collections.Generic;
using UnityEngine;

public class LootSpawn : MonoBehaviour {

	public static void	SpawnItem (ResourcesEnum.LootableItems itemToSpawn, Vector3 position, out List<string> itemsGUID, List<ResourcesItem> items = null, Quaternion? rotation = null) {
		
		// A missing rotation becomes identity, so rotation.Value below cannot fail.
		if (rotation == null || !rotation.HasValue) {
			rotation = Quaternion.identity;
		}
		
		if (items == null) {
			// With no explicit list the items come from the loot table; when a list is given,
			// itemToSpawn is not used.
			items = ResourcesEnum.ReturnListOfResourcesItemNameToSpawn (itemToSpawn);
		}
		
		itemsGUID = new List<string>();
		
		for (int i = 0; i < items.Count; i++) {

			if (DebugPrintManager.Instance.enableLootDebug) {
				Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Loot, "Spawning item: " + items[i].itemName + " cnt: " + items[i].currentStackable);
			}

			// All items share the same position and rotation, and each one gets its own container
			// instance.
			SetLootPropertiesOnSpawn((Instantiate (AssetsManager.Instance.itemProjectileContainer, position, rotation.Value)), items[i], out var newItemGUID);
			
			itemsGUID.Add (newItemGUID);
		}
	}
	
	public static void	SpawnItem (GameObject questItem, Vector3 position) {
		
		if (questItem == null) {
			return;
		}
		
		var newQuestItem = Instantiate (questItem, position, Quaternion.identity);

		// The prefab's name is the lookup key, so it must match an item name known to
		// ResourceManager.
		ResourcesItem resourceItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized (questItem.name);

		// Durability is cut by a fraction of the maximum; for example, a max of 100 and a returned
		// 0.2 leave 80. Quest items and items without durability keep their full value.
		if (resourceItem.ReturnIfItemHasDurability () && !resourceItem.IsQuestItem ()) {
			resourceItem.currentDurability -= resourceItem.maxDurability * DifficultyLevelManager.Instance.ReturnDifficultyProperties().ReturnDurabilityOnLootSpawn();
		}

		SetLootPropertiesOnSpawn(newQuestItem, resourceItem, out var _);
	}

	private static void SetLootPropertiesOnSpawn (GameObject projectile, ResourcesItem item, out string itemGUID) {
		//Set Properties on Spawn
		LootRandomInstantiate loot = projectile.GetComponentInChildren<LootRandomInstantiate>();
		// Assigned right after Instantiate and before the component's Start coroutine runs, so the
		// component spawns this item instead of choosing one.
		loot.ResourceItemAssigned = item;
		loot.IsPushableOnSpawn = true;

		if (item.ReturnIfFloatingItem()) {
			ThrowManager.Instance.ReturnVerticalOffsetForFloatingItemOnPlate (out Vector3 verticalOffset);
			projectile.transform.position += verticalOffset;
		}

		UpdateLootSpawnOnTrap (projectile);
		
		var projectileComponent = projectile.GetComponentInChildren<ProjectileThrow>(true);
		
		//generate new guid, in case we thrown twice the same stack from the inventory (it will use the same projectile prefab and generate 2 guids for the same object)
		projectileComponent.GetGUID();

		//itemPrefab generated, we directly name it the same as the item, too avoid repetition in Inventory
		projectile.name = item.itemName;
		projectile.GetComponent<ProjectilePush>().CanMoveProjectile = true;

		//Save in dropped items
		SerializationManager.Instance.ItemIsDropped (projectileComponent, false, loot.ResourceItemAssigned);
		
		// Read after GetGUID, so the caller receives the newly generated id.
		itemGUID = projectileComponent._Id;                              
		
		
		//Achievement
		if (item.IsSoulType (out bool CS_IsCorrupted, out bool CS_IsPurified)) {
			// Each soul loot updates both achievements of its kind. Corrupted is checked first, so
			// it wins if both flags are set.
			if (CS_IsCorrupted) {
				
				PlayerManager.Instance.UpdateCustomAchievement (SteamworksAchievements.AchievementEnums.LootSoulCorrupted100);
				PlayerManager.Instance.UpdateCustomAchievement (SteamworksAchievements.AchievementEnums.LootSoulCorrupted500);
				
			}else if (CS_IsPurified) {
				
				PlayerManager.Instance.UpdateCustomAchievement (SteamworksAchievements.AchievementEnums.LootSoulPurified01);
				PlayerManager.Instance.UpdateCustomAchievement (SteamworksAchievements.AchievementEnums.LootSoulPurified10);
				
			}
		}
	}

	private static void UpdateLootSpawnOnTrap (GameObject projectile) {
			// Casts down from one unit above the projectile position. The range is 15 units and only
			// trap-tagged hits count.
			RaycastHit hit = System.Array.Find (Physics.RaycastAll (projectile.transform.position + projectile.transform.TransformDirection (Vector3.up), -projectile.transform.TransformDirection (Vector3.up), 15f), (x =>
			                                                                                                                                                                       x.collider.CompareTag (TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap))));

			
			// Array.Find returns a default RaycastHit when nothing matches, and its collider is
			// null, so with no trap below nothing changes. A matching object must carry both Hole
			// and TrapHoleSingle.
			if (hit.collider != null) {
				Hole hole = hit.collider.gameObject.GetComponent<Hole>();
				TrapHoleSingle trap = hole.gameObject.GetComponent<TrapHoleSingle>();
				// The cast to int truncates toward zero; for example, 1.8 becomes 1.
				int offsetVertical = (int) hole.offsetVertical;
				
				Vector3 trapHolePos = new Vector3 (hit.transform.position.x, hit.point.y, hit.transform.position.z);

				// An open trap moves the item to the hole's x and z at the hit height, shifted
				// along the item's up axis by the offset. A closed trap leaves the item in place
				// and registers it with the trap.
				if (trap.IsTrapOpened) {
					Vector3 relativePosition = projectile.transform.TransformDirection (Vector3.up) * offsetVertical;
					projectile.transform.position = relativePosition + trapHolePos;
				} else {
					trap.RegisterGameObjectOnTrap (projectile);
				}
			}
	}
}
