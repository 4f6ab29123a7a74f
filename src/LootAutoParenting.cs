/*
 * Keeps a record of thrown objects that carry LootRandomInstantiate while they are inside this
 * trigger volume. On enter, the object is moved under parentItem and its transform is stored with
 * the _Id from projectileThrow. On exit, only that record is dropped and the object stays
 * parented. UpdateLootPositionOnEndMovement then sends each stored id and transform to
 * SerializationManager. Awake must run first so that projectileTag is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LootAutoParenting : MonoBehaviour
{
	public class LootProperties
	{
		public Transform itemTransform;

		public string _Id;
	}

	[SerializeField]
	[Tooltip("This is the parent that will contain all the items when the items are dropped in the volume.")]
	private Transform parentItem;

	private string projectileTag = string.Empty;

	private List<LootProperties> lootProperties = new List<LootProperties>();

	private void Awake()
	{
		projectileTag = TagsList.ReturnSelectedTag(TagsList.TagsLists.Projectiles);
	}

	private void OnTriggerExit(Collider other)
	{
		if (!other.CompareTag(projectileTag))
		{
			return;
		}
		LootRandomInstantiate componentInParent = other.GetComponentInParent<LootRandomInstantiate>();
		if (!(componentInParent == null))
		{
			// If no record has this id, FirstOrDefault gives null and Remove finds nothing, so the
			// list stays the same. If two records share an id, only the first one is removed.
			LootProperties item = lootProperties.Where((LootProperties x) => x._Id == componentInParent.projectileThrow._Id).FirstOrDefault();
			lootProperties.Remove(item);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag(projectileTag))
		{
			return;
		}
		LootRandomInstantiate componentInParent = other.GetComponentInParent<LootRandomInstantiate>();
		if (!(componentInParent == null))
		{
			// Passing true keeps the object's world position while its parent changes.
			componentInParent.gameObject.transform.SetParent(parentItem, worldPositionStays: true);
			lootProperties.Add(new LootProperties
			{
				itemTransform = componentInParent.gameObject.transform,
				_Id = componentInParent.projectileThrow._Id
			});
		}
	}

	public void UpdateLootPositionOnEndMovement()
	{
		for (int i = 0; i < lootProperties.Count; i++)
		{
			SerializationManager.Instance.UpdateDroppedItemPositions(lootProperties[i]._Id, lootProperties[i].itemTransform);
		}
	}
}
