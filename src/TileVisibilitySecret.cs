/// <summary>
/// Registers like the base class, but sets the secret flag true before registering.
/// </summary>
public class TileVisibilitySecret : TileVisibility
{
    public override void AddSpriteTileName()
    {
        WorldMapManager.Instance.AddSpriteTileNameSecret(true);
        WorldMapManager.Instance.AddSpriteTileName(Utils.RoundPositionInt(parentTransform.position), tileType, fenceType);
    }
}
