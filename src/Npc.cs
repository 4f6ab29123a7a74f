using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain serializable class, not a component: Unity stores its public fields inline in whatever
/// object holds it.
/// </summary>
[System.Serializable]
public class Npc
{
    /// <summary>
    /// Starts false on every new instance, and nothing in this class sets it.
    /// </summary>
    public bool isReady = false;

    #region Menu screens variables
    // character creation menu screen
    public int id; //the database id
    // The Npc unity unique id
    public string _guid;
    public string npcName;
    public string npcShortName;
    public bool isCharacterMale;
    public bool isCharacterPlayer;
    public int level;
    public string npcClass;
    public Sprite npcPicture;//the avatar of this character
    public Classes.Class npcClassEnum;//selected class from the drop down
                                      // ability points
    public int abilitiesPointsUsed;
    public int abilitiesPointsMax;
    // abilities
    public int[] abilitiesPoints;

    // inventory
    public string[] inventoryItems;
    public int[] inventoryAmount;

    // spells
    public string[] spells;

    // skills
    public string[] skills;

    // traits
    public string[] traits;

    // abilities
    public string[] abilities;
    #endregion

    /// <summary>
    /// These two lists exist as soon as the object is created. The arrays above and below do not:
    /// on an instance built in code they stay null until something assigns them.
    /// </summary>
    public List<string> equippedItems = new List<string>();//This is the stripped down version of items to save
    public List<int> equippedAmount = new List<int>();//same as above for amounts

    // we need to save where they are station is to later load them there
    public string locationOutsideTeam;//If not on party it is here

    // appearance
    // Body type values
    public string PlayerBodyTypeBeard;
    public string PlayerBodyTypeBodyPaint;
    public string PlayerBodyTypeEars;
    public string PlayerBodyTypeEyeBrows;
    public string PlayerBodyTypeEyes;
    public string PlayerBodyTypeHair;
    public string PlayerBodyTypeHead;
    public string PlayerBodyTypeHelmet;
    public string PlayerBodyTypeBracersRight;
    public string PlayerBodyTypeBracersLeft;
    public string PlayerBodyTypeGlovesRight;
    public string PlayerBodyTypeGlovesLeft;
    public string PlayerBodyTypeTrousers;
    public string PlayerBodyTypeChest;
    public string PlayerBodyTypeShouldersRight;
    public string PlayerBodyTypeShouldersLeft;
    public string PlayerBodyTypeBootsRight;
    public string PlayerBodyTypeBootsLeft;
    public string PlayerBodyTypeHeadCoverHair;
    public string PlayerBodyTypeHeadCoverHelmet;
    public string PlayerBodyTypeHeadCoverNoFacialHair;
    public string PlayerBodyTypeHeadCoverNoHair;

    //this is all the colours of our body render parts, its the easiest way to get the colour we need when we need to update the paper doll
    public string[] colorBeard;
    public string[] colorBodyPaint;
    public string[] colorEars;
    public string[] colorEyeBrows;
    public string[] colorEyes;
    public string[] colorHair;
    public string[] colorHead;
    public string[] colorHelmet;
    public string[] colorBracers;
    public string[] colorGloves;
    public string[] colorBoots;
    public string[] colorShoulders;
    public string[] colorChest;
    public string[] colorTrousers;
    public string[] colorHeadCoverHair;
    public string[] colorHeadCoverHelmet;
    public string[] colorHeadCoverNoFacialHair;
    public string[] colorHeadCoverNoHair;
}
