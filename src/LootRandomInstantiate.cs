using Dravivan.Items;
using UnityEngine;
using System;

/// <summary>
/// Component on a loot container that decides which item it holds (forced, random or restored from
/// a save), records it as dropped, then instantiates its mesh under itself.
/// </summary>
public class LootRandomInstantiate : MonoBehaviour {

	[SerializeField] GUIDGenerator myGUIDGenerator;
	public ProjectileThrow projectileThrow;
	
	
	[Tooltip ("If this is a quest item, we spawn a vfx to help find it.")]
	[SerializeField] GameObject myQuestItemVFX;

	[Tooltip ("If None is selected, it will chose randomly")]
	[SerializeField] bool isItemRandom;


	[ConditionalHide("isItemRandom", true)]
	[SerializeField] ResourcesEnum.Class itemClassSpawn;

	[Tooltip ("If TRUE, the item is already spawned in the level by the LD and will be destroyed if already added to the save game")]
	public bool isLoadedInScene;

	[Tooltip ("If we force an item, we can select it below")]
	public bool forceItemClassToSpawn;
	[ConditionalHide("forceItemClassToSpawn", true)]
	public ResourcesEnum.LootableItems itemToSpawn;

	[ConditionalHide("forceItemClassToSpawn", true)]
	public bool isNPCToResurrect;
	[ConditionalHide("isNPCToResurrect", true)]
	public string deadNPCGuid;

	//THIS IS WHERE WE ASSIGN THE SPAWNED ITEM
	private bool forceFromSaveGame;
	public ResourcesItem ResourceItemAssigned;

	public bool IsPushableOnSpawn {get; set;}
	private int		  RandomResource {get; set;}
	private Type	  SelectedClass {get; set;}
	public bool		  IsThrown {get; set;}
	public bool		  IsMouseThrow {get; set;}

	//Used when loading item data from inventory button loading in save game
	public void SetItemFromSaveGame(string myClass){
		forceItemClassToSpawn = true;
		forceFromSaveGame = true;
		// Enum.Parse throws if myClass is not a ResourcesEnum.Class name.
		itemClassSpawn = (ResourcesEnum.Class) Enum.Parse(typeof(ResourcesEnum.Class), myClass);
    }

	/// <summary>
	/// Runs as a coroutine so spawning waits for the resource dictionary, the serialization manager
	/// and the load of the save game; checking the save earlier would read incomplete data.
	/// </summary>
	System.Collections.IEnumerator Start() {

        while (!ResourceManager.Instance.IsDictOfResourcesBuilt) {
            yield return null;
        }

		while(SerializationManager.Instance == null) {
			yield return null;
		}
        
		while(!SerializationManager.IsSerializationComplete) {
			yield return null;
		}
		//We pass the guid in the save game before pickup so the item can be removed from world if we already picked it.
		projectileThrow._Id = myGUIDGenerator._id;

		//Forcing the item class of the one to Spawn, or use the default one
		if ((forceItemClassToSpawn || isItemRandom) && !forceFromSaveGame) {
				
			if (forceItemClassToSpawn) {
				
				// Every entry of the forced loot set overwrites ResourceItemAssigned, so with
				// several entries only the last one is kept.
				foreach (var item in ResourcesEnum.ReturnLootItems(itemToSpawn)) {
					
					SelectedClass = ResourceManager.Instance.ReturnItemType(item.Key);
					
					ResourceItemAssigned = (ResourcesItem) ResourceManager.Instance.ReturnResourcesItemNewSerialized(item.Key);
					
					int nbOfItem = 1;
					// itemToSpawn is a serialized field, so the null check only matters when it is
					// assigned from code.
					if (itemToSpawn != null) {
						nbOfItem = itemToSpawn.nbOfItem;
					}
					ResourceItemAssigned.currentStackable = nbOfItem;
					
					if (!ResourceItemAssigned.IsQuestItem()) {
						// Durability loss is a fraction of max: with a factor of 0.2 and max 100,
						// a fresh drop spawns at 80. Quest items keep full durability.
						ResourceItemAssigned.currentDurability -= DifficultyLevelManager.Instance.ReturnDifficultyProperties().ReturnDurabilityOnLootSpawn() * ResourceItemAssigned.maxDurability;
					}

					if (isNPCToResurrect) {
						// Only the corpse entry carries the dead NPC guid; other entries of the
						// same set are untouched.
						if (item.Key == ResourcesEnum.QuestType.CharacterCorpse.ToString()) {
							ResourceItemAssigned.deadCharacterGUID = deadNPCGuid;
							ResourceItemAssigned.isNPCToRessurect = true;
						}
					}
				}
			}
				//item is random, We cannot pass parameter by reference directly in Linq
			if (isItemRandom) {
				
				//We look for the "name"Class in the item Type
				var resourcesItemTypes = ResourceManager.Instance.ReturnResourcesItemChildrenClass();
				var className = EnumToString.ReturnClassTypeStringFromEnum(itemClassSpawn);
				
				// Matches the class by type name, so the name returned for the enum must equal the
				// C# class name exactly.
				foreach (var resourceItem in resourcesItemTypes) {
					if (resourceItem.Name == className) {
						SelectedClass = resourceItem;
						break;
					}
				}
			}
			
			if (SelectedClass == null) {
				// Falls back to Raw when no class matched or the forced set was empty.
				SelectedClass = typeof(Raw); //Default item Raw loot
			}
			
			//We chose a random Resource
			if (!forceFromSaveGame && isItemRandom) {

				var Items = ResourceManager.Instance.ReturnItemsDataBaseFromClass(SelectedClass);
				//Don't spawn first NoItem object
				RandomResource = UnityEngine.Random.Range (1, Items.Count);
				ResourceItemAssigned = ResourceManager.Instance.ReturnResourcesItemNewSerialized(Items[RandomResource]);
			}
		} else {
			// Loot restored from a save or assigned by LootSpawn arrives with its item already
			// set, so only its Type is resolved here.
			SelectedClass = ResourceManager.Instance.ReturnItemTypeFromTypeString(ResourceItemAssigned.resourceClass);
		}
		
		//Env check in case we changed scene while the item was suppose to spawn
		if (!SerializationManager.Instance.ReturnIfDroppedItemExists(myGUIDGenerator._id, out SerializationManager.DropItems _) && isLoadedInScene == true) {
			SerializationManager.Instance.ItemIsDropped(projectileThrow, isLoadedInScene, ResourceItemAssigned);
			
		}
		else if (SerializationManager.Instance.ReturnIfItemIsPickedFromLevel(myGUIDGenerator._id)) {
			// Destroy is deferred to the end of the frame, so the rest of Start and SpawnItem
			// still run on this object.
			Destroy(gameObject);
		}

		//Wait to instantiate items if not thrown
		if (!(IsMouseThrow || IsThrown))
			yield return new WaitForEndOfFrame();
		
		// Thrown items spawn at once so their mesh follows the projectile; others wait a frame
		// first.
		SpawnItem();
		yield return null;
	}

	private void SpawnItem(){
		
		//We select the 3d model of the item to spawn, and instantiate it
		GameObject assetToInstantiate = AssetsManager.Instance.ReturnSelectedGameObject(ResourceItemAssigned.itemName, SelectedClass.ToString(), AssetsManager.Instance.myMeshItemsAssets);
		
		if (!assetToInstantiate)
        {
			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Inventory, "No 3d mesh available yet for " + ResourceItemAssigned.itemName);
			return; //No 3d Asset available at the moment for debug
		}
		
		//Spawn the actual model, while parenting it to the dynamic item
		GameObject spawnedItem;
		
		string targetedMeshLootName;
		// Items with a mesh override keep the prefab's own rotation combined with the container's;
		// others take only the container's rotation.
		spawnedItem = Instantiate (assetToInstantiate, transform.position, ResourceItemAssigned.HasMeshLootOverride(out targetedMeshLootName) ? transform.rotation * assetToInstantiate.transform.rotation : transform.rotation , transform);
		spawnedItem.name = ResourceItemAssigned.itemName;
		name = ResourceItemAssigned.itemName;

		//loot with multiple meshes. Look for the targetedMeshLootName mesh to enable it. Usually it will be _alt. 
		if (ResourceItemAssigned.HasMeshLootOverride(out targetedMeshLootName))
		{
			for (int i = 0; i < spawnedItem.transform.childCount; i++)
			{
				var item = spawnedItem.transform.GetChild(i).gameObject;
				// Enables only the children whose name contains the override name,
				// case-insensitively; all others are disabled.
				item.SetActive(item.name.Contains(targetedMeshLootName, System.StringComparison.OrdinalIgnoreCase));
			}
		}

		if (IsPushableOnSpawn)
			spawnedItem.GetComponentInChildren<TriggerCallParent>().ItemIsThrown = true;

		if (myQuestItemVFX != null && ResourceItemAssigned.IsQuestItem()) { 
			Instantiate (myQuestItemVFX, spawnedItem.transform.position, myQuestItemVFX.transform.rotation, transform);
		}

		//Weapons spawn such as arrows are projectile. Need to set their correct orientation
		if (IsThrown) {
			// Throwing weapons lie rotated 90 degrees on Z, arrows and bolts lie flat.
			if (ResourceItemAssigned.resourceClass == ResourcesEnum.Class.ThrowingWeapon) {
				spawnedItem.transform.localRotation = Quaternion.Euler(0, 0, 90);
			} else if (ResourceItemAssigned.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow || ResourceItemAssigned.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt) {
				spawnedItem.transform.localRotation = Quaternion.Euler(0, 0, 0);
			}
		}
		
		
		//Lose arrows need to call rotate after throw because unpredictable rotations offsets caused by the curve
		if (IsThrown && (ResourceItemAssigned.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow || ResourceItemAssigned.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt ||
		                 ResourceItemAssigned.resourceClass == ResourcesEnum.Class.ThrowingWeapon)) {
			ProjectileRotate projectileRotate = spawnedItem.GetComponentInChildren<ProjectileRotate>(true);
			if (projectileRotate != null) {
				projectileRotate.enabled = true;
			}
			
		} else if (!forceItemClassToSpawn) {
			
			//We rotate the item (like arrows) depending on where the player look and where the ennemies shoot
			if (PlayerMovement.Instance == null) {
				return;
			}

			int nb;

			float angle = Vector3.Angle(PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward), Vector3.forward);

			// Facing within 5 degrees of world forward or backward gives -90 on Y, any other
			// facing gives +90.
			if (angle <= 5 || angle >= 175) {
				nb = -1;
			} else {
				nb = 1;
			}
			
			Vector3 eulerRotation = spawnedItem.transform.localEulerAngles;
			spawnedItem.transform.localEulerAngles = new Vector3 (eulerRotation.x, nb * 90, eulerRotation.z);
			
			//Objects with random rotation at spawn
			RandomRotation randRot = GetComponentInChildren<RandomRotation>(true);
			if (randRot != null) {
				randRot.EnableRotation();
			}
			
			//if the item has already been dropped in the game, we override its rotation in the save game
			if (SerializationManager.Instance.ReturnIfDroppedItemExists(myGUIDGenerator._id, out SerializationManager.DropItems _)) {
				SerializationManager.Instance.UpdateDroppedItemRotation(myGUIDGenerator._id, 
				                                                        randRot != null ? 
				                                                        randRot.transform.rotation : spawnedItem.transform.rotation);
			}
			
		}
	}

	/// <summary>
	/// Must run before Start reaches SpawnItem so the thrown flag takes effect;
	/// ResourceItemAssigned must already be set.
	/// </summary>
	public void SetThrownItemFromCharacter (string playerID) {

		IsThrown = true;
		ResourceItemAssigned.isItemThrown = true;
		ResourceItemAssigned.thrownPlayerRefGuid = playerID;
	}

}
