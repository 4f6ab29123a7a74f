/// <summary>
/// Registers like the base class, but sets the dig-hole flag true instead of clearing the secret
/// flag.
/// </summary>
public class TileVisibilityDigHole : TileVisibility
{
    public override void AddSpriteTileName()
    {
        WorldMapManager.Instance.AddSpriteTileNameDigHole(true);
        WorldMapManager.Instance.AddSpriteTileName(Utils.RoundPositionInt(parentTransform.position), tileType, fenceType);
    }
}
