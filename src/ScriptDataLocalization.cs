/*
 * Holds default English texts for login, in-game messages, exit buttons and station screens as
 * static strings, together with a constant category prefix ending in a slash. Fields and prefix
 * are read by name from other code.
 */
using UnityEngine;

public class ScriptDataLocalization
{
    /// <summary>
    /// As a const, its value is compiled into every caller. Its trailing slash matches the
    /// "Skills/" style prefix that the other file joins to a key before calling GetTranslation.
    /// </summary>
    public const string scriptCategory = "Script/";

    /// <summary>
    /// These fields are static but not readonly, so any of them can be reassigned at runtime; until
    /// then reads return the English literal shown.
    /// </summary>
    public static string mmLoginserverConnection = "Please wait... Connecting to Server.";
    public static string mmLoginserverConnectionConfirmation = "Connection completed.";
    public static string mmLoginretrieveCharacter = "Please wait... Retrieving your save game...";
    public static string mmLoginretrieveCharacterConfirmationFail = "No save game to retrieve.";
    public static string mmLoginretrieveCharacterConfirmation = "Save game retrieved.";
    /// <summary>
    /// The \n escape puts a real line break in the message.
    /// </summary>
    public static string mmLoginsteamConnectFailed = "Impossible to connect with steam.\nPlease make sure you started steam or that you have a valid internet connection.";
    /// <summary>
    /// Ends with a space, so another sentence such as the retry text can be appended without adding
    /// a separator.
    /// </summary>
    public static string mmLoginretrieveCharacterFail = "Impossible to retrieve the characters. ";
    public static string mmLoginretryInFewMinutes = "Please retry in a few minutes.";
    public static string mmMessageNoUseOfWeapons = "You are now entering a no combat zone. All your weapons have been disabled.";
    public static string mmMessageMagneticFieldEngaged = "Magnetic field has been engaged. Please wait until you reach your destination.";
    public static string mmMessageApproachingAsteroidField = "The radar indicates that we are approaching an asteroid field.";
    public static string mmMessageMines = "Mine fields are set up to explode on contact. Their ranges of detection are not big, but they inflict quite a lot of damages.";
    public static string mmMessageNewItemCrafted = "A new item has been added to your inventory!";
    public static string mmMessageNewItemCraftedDropOnGround = "No more space in your inventory! Item dropped on the ground";
    public static string mmMessageNewItemCraftedFizzle = "Your crafting experience didn't produce anything!";
    public static string mmMessageCantDropCharacter = "You can only leave a character in the village or at a fire camp.";
    public static string mmMessageNoMoreSpaceCharacter = "You can't add more character, you need to add more space.";
    public static string mmMessageCraftBuildingComplete = "Your building has been upgraded!";
    /// <summary>
    /// Two exit labels: this one reads "Undock" and the next plain "Exit".
    /// </summary>
    public static string mmButtonExitMessageOnStation = "Undock";
    public static string mmButtonExitMessage = "Exit";
    public static string mmStationAbandonnedMessageLogin = "Connecting to the station interface.";
    public static string mmStationAbandonnedMessagePleaseWait = "Please Wait";
    public static string mmStationAbandonnedMessageAccessRequest = "Station Access Request Granted";
}
