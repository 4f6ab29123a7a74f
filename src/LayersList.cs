public class LayersList
{
    /// <summary>
    /// Values must match the project's physics layer indices, because ReturnSelectedLayerInt casts
    /// the enum straight to the layer number.
    /// </summary>
    public enum LayersLists
    {
        //Layer 0 is the default layer.
        Default,
        //Layer 1 TransparentFX.
        TransparentFX,
        //Layer 2 IgnoreRaycast.
        IgnoreRaycast,
        // Layer 3 is unused
        //Layer 4 Water.
        Water = 4,
        // Layer 5 is UI
        UI,
        // Layer 6 is unused.
        // Layer 7 is unused.
        //Layer 8 Envionment.
        Environment = 8,
        //Layer 9 Projectiles.
        Projectiles,
        //Layer 10 Player.
        Player,
        //Layer 11 PlayerDetections.
        PlayerDetections,
        //Layer 12 MiniMap.
        MiniMap,
        //Layer 13 Enemy.
        Enemy,
        //Layer 14 EnemyProjectile.
        EnemyProjectile,
        //Layer 15 Shield.
        Shield,
        //Layer 16 Loot.
        Loot,
        //Layer 17,
        Navigation,

        //18
        Door,
        Movable,
        AlcoveForProjectile,
        PostProcessing,
        
        ProjectilePush,
        Craft,
        Interactable, // a gameobject that has a dialogue to trigger, interactable with mouse
        TileMap,
        WorldMapUI,
        CharacterInvRender,
    }

    /// <summary>
    /// Returns the enum name, which must equal the layer name set in the project for name-based
    /// lookups to match.
    /// </summary>
    public static string ReturnSelectedLayer(LayersLists layer)
    {
        return layer.ToString();
    }

    public static int ReturnSelectedLayerInt(LayersLists layer)
    {
        return (int)layer;
    }

    /// <summary>
    /// Comparison is exact and case-sensitive against the enum name.
    /// </summary>
    public static bool CompareSelectedLayers(LayersLists layer, string otherLayer)
    {
        if (layer.ToString() == otherLayer.ToString())
        {

            return true;
        }

        return false;
    }

    public static bool CompareSelectedLayers(string layer, string otherLayer)
    {
        if (layer.ToString() == otherLayer.ToString())
        {

            return true;
        }

        return false;
    }
}
