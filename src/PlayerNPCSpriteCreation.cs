/*
 * Builds a player record from NPC data: the gender flag and seven body parts, each with an item
 * name and a colour parsed from the NPC's colour string.
 */
using System.Collections.Generic;
using static PlayerManager;

public class PlayerNPCSpriteCreation
{
    public static Player NewNPCPlayer(Npc npc)
    {
        // The attributes initializer has no new, so it sets isCharacterMale on the attributes
        // object Player already creates and needs that object to exist. The dictionary, by
        // contrast, is a new one replacing any default.
        return new Player
        {
            attributes = { isCharacterMale = npc.isCharacterMale },
            characterCustomization = new Dictionary<PlayerBodyType, Customization>
                {
                    { PlayerBodyType.Beard, new Customization { color = npc.colorBeard.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeBeard } },
                    { PlayerBodyType.BodyPaint, new Customization { color = npc.colorBodyPaint.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeBodyPaint } },
                    { PlayerBodyType.Ears, new Customization { color = npc.colorEars.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeEars } },
                    { PlayerBodyType.EyeBrows, new Customization { color = npc.colorEyeBrows.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeEyeBrows } },
                    { PlayerBodyType.Eyes, new Customization { color = npc.colorEyes.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeEyes } },
                    { PlayerBodyType.Hair, new Customization { color = npc.colorHair.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeHair } },
                    { PlayerBodyType.Head, new Customization { color = npc.colorHead.ToSerializableVector3FromString(), itemName = npc.PlayerBodyTypeHead } }
                }
        };
    }
}
