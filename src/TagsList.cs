/*
 * Converts TagsLists members into the tag strings Unity compares against, and back. It also groups
 * tags into yes/no checks on colliders for pushing, spell hits, throwing, item drops and
 * placement. The two lookup dictionaries start empty; SetTagListStringEnums fills both the first
 * time either conversion finds its own empty. Each check gets every tag through ReturnSelectedTag
 * and tests it with Collider.CompareTag, stopping at the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class TagsList
{


    /// <summary>
    /// Each member's name is the tag text, so a check matches only objects whose tag is spelled
    /// exactly that way. The maps are built from the enum at run time, so a new member needs no
    /// other registration.
    /// </summary>
    public enum TagsLists
    {
        Player,
        GameController,
        Projectiles,
        MainCamera,
        Boundary,
        MissileGenerator,
        Planet,
        Asteroid,
        UIStationMainMenu,
        Station,
        UIMessagesInformation,
        EnemyShip,
        Ladder,
        Stairs,
        StartingPoint,
        StartingPointDebug,
        Ground,
        Elevator,
        ProjectileHole,
        Teleport,
        Wall,
        TrapGroup,
        Trap,
        Door,
        Enemy,
        Patrol,
        PressurePlate,
        Environment,
        Movable,
        Brasero,
        Arrow,
        InventoryIconParent,
        InventorySlotIcon,
        ProjectilePush,
        GamePlay,
        ItemIcon,
        CharacterUIInGame,
        IngredientSlot,
        PlayersSlashes,
        Harvesting,
        AlcoveForProjectile,
        MovingObstacle,
        UIButtonYes,
        UIButtonNo,
        CharacterUIInGameEmpty,
        TeleportDebug,
        CampFire,
        Village,
        NPCPlayer,
        SignPopupMessage,
        BloomEffectPostProcess,
        BuildingUpgradeLevel,
        NameInfoItem,
        PlayerLevelUpInfo,
        UIRuneImage,
        Spell,
        NoteLegend,
        CameraOrtho,
        CharacterPanelSlot,
        DeletePopupMsg,
        Hairs,
        Heads,
        EyeBrows,
        Ears,
        FacialHairs,
        FemaleCharacter,
        MaleCharacter,
        PlayerNameCreateGame,
        Canvas,
        NewSaveGamePopupMsg,
        Eyes,
        BodyPaint,
        Trousers,
        Chest,
        Helmet,
        GlovesRight,
        GlovesLeft,
        BootsRight,
        BootsLeft,
        BracersRight,
        BracersLeft,
        ShouldersRight,
        ShouldersLeft,
        BoundingBoxMovableArea,
        NavigationTile,
        DigLocation,
        CharactersTeamGroup,
        ForbiddenCreatureTile,
        NewAreaDiscovered,
        DeathScreen,
        GroundProp,
        LightManager,
        CreatureGenerator,
        AreaLocation,
        StreamingVolume,
        EmptyTag,
        EditorOnly,
        RootJoint,
        VolumeTrigger,
        FlyingTile,
        ThrowResetFreeFallPosition,
        StartingPointNightmare,
        SceneContainer,
        NightmareManager,
        NightmareSettings,
        Ambiances,
        AudioSetGroundTile,
        SceneContainerCollider,
        InitializeLevel,
        BindingStoneManager,
        BindingStone,
        PlayerWaterTrigger,
        OverwritePopupMsg,
        ConfirmQuitMessage,
        ConfirmReturnMainMenuMessage,
        BankHideout,
        HideoutManager,
        NPCBarkUI,
        Ceiling,
        NPCInformation,
        DeathPlayerUIOverlay,
        Adventure,
        Dungeon,
        DungeonFloor,
        DungeonWall,
        Nature,
        NaturePlant,
        Knight,
        Pirates,
        Realms,
        Samurai,
        Viking,
        Western,
        FakeEnvironment,
        MineCart,
        FracturedColliderDetector,
        DynamicLightEffect,
        RiftTeleportManager,
        RiftTransition,
        StreamingEnvironmentSetup,
        GameplayValidator,
        HeightModifier,
        ProjectileExplosion,
        NPCCollision,
        CraftingStation,
        MaterialPropertySetterManager,
        PlayerVFXCollider,
        ConfirmSettingsChange,
        KeyWarningUnassigned,
        PlayerLocationCampFire,
        PlayerLocationVillage,
        PlayerLocationResurrection,
        LootSpawnForbiddenArea,
        HeadCoverHair,
        HeadCoverNoHair,
        HeadCoverNoFacialHair,
        HeadCoverHelmet,
        CreatureDefaultPatrolPoint,
        FracturedMesh,
        VfxCollider,
        HighlightTriggerDetection,
        GeneratorPauseCreatureSpawn,
        InGameLootVisualDrop,
    }

    /// <summary>
    /// Keyed case-insensitively, so "player" and "PLAYER" both map to Player.
    /// </summary>
    public static Dictionary<string, TagsLists> DictOfStringToTagsListEnums = new Dictionary<string, TagsLists>();
    public static Dictionary<TagsLists, string> DictOfTagsListToStringEnums = new Dictionary<TagsLists, string>();
    /// <summary>
    /// Returned for an enum value with no named member, such as one cast from an out-of-range
    /// integer.
    /// </summary>
    public static string emptyString = string.Empty;

    /// <summary>
    /// ToDictionary throws on a repeated key. Two members whose names differ only in letter case,
    /// or two members given the same value, would make this build fail.
    /// </summary>
    public static void SetTagListStringEnums()
    {
        DictOfStringToTagsListEnums = Enum.GetNames(typeof(TagsLists)).ToDictionary(x => x, x => (TagsLists)Enum.Parse(typeof(TagsLists), x), StringComparer.OrdinalIgnoreCase);
        DictOfTagsListToStringEnums = Enum.GetNames(typeof(TagsLists)).ToDictionary(t => (TagsLists)Enum.Parse(typeof(TagsLists), t), t => t.ToString());
    }
    public static string ReturnStringFromTagListTypeEnums(TagsLists value)
    {
        // Only the first conversion pays for filling the maps; later calls go straight to the
        // lookup.
        if (DictOfTagsListToStringEnums.Count < 1)
        {
            SetTagListStringEnums(); 
        }
        if(DictOfTagsListToStringEnums.ContainsKey(value))
            return DictOfTagsListToStringEnums[value];
        return emptyString;
    }

    public static TagsLists ReturnTagListTypeFromStringEnums(string value)
    {
        if (DictOfStringToTagsListEnums.Count < 1)
        {
            SetTagListStringEnums();
        }
        // Unknown names, the empty string included, return EmptyTag, which is indistinguishable
        // from the name "EmptyTag" itself. A null value makes ContainsKey throw.
        if(DictOfStringToTagsListEnums.ContainsKey(value))
            return DictOfStringToTagsListEnums[value];
        return TagsLists.EmptyTag;
    }

    /// <summary>
    /// Every helper below comes through here, so any comparison can trigger the lazy build.
    /// </summary>
    public static string ReturnSelectedTag(TagsLists tag)
    {
        return ReturnStringFromTagListTypeEnums(tag);
    }

    public static bool CompareColliderTagWithPlayer(Collider other)
    {
        if (other.CompareTag(ReturnPlayerTag()))
        {
            return true;
        }
        return false;
    }
    public static bool ReturnIfProjectileTag(Collider other) 
    {
        return other.CompareTag(ReturnSelectedTag(TagsList.TagsLists.Projectiles));
    }

    /// <summary>
    /// We compare the imported collider with the tag we want
    /// </summary>
    public static bool CompareColliderTagWithOtherTag(Collider other, TagsLists tag)
    {
        // Uses the member name directly instead of the map; for defined members both give the same
        // text.
        if (other.CompareTag(tag.ToString()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Case-insensitive through the string map: (Player, "player") is true. Any unknown string maps
    /// to EmptyTag, so (EmptyTag, "Foo") is also true.
    /// </summary>
    public static bool CompareSelectedTags(TagsLists tag, string otherTag)
    {
        if (tag == TagsList.ReturnTagListTypeFromStringEnums(otherTag))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plain string equality, which is case-sensitive: ("Player", "player") is false.
    /// </summary>
    public static bool CompareSelectedTags(string tag, string otherTag)
    {
        if (tag == otherTag)
        {
            return true;
        }
        return false;
    }

    public static string ReturnPlayerTag()
    {
        return ReturnStringFromTagListTypeEnums(TagsLists.Player);
    }

    /// <summary>
    /// Untagged colliders and any tag other than these four give true.
    /// </summary>
    public static bool ReturnIfPlayerCanBePushed(Collider other)
    {
        if (other.CompareTag(ReturnSelectedTag(TagsLists.Environment))
            || other.CompareTag(ReturnSelectedTag(TagsLists.Door))
            || other.CompareTag(ReturnSelectedTag(TagsLists.VfxCollider))
            || other.CompareTag(ReturnSelectedTag(TagsLists.Enemy)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// False for the four fixed tags or for any optional extra that is set; unset extras are
    /// skipped. Passing Wall as an extra changes nothing, since it is already in the fixed set.
    /// </summary>
    public static bool ReturnSpellsIgnoreCollidersTag(Collider other, TagsLists? extraTag01 = null, TagsLists? extraTag02 = null, TagsLists? extraTag03 = null)
    {
        if (other.CompareTag(ReturnSelectedTag(TagsLists.VfxCollider))
            || other.CompareTag(ReturnSelectedTag(TagsLists.Door))
            || other.CompareTag(ReturnSelectedTag(TagsLists.Wall))
             || other.CompareTag(ReturnSelectedTag(TagsLists.Environment)))
        {
            return false;
        }
        if (extraTag01 != null )
        {
            if (other.CompareTag(ReturnSelectedTag((TagsLists)extraTag01)))
            {
                return false;
            }
        }
        if (extraTag02 != null)
        {
            if (other.CompareTag(ReturnSelectedTag((TagsLists)extraTag02)))
            {
                return false;
            }
        }
        if (extraTag03 != null)
        {
            if (other.CompareTag(ReturnSelectedTag((TagsLists)extraTag03)))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true if the collider leads to an object that the characterconfiguration does not
    /// need to affect whatsoever.
    /// </summary>
    public static bool ReturnIfIgnoreConfigColliderTags(Collider other)
    {
        // Any of these twelve tags gives true; every other tag, untagged included, gives false.
        if (other.CompareTag(ReturnSelectedTag(TagsLists.AreaLocation))
        || other.CompareTag(ReturnSelectedTag(TagsLists.PlayerLocationVillage))
        || other.CompareTag(ReturnSelectedTag(TagsLists.PlayerLocationResurrection))
        || other.CompareTag(ReturnSelectedTag(TagsLists.PlayerLocationCampFire))
        || other.CompareTag(ReturnSelectedTag(TagsLists.AudioSetGroundTile))
        || other.CompareTag(ReturnSelectedTag(TagsLists.SceneContainer))
        || other.CompareTag(ReturnSelectedTag(TagsLists.SceneContainerCollider))
        || other.CompareTag(ReturnSelectedTag(TagsLists.StreamingVolume))
        || other.CompareTag(ReturnSelectedTag(TagsLists.StreamingEnvironmentSetup))
        || other.CompareTag(ReturnSelectedTag(TagsList.TagsLists.VolumeTrigger))
        || other.CompareTag(ReturnSelectedTag(TagsList.TagsLists.Ambiances))
        || other.CompareTag(ReturnSelectedTag(TagsList.TagsLists.LootSpawnForbiddenArea)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when the collider carries one of the tags listed below, true otherwise.
    /// </summary>
    public static bool ReturnIfCanThrowItem(Collider other)
    {
        // Checked in the order listed, stopping at the first match.
        if (other.CompareTag(ReturnSelectedTag(TagsLists.GamePlay)) 
        || other.CompareTag(ReturnSelectedTag(TagsLists.Environment))
        || other.CompareTag(ReturnSelectedTag(TagsLists.Door))        
        || other.CompareTag(ReturnSelectedTag(TagsLists.Ladder)) 
        || other.CompareTag(ReturnSelectedTag(TagsLists.Movable))     
        || other.CompareTag(ReturnSelectedTag(TagsLists.MovingObstacle)) 
        || other.CompareTag(ReturnSelectedTag(TagsLists.Harvesting))
        || other.CompareTag(ReturnSelectedTag(TagsLists.HighlightTriggerDetection))
        || other.CompareTag(ReturnSelectedTag(TagsLists.BuildingUpgradeLevel)) 
        || other.CompareTag(ReturnSelectedTag(TagsLists.NPCCollision)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only Projectiles and Teleport give true; every other tag, untagged included, gives false.
    /// </summary>
    public static bool ReturnIfIgnoreHitColliderOnItemDrop(Collider other)
    {
        if (other.CompareTag(ReturnSelectedTag(TagsLists.Projectiles)) 
        || other.CompareTag(ReturnSelectedTag(TagsLists.Teleport)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any of these eight tags forbids placement. Teleport also appears in the drop check, and
    /// LootSpawnForbiddenArea in the config-ignore check.
    /// </summary>
    public static bool ReturnForbiddenPlacement(Collider other)
    {
        if (other.CompareTag(ReturnSelectedTag(TagsLists.PressurePlate)) || 
            other.CompareTag(ReturnSelectedTag(TagsLists.Trap)) || 
            other.CompareTag(ReturnSelectedTag(TagsLists.TrapGroup)) || 
            other.CompareTag(ReturnSelectedTag(TagsLists.BoundingBoxMovableArea)) || 
            other.CompareTag(ReturnSelectedTag(TagsLists.NavigationTile)) ||
            other.CompareTag(ReturnSelectedTag(TagsLists.Elevator)) ||
            other.CompareTag(ReturnSelectedTag(TagsLists.Teleport))  ||
            other.CompareTag(ReturnSelectedTag(TagsLists.LootSpawnForbiddenArea)))
        {
            return true;
        }
        return false;
    }

}
