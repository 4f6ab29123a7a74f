/*
 * Puts an item placed on the plate at a random offset from this transform, on the side where it
 * hit. The sign of the angle from Atan2 on the local x and z of the hit picks a positive or
 * negative range along local right. When shouldOffsetZPos is set and the player's facing is not
 * near parallel to the plate's forward, the offset moves to local forward instead. A random step
 * back along the player's facing is also added. Floating items get an extra vertical offset from
 * ThrowManager.
 */
using UnityEngine;

public class PressurePlateForcePlaceItem : MonoBehaviour
{
    [Space(10)]
    [Tooltip("The arrow indicates the default position of the item. The minMaxPos value will offset the position left / right.")]
    [SerializeField] float minMaxPosX = 0.6f;
    [ConditionalHide("shouldOffsetZPos", true)]
    [SerializeField] float minMaxPosZ = 0.6f;
    [Header("Should we offset Z axis (toward player) or not")]
    [Space(10)]
    [SerializeField] bool shouldOffsetZPos = false;

    /// <summary>
    /// This is cached in Awake, which PlaceItem relies on.
    /// </summary>
    private Transform MyCustomTransform { get; set; }

    private void Awake()
    {
        MyCustomTransform = transform;
    }

    public void PlaceItem(GameObject go, Vector3 hitPoint, InventoryManager.Item item)
    {
        Vector3 forwardRand = Vector3.zero;
        Vector3 RandomValue;

        #region Get dot
        Vector3 localTarget = MyCustomTransform.InverseTransformPoint(hitPoint);
        // A hit at local (0.3, 0, 0.3) gives 45 degrees, so the offset is 0 to 0.6 along right. A
        // hit at local (-0.2, 0, -0.5) gives about -158 degrees, so it is -0.6 to 0.
        float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
        if (angle >= 0)
        {
            RandomValue = MyCustomTransform.right * UnityEngine.Random.Range(0, minMaxPosX);
        }
        else
        {
            RandomValue = MyCustomTransform.right * UnityEngine.Random.Range(-minMaxPosX, 0);
        }
        #endregion

        if (shouldOffsetZPos)
        {
            // If not the same angle
            if (!Utils.CompareFloatBetweenValues(Vector3.Angle(PlayerMovement.Instance.playerTr.forward, MyCustomTransform.forward), -1f, 1f) &&
                !Utils.CompareFloatBetweenValues(Vector3.Angle(PlayerMovement.Instance.playerTr.forward, MyCustomTransform.forward), 179f, 181f))
            {
                if (Mathf.Abs(angle) <= 90)
                {
                    // This replaces the sideways offset rather than adding to it, and still uses
                    // minMaxPosX. An absolute angle of 90 or less means the hit is in the front
                    // half.
                    RandomValue = MyCustomTransform.forward * UnityEngine.Random.Range(0, minMaxPosX);
                }
                else
                {
                    RandomValue = MyCustomTransform.forward * UnityEngine.Random.Range(-minMaxPosX, 0);
                }
            }

            // This is never positive, so the item is moved back against the player's facing by up
            // to minMaxPosZ.
            forwardRand = PlayerMovement.Instance.playerTr.forward * UnityEngine.Random.Range(-minMaxPosZ, 0);
        }

        if (item != null && item.resourcesItem.ReturnIfFloatingItem())
        {
            Vector3 offsetFloatingItem;
            ThrowManager.Instance.ReturnVerticalOffsetForFloatingItemOnPlate(out offsetFloatingItem);

            // The floating offset is a full vector added as-is on top of the random offsets.
            go.transform.position = MyCustomTransform.position + RandomValue + forwardRand + offsetFloatingItem;
        }
        else
        {
            go.transform.position = MyCustomTransform.position + RandomValue + forwardRand;
        }
    }
}
