/*
 * Marks a trigger box as one of the player's locations and reports entry and exit to
 * PlayerManager. On entry it sets the location enum, adds the matching parent object (camp fire or
 * village) to PlayerManager.CurrentGOLocationRef, and signals a location change. On exit it
 * reverses the first two steps and signals again. In the editor, OnValidate warns when the
 * object's tag differs from prefixTag followed by the enum name.
 */
using UnityEngine;
using ProtoBuf;

public class PlayerLocation : MonoBehaviour
{
    /// <summary>
    /// EnumPassthru with explicit ProtoEnum values ties each member to a fixed serialized number,
    /// so these values must stay as they are when members are added or reordered.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum PlayerLocationEnum
    {
        [ProtoEnum(Name = "None", Value = 0)]
        None = 0,
        [ProtoEnum(Name = "CampFire", Value = 1)]
        CampFire,
        [ProtoEnum(Name = "Village", Value = 2)]
        Village,
        [ProtoEnum(Name = "AddNewNPC", Value = 3)]
        AddNewNPC,
        [ProtoEnum(Name = "Resurrection", Value = 4)]
        Resurrection
    }

    // This is the name prefix for the current trigger box location. NPCs use this prefix to follow their individual patrols.
    [Tooltip("This is the prefix used to tag the current triggerbox with the enum name of the location. This is used to assign the patrols from the NPC")]
    public string prefixTag = "PlayerLocation";
    public PlayerLocationEnum currentPlayerLocation;



    private void OnValidate()
    {
        // An empty scene name means the object is not in a loaded scene, as with a prefab asset,
        // so there is no placed instance to check.
        if (string.IsNullOrEmpty(gameObject.scene.name))
        {
            return;
        }

        if (transform.tag != ReturnTagName())
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.CustomEditorTool, "The current Village Tag is not assigned or different from the PlayerLocationEnum! " + transform.tag + " " + currentPlayerLocation.ToString() + " " + gameObject.scene.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    /// <summary>
    /// Only objects with a BoxCollider are retagged, and None and AddNewNPC keep their current tag.
    /// </summary>
    private void UpdateTag()
    {
        // Check if the triggerbox collider is a player location so it doesn't change the player tag.
        if (GetComponent<BoxCollider>() != null)
        {
            if (currentPlayerLocation == PlayerLocationEnum.None || currentPlayerLocation == PlayerLocationEnum.AddNewNPC)
            {
                return;
            }

            transform.tag = ReturnTagName();
        }
    }


    /// <summary>
    /// Builds the expected tag, e.g. prefixTag "PlayerLocation" with Village gives
    /// "PlayerLocationVillage".
    /// </summary>
    private string ReturnTagName()
    {
        return prefixTag + currentPlayerLocation.ToString();
    }

    private void OnEnable()
    {
        // This is use to check if the Player Location game object is assigned the correct enum variable
        if (currentPlayerLocation == PlayerLocationEnum.None)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The location enum variables haven't been set", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            // After logging, it throws so that a location left as None stops OnEnable with an
            // exception.
            throw new System.MissingFieldException();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            // Passing true marks entry; the exit handler passes false with the same enum.
            PlayerManager.UpdatePlayerLocationEnum(true, currentPlayerLocation);

            GameObject currentLocation = ReturnCurrentLocation();

            // AddNewNPC, or a trigger with no ancestor carrying the looked-up tag, gives null, and
            // null is not added.
            if (currentLocation != null)
            {
                PlayerManager.CurrentGOLocationRef.Add(currentLocation);
            }

            PlayerManager.Instance.LocationChanged(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            PlayerManager.UpdatePlayerLocationEnum(false, currentPlayerLocation);

            // Recomputes the same parent lookup used on entry, so the same object is removed that
            // was added.
            PlayerManager.CurrentGOLocationRef.Remove(ReturnCurrentLocation());

            PlayerManager.Instance.LocationChanged(true);
        }
    }

    private GameObject ReturnCurrentLocation()
    {
        if (currentPlayerLocation == PlayerLocationEnum.CampFire)
        {
            return Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.CampFire));
        }
        else if (currentPlayerLocation == PlayerLocationEnum.Village)
        {
            return Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Village));
        }
        else if (currentPlayerLocation == PlayerLocationEnum.Resurrection)
        {
            // Resurrection points resolve to their enclosing village, so they search with the
            // Village tag rather than a tag of their own.
            return Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Village));
        }

        // None and AddNewNPC have no location object.
        return null;
    }
}
