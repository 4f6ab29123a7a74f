/*
 * Registers a pressure plate as None when the PressurePlate component on this object is not
 * visible; other tile types pass through unchanged.
 */
using UnityEngine;

public class TileVisibilityPressurePlate : TileVisibility
{
    public override void AddSpriteTileName()
    {
        if (tileType == TileType.PressurePlate)
        {
            if (this.GetComponent<PressurePlate>().isVisible == false)
            {
                tileType = TileType.None;
            }
        }

        base.AddSpriteTileName();
    }
}
