/*
 * Sets the door tileType from this object's rotation, then registers through the base class; if no
 * facing matches, the inspector value is kept.
 */
using UnityEngine;

public class TileVisibilityDoor : TileVisibility
{
    /// <summary>
    /// Added to the yaw before rounding so angles just below a multiple of 180 round up onto it.
    /// </summary>
    private readonly float offset = 0.2f;

    public override void AddSpriteTileName()
    {
        // A rounded yaw that is a multiple of 180 selects the forward axis: 179.9 becomes 180.1,
        // rounds to 180, ratio 1; yaw 270 rounds to 270, ratio 1.5, so right ≈ (0, 0, 1) gives
        // DoorLeftRight.
        if ((Mathf.Abs(Mathf.Round(this.transform.eulerAngles.y + offset)) / 180f) % 1 == 0)
        {
            if (Utils.ArePositionsAlmostEqual(this.transform.forward, new Vector3(0f, 0f, 1f), 0.1f))
            {
                tileType = TileType.DoorUpDown;
            }
            else if (Utils.ArePositionsAlmostEqual(this.transform.forward, new Vector3(0f, 0f, -1f), 0.1f))
            {
                tileType = TileType.DoorDownUp;
            }
        }
        else
        {
            if (Utils.ArePositionsAlmostEqual(this.transform.right, new Vector3(0f, 0f, 1f), 0.1f))
            {
                tileType = TileType.DoorLeftRight;
            }
            else if (Utils.ArePositionsAlmostEqual(this.transform.right, new Vector3(0f, 0f, -1f), 0.1f))
            {
                tileType = TileType.DoorRightLeft;
            }
        }

        base.AddSpriteTileName();
    }
}
