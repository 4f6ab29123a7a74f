/*
 * Sets tileType from this object's rotation and fenceType, choosing a fence or wall variant for
 * one of four facings, then registers through the base class; if no facing matches, the inspector
 * value is kept.
 */
using UnityEngine;

public class TileVisibilityFence : TileVisibility
{
    private readonly float offset = 0.2f;

    public override void AddSpriteTileName()
    {
        // A whole-number ratio means the yaw rounds to a multiple of 180: 359.9 + 0.2 = 360.1
        // rounds to 360, ratio 2; 90 + 0.2 rounds to 90, ratio 0.5, so the side-axis branch runs.
        float tmpAngle = Mathf.Abs(Mathf.Round(this.transform.eulerAngles.y + offset)) / 180f;
        // Any fenceType other than Fence, including None, yields the Wall variants.
        bool isFence = fenceType == FenceType.Fence;

        if (tmpAngle % 1 == 0)
        {
            if (Utils.ArePositionsAlmostEqual(this.transform.forward, new Vector3(0f, 0f, 1f), 0.1f))
            {
                if (isFence)
                {
                    tileType = TileType.FenceUpDown;
                }
                else
                {
                    tileType = TileType.WallUpDown;
                }
            }
            else if (Utils.ArePositionsAlmostEqual(this.transform.forward, new Vector3(0f, 0f, -1f), 0.1f))
            {
                if (isFence)
                {
                    tileType = TileType.FenceDownUp;
                }
                else
                {
                    tileType = TileType.WallDownUp;
                }
            }
        }
        else
        {
            // Side-facing case: yaw 90 gives right ≈ (0, 0, -1), so FenceRightLeft or
            // WallRightLeft.
            if (Utils.ArePositionsAlmostEqual(this.transform.right, new Vector3(0f, 0f, 1f), 0.1f))
            {
                if (isFence)
                {
                    tileType = TileType.FenceLeftRight;
                }
                else
                {
                    tileType = TileType.WallLeftRight;
                }
            }
            else if (Utils.ArePositionsAlmostEqual(this.transform.right, new Vector3(0f, 0f, -1f), 0.1f))
            {
                if (isFence)
                {
                    tileType = TileType.FenceRightLeft;
                }
                else
                {
                    tileType = TileType.WallRightLeft;
                }
            }
        }

        base.AddSpriteTileName();
    }
}
