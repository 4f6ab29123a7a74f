/// <summary>
/// Only defers to the base registration, unchanged.
/// </summary>
public class TileVisibilityLadder : TileVisibility
{
    public override void AddSpriteTileName()
    {
        base.AddSpriteTileName();
    }
}
