/*
 * Keeps a per-race table of chosen part indices and colors for each body-part type, drives the
 * customization panel's part labels and mesh visibility, and packs the current selection into
 * PlayerManager.Instance.CharacterCustoTmp. Selector components found under this object supply the
 * chosen part names. The table is rebuilt lazily by PopulateRaceDict whenever it is empty, and
 * race-scoped reads and writes go through CurrentSelectedRaceIndex. A companion component builds a
 * random character by picking a random race and body type, then a random element and a palette
 * color for most part types, and pushes each color to the color widgets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// the 'master' that manages all of the characters custom settings and also has debug settings for appearance adjustments.
/// </summary>
public class UICharacterCustomization : MonoBehaviour
{
    /// <summary>
    /// When true, UpdateMeshPartName returns the raw name it was given instead of a localized
    /// label, so designers see mesh names directly.
    /// </summary>
    [SerializeField] private bool displayDebugTextParts;
    [Tooltip("if TRUE, we ignore the OnDisable() methods as we don't reset the character cutomization.")]
    public bool isOnDebugPanelTools;

    #region PublicVariables
    /// <summary>
    /// Key into dictOfCharacterCustomSet used by every race-scoped method (UpdateDict,
    /// ReturnPartIndex, SetPartIndex, SetColorPart, GetColorPart); a value outside
    /// 0..MaxRaceCount-1 makes reads fall back to -1 or Color.cyan and makes writes do nothing.
    /// </summary>
    public int CurrentSelectedRaceIndex { get; set; }
    /// <summary>
    /// Sets how many race entries PopulateRaceDict creates, so it must be assigned before the first
    /// population; while it is 0 the dictionary stays empty and every accessor repopulates it again
    /// on each call.
    /// </summary>
    public int MaxRaceCount { get; set; }
    /// <summary>
    /// Static handle used by UICharacterCustomizationRandomize; OnEnable assigns it only while it
    /// is null, so the first instance enabled keeps it.
    /// </summary>
    public static UICharacterCustomization Instance {  get; set; }
    /// <summary>
    /// Maps race index to one CharacterCustomSet per PlayerBodyType value in enum order; entries
    /// are class instances, so methods change partIndex and color in place without writing the list
    /// back.
    /// </summary>
    public Dictionary<int, List<CharacterCustomSet>> dictOfCharacterCustomSet = new Dictionary<int, List<CharacterCustomSet>>();

    /// <summary>
    /// Names written into CharacterCustoTmp for head coverings and helmet when the matching
    /// selector component was not found under this object.
    /// </summary>
    private string defaultHeadCoverHair = "Chr_HeadCoverings_Base_Hair_00";
    private string defaultHeadCoverHelmet = "Chr_HelmetAttachment_00";
    private string defaultHeadCoverNoFacialHair = "Chr_HeadCoverings_No_FacialHair_00";
    private string defaultHeadCoverNoHair = "Chr_HeadCoverings_No_Hair_00";
    private string defaultHelmet = "Chr_Head_No_Elements_Female_00";

    /// <summary>
    /// Equipment fallbacks used the same way; the chest fallback is an empty item name.
    /// </summary>
    private string defaultBootsRight = "Chr_LegRight_";
    private string defaultBootsLeft = "Chr_LegLeft_";
    private string defaultBracersRight = "Chr_ArmLowerRight_";
    private string defaultBracersLeft = "Chr_ArmLowerLeft_";
    private string defaultChest = "";
    private string defaultGlovesRight = "Chr_HandRight_";
    private string defaultGlovesLeft = "Chr_HandLeft_";
    private string defaultShouldersRight = "Chr_ArmUpperRight_";
    private string defaultShouldersLeft = "Chr_ArmUpperLeft_";
    private string defaultTrousers = "Chr_Hips_";

    // Cached references for character selection components
    private UICharacterSelectHair UICharacterSelectHair { get; set; }
    private UICharacterSelectEars UICharacterSelectEars { get; set; }
    private UICharacterSelectEyeBrows UICharacterSelectEyeBrows { get; set; }
    private UICharacterSelectEyes UICharacterSelectEyes { get; set; }
    private UICharacterSelectHead UICharacterSelectHead { get; set; }
    private UICharacterSelectFacialHair UICharacterSelectFacialHair { get; set; }
    private UICharacterSelectBodyPaint UICharacterSelectBodyPaint { get; set; }
    private UICharacterSelectRace UICharacterSelectRace { get; set; }
    private UICharacterSelectHeadCoverHair UICharacterSelectHeadCoverHair { get; set; }
    private UICharacterSelectHeadCoverHelmet UICharacterSelectHeadCoverHelmet { get; set; }
    private UICharacterSelectHeadCoverNoFacialHair UICharacterSelectHeadCoverNoFacialHair { get; set; }
    private UICharacterSelectHeadCoverNoHair UICharacterSelectHeadCoverNoHair { get; set; }
    private UICharacterSelectHelmet UICharacterSelectHelmet { get; set; }
    private UICharacterSelectBoots UICharacterSelectBoots { get; set; }
    private UICharacterSelectBracers UICharacterSelectBracers { get; set; }
    private UICharacterSelectChest UICharacterSelectChest { get; set; }
    private UICharacterSelectGloves UICharacterSelectGloves { get; set; }
    private UICharacterSelectShoulders UICharacterSelectShoulders { get; set; }
    private UICharacterSelectTrousers UICharacterSelectTrousers { get; set; }
    #endregion

    public enum CharacterType { Female, Male }


    /// <summary>
    /// Sets up the singleton, builds the race table if empty, clears any previous temporary
    /// customization, and caches each selector once; PlayerManager.Instance has no null guard here,
    /// so it must already exist when this panel is enabled.
    /// </summary>
    private void OnEnable()
    {
        // Unity's overloaded null check also treats a destroyed previous instance as null, letting
        // a new panel take over.
        if (Instance == null)
            Instance = this;

        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        // Clearing here means CharacterCustoTmp only holds data written after this panel was
        // opened, normally by OnDisable.
        PlayerManager.Instance.CharacterCustoTmp.Clear();

        // Each lookup includes inactive children (the true argument) and runs only while the
        // cached reference is null, so later enables reuse earlier results; a selector that is
        // absent stays null and later triggers the default names in
        // UpdateCharacterCustoForGeneration.
        if (UICharacterSelectHair == null)
            UICharacterSelectHair = GetComponentInChildren<UICharacterSelectHair>(true);

        if (UICharacterSelectEars == null)
            UICharacterSelectEars = GetComponentInChildren<UICharacterSelectEars>(true);

        if (UICharacterSelectEyeBrows == null)
            UICharacterSelectEyeBrows = GetComponentInChildren<UICharacterSelectEyeBrows>(true);

        if (UICharacterSelectHead == null)
            UICharacterSelectHead = GetComponentInChildren<UICharacterSelectHead>(true);

        if (UICharacterSelectEyes == null)
            UICharacterSelectEyes = GetComponentInChildren<UICharacterSelectEyes>(true);

        if (UICharacterSelectFacialHair == null)
            UICharacterSelectFacialHair = GetComponentInChildren<UICharacterSelectFacialHair>(true);

        if (UICharacterSelectBodyPaint == null)
            UICharacterSelectBodyPaint = GetComponentInChildren<UICharacterSelectBodyPaint>(true);

        if (UICharacterSelectRace == null)
            UICharacterSelectRace = GetComponentInChildren<UICharacterSelectRace>(true);

        if (UICharacterSelectHeadCoverHair == null)
            UICharacterSelectHeadCoverHair = GetComponentInChildren<UICharacterSelectHeadCoverHair>(true);

        if (UICharacterSelectHeadCoverHelmet == null)
            UICharacterSelectHeadCoverHelmet = GetComponentInChildren<UICharacterSelectHeadCoverHelmet>(true);

        if (UICharacterSelectHeadCoverNoFacialHair == null)
            UICharacterSelectHeadCoverNoFacialHair = GetComponentInChildren<UICharacterSelectHeadCoverNoFacialHair>(true);

        if (UICharacterSelectHeadCoverNoHair == null)
            UICharacterSelectHeadCoverNoHair = GetComponentInChildren<UICharacterSelectHeadCoverNoHair>(true);

        if (UICharacterSelectShoulders == null)
            UICharacterSelectShoulders = GetComponentInChildren<UICharacterSelectShoulders>(true);

        if (UICharacterSelectTrousers == null)
            UICharacterSelectTrousers = GetComponentInChildren<UICharacterSelectTrousers>(true);

        if (UICharacterSelectBoots == null)
            UICharacterSelectBoots = GetComponentInChildren<UICharacterSelectBoots>(true);

        if (UICharacterSelectHelmet == null)
            UICharacterSelectHelmet = GetComponentInChildren<UICharacterSelectHelmet>(true);

        if (UICharacterSelectChest == null)
            UICharacterSelectChest = GetComponentInChildren<UICharacterSelectChest>(true);

        if (UICharacterSelectGloves == null)
            UICharacterSelectGloves = GetComponentInChildren<UICharacterSelectGloves>(true);

        if (UICharacterSelectBracers == null)
            UICharacterSelectBracers = GetComponentInChildren<UICharacterSelectBracers>(true);
    }

    /// <summary>
    /// Closing the panel commits the current selection to PlayerManager, except in the debug panel,
    /// where the customization is not written on disable.
    /// </summary>
    private void OnDisable()
    {
        if (isOnDebugPanelTools)
            return;

        UpdateCharacterCustoForGeneration();
    }


    /// <summary>
    /// Fill the player's temporary customization with the currently selected parts and colors
    /// </summary>
    public void UpdateCharacterCustoForGeneration()
    {
        // Returns without touching anything when no PlayerManager exists yet, so disabling during
        // shutdown or before setup does not write.
        if (PlayerManager.Instance == null)
            return;
        
        // Dictionary.Add throws on a key that already exists, so the previous contents must be
        // removed before every part is added again.
        PlayerManager.Instance.CharacterCustoTmp.Clear();


        // The seven face and body parts (beard, ears, eyebrows, eyes, hair, head, body paint) take
        // their color from the current race's table via GetColorPart and read the selector
        // directly, so those seven selectors must have been found in OnEnable.
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Beard, new PlayerManager.Customization() 
        {   
            color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.Beard).ToVector3()),
            itemName = UICharacterSelectFacialHair.CurrentSelectedFacialHair.name
        });

        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Ears, new PlayerManager.Customization()
        {
            color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.Ears).ToVector3()),
            itemName = UICharacterSelectEars.CurrentSelectedEars.name
        });

        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.EyeBrows, new PlayerManager.Customization() 
        { 
            color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.EyeBrows).ToVector3()),
            itemName = UICharacterSelectEyeBrows.CurrentSelectedEyeBrows.name
        });

        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Eyes, new PlayerManager.Customization() { color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.Eyes).ToVector3()), itemName = UICharacterSelectEyes.CurrentSelectedEyes.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Hair, new PlayerManager.Customization() { color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.Hair).ToVector3()), itemName = UICharacterSelectHair.CurrentSelectedHair.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Head, new PlayerManager.Customization() { color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.Head).ToVector3()), itemName = UICharacterSelectHead.CurrentSelectedHead.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.BodyPaint, new PlayerManager.Customization() { color = new SerializableVector3(GetColorPart(PlayerManager.PlayerBodyType.BodyPaint).ToVector3()), itemName = UICharacterSelectBodyPaint.CurrentSelectedBodyPaint.name });


        // Head covering body parts
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.HeadCoverHair, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectHeadCoverHair == null ? defaultHeadCoverHair : UICharacterSelectHeadCoverHair.CurrentSelectedHeadCoverHair.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.HeadCoverNoFacialHair, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectHeadCoverNoFacialHair == null ? defaultHeadCoverNoFacialHair : UICharacterSelectHeadCoverNoFacialHair.CurrentSelectedHeadNoFacialHair.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.HeadCoverNoHair, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectHeadCoverNoHair == null ? defaultHeadCoverNoHair : UICharacterSelectHeadCoverNoHair.CurrentSelectedHeadCoverNoHair.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.HeadCoverHelmet, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectHeadCoverHelmet == null ? defaultHeadCoverHelmet : UICharacterSelectHeadCoverHelmet.CurrentSelectedHeadCoverHelmet.name });


        // boots
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.BootsLeft, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectBoots == null ? defaultBootsLeft : UICharacterSelectBoots.CurrentSelectedBootsLeft.name});
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.BootsRight, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectBoots == null ? defaultBootsRight : UICharacterSelectBoots.CurrentSelectedBootsRight.name });


        // bracers
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.BracersLeft, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectBracers == null ? defaultBracersLeft : UICharacterSelectBracers.CurrentSelectedBracersLeft.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.BracersRight, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectBracers == null ? defaultBracersRight : UICharacterSelectBracers.CurrentSelectedBracersRight.name });


        // gloves
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.GlovesLeft, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectGloves == null ? defaultGlovesLeft : UICharacterSelectGloves.CurrentSelectedGlovesLeft.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.GlovesRight, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectGloves == null ? defaultGlovesRight : UICharacterSelectGloves.CurrentSelectedGlovesRight.name });

        //shoulders
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.ShouldersLeft, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectShoulders == null ? defaultShouldersLeft : UICharacterSelectShoulders.CurrentSelectedShouldersLeft.name });
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.ShouldersRight, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectShoulders == null ? defaultShouldersRight : UICharacterSelectShoulders.CurrentSelectedShouldersRight.name });

        //Helmet
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Helmet, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectHelmet == null ? defaultHelmet : UICharacterSelectHelmet.CurrentSelectedHelmet.name });

        //Chest
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Chest, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectChest == null ? defaultChest : UICharacterSelectChest.CurrentSelectedChest.name });

        //Trousers
        PlayerManager.Instance.CharacterCustoTmp.Add(PlayerManager.PlayerBodyType.Trousers, new PlayerManager.Customization() { color = new SerializableVector3((Color.white).ToVector3()), itemName = UICharacterSelectTrousers == null ? defaultTrousers : UICharacterSelectTrousers.CurrentSelectedTrousers.name });

        //Needed to get the headshape
        if (UICharacterSelectRace != null)
            PlayerManager.Instance.IsCharacterMale = UICharacterSelectRace.ReturnIfMaleCharacter();
    }


    /// <summary>
    /// Populate the dictionary for character customization
    /// </summary>
    public void PopulateRaceDict()
    {
        // Enum.GetValues yields every PlayerBodyType value, so each race list gets one entry per
        // value in enum order.
        var characterParts = System.Enum.GetValues(typeof(PlayerManager.PlayerBodyType));


        // Clearing first lets the method be called again without Add throwing on existing race
        // keys.
        dictOfCharacterCustomSet.Clear();


        //for all the max Race Numbers
        for (int i = 0; i < MaxRaceCount; i++)
        {
            //add a dict with the current index of the race
            dictOfCharacterCustomSet.Add(i, new List<CharacterCustomSet>());

            //Add the different parts to the list
            foreach (var parts in characterParts)
                dictOfCharacterCustomSet[i].Add(new CharacterCustomSet() { parts = (PlayerManager.PlayerBodyType)parts, partIndex = 0});
        }
    }


    /// <summary>
    /// Update the customization of the character
    /// </summary>
    /// <param name="parts"></param>
    /// <param name="index"></param>
    public void UpdateDict(PlayerManager.PlayerBodyType parts, int index)
    {
        // Same pattern in every accessor: lazily build the table, then scan the current race's
        // list linearly for the matching part type.
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        // A race index with no entry makes this a silent no-op rather than an exception.
        if (dictOfCharacterCustomSet.ContainsKey(CurrentSelectedRaceIndex))
        {
            for (int i = 0; i < dictOfCharacterCustomSet[CurrentSelectedRaceIndex].Count; i++)
            {
                // The loop does not stop at the first match, so every entry with this part type is
                // updated.
                if (dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].parts == parts)
                {
                    dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].partIndex = index;
                }
            }
        }
    }

    /// <summary>
    /// Return the current index of the part
    /// </summary>
    /// <param name="parts"></param>
    /// <returns></returns>
    public int ReturnPartIndex(PlayerManager.PlayerBodyType parts)
    {
        // Returns the stored index for the part in the current race, or -1 when the race key or
        // the part is absent; UpdateMeshPartName treats -1 as "no number".
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        if (dictOfCharacterCustomSet.ContainsKey(CurrentSelectedRaceIndex))
        {
            for (int i = 0; i < dictOfCharacterCustomSet[CurrentSelectedRaceIndex].Count; i++)
            {
                if (dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].parts == parts)
                    return dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].partIndex;
            }
        }

        return -1;
    }


    /// <summary>
    /// Set the current index of the part (use in debug panel)
    /// </summary>
    /// <param name="parts"></param>
    /// <param name="newIndex"></param>
    public void SetPartIndex(PlayerManager.PlayerBodyType parts, int newIndex)
    {
        // Behaves the same as UpdateDict: every matching entry in the current race only gets
        // newIndex, and unknown races are ignored.
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        if (dictOfCharacterCustomSet.ContainsKey(CurrentSelectedRaceIndex))
        {
            for (int i = 0; i < dictOfCharacterCustomSet[CurrentSelectedRaceIndex].Count; i++)
            {
                if (
                    dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].parts == parts)
                    dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].partIndex = newIndex;
            }
        }
    }


    /// <summary>
    /// Set the color of the parts of the character
    /// </summary>
    /// <param name="parts"></param>
    /// <param name="newColor"></param>
    public void InitializeColorPart(PlayerManager.PlayerBodyType parts, Color newColor)
    {
        // Unlike SetColorPart, this writes the color into every race's list, so it seeds a
        // starting color shared by all races rather than changing only the current one.
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        foreach (var kvp in dictOfCharacterCustomSet)
            for (int i = 0; i < dictOfCharacterCustomSet[kvp.Key].Count; i++)
            {
                if (dictOfCharacterCustomSet[kvp.Key][i].parts == parts)
                    dictOfCharacterCustomSet[kvp.Key][i].color = newColor;
            }
    }


    /// <summary>
    /// Update Color Part
    /// </summary>
    /// <param name="parts"></param>
    /// <param name="newColor"></param>
    public void SetColorPart(PlayerManager.PlayerBodyType parts, Color newColor)
    {
        // Changes the color only for the current race, leaving other races with their own values.
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        if (dictOfCharacterCustomSet.ContainsKey(CurrentSelectedRaceIndex))
        {
            for (int i = 0; i < dictOfCharacterCustomSet[CurrentSelectedRaceIndex].Count; i++)
            {
                if (dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].parts == parts)
                    dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].color = newColor;
            }
        }
    }


    /// <summary>
    /// Get the current color part
    /// </summary>
    /// <param name="parts"></param>
    /// <returns></returns>
    public Color GetColorPart(PlayerManager.PlayerBodyType parts)
    {
        // Feeds the first seven parts in UpdateCharacterCustoForGeneration; a missing race or part
        // yields Color.cyan rather than an error.
        if (dictOfCharacterCustomSet.Count < 1)
            PopulateRaceDict();

        if (dictOfCharacterCustomSet.ContainsKey(CurrentSelectedRaceIndex))
        {
            for (int i = 0; i < dictOfCharacterCustomSet[CurrentSelectedRaceIndex].Count; i++)
            {
                if (dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].parts == parts)
                    return dictOfCharacterCustomSet[CurrentSelectedRaceIndex][i].color;
            }
        }

        return Color.cyan;
    }

    /// <summary>
    /// Update the name shown in the UI panel to the localized string values "Customization/Beard"
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parts"></param>
    public string UpdateMeshPartName(string name, PlayerManager.PlayerBodyType parts, int index)
    {
        // Builds a label from the localization key "Customization/" plus the part type name and a
        // one-based number. Example: Beard with index 2 gives the translated text plus " 3"; index
        // -1 gives the translation alone.
        if (displayDebugTextParts)
            return name;

        // Index is zero-based in the table, so one is added for display; -1 (not found) produces
        // no suffix.
        string number = index == -1 ? "" : " " + (index + 1);
        string partName = I2.Loc.LocalizationManager.GetTranslation("Customization/" + parts.ToString());

        // When the translation comes back null or empty, the fallback is the enum name plus "_Loc
        // " and the number, e.g. "Beard_Loc  3" with two spaces, because number already starts
        // with a space.
        if (!string.IsNullOrEmpty(partName))
            return partName + number;
        else
            return parts.ToString() + "_Loc " + number;
    }


    /// <summary>
    /// Update the current mesh visual
    /// </summary>
    /// <param name="listOfParts"></param>
    /// <param name="currentPart"></param>
    public void UpdateMeshVisual(List<GameObject> listOfParts, GameObject currentPart)
    {
        // Activates only entries that are the same object as currentPart and deactivates the rest;
        // a null or unlisted currentPart leaves every part in the list hidden.
        for (int i = 0; i < listOfParts.Count; i++)
        {
            if (listOfParts[i] != currentPart)
            {
                listOfParts[i].SetActive(false);
            }

            else
                listOfParts[i].SetActive(true);
        }
    }



    /// <summary>
    /// One table row: which part type it describes, the chosen element index within that type, and
    /// its color.
    /// </summary>
    public class CharacterCustomSet
    {
        public PlayerManager.PlayerBodyType parts;
        public int partIndex;
        public Color color;
    }

}


/// <summary>
/// Class used to randomly generate a character customized pic in the character name generation sections.
/// </summary>
public class UICharacterCustomizationRandomize : MonoBehaviour
{
    /// <summary>
    /// Order matters: the race and body type are randomized first, then a random element and a
    /// palette color are picked for each part type under parentGroup, and each color is pushed to
    /// all color widgets in the group.
    /// </summary>
    public void GenerateRandomCharacterPic(Transform parentGroup)
    {
        //Randomly select the body type (also randomly reselect the races) of the playable character
        parentGroup.GetComponentInChildren<UICharacterSelectRace>(true).ReturnRandomBodyType();

        UICharacterCustomization characterCustomization;

        // Prefers the static instance and only searches under parentGroup, inactive objects
        // included, when no instance has been enabled yet.
        if (UICharacterCustomization.Instance != null)
        {
            characterCustomization = UICharacterCustomization.Instance;
        }
        else
        {
            characterCustomization = parentGroup.GetComponentInChildren<UICharacterCustomization>(true);
        }
        
        Dictionary<PlayerManager.PlayerBodyType, PlayerManager.Customization> charCustoTmp = new Dictionary<PlayerManager.PlayerBodyType, PlayerManager.Customization>();

        //grab all the customizable parts
        var characterParts = System.Enum.GetValues(typeof(PlayerManager.PlayerBodyType));

        //grab the color
        List<Color> workedColor = UnityEngine.Object.FindAnyObjectByType<CUIColorPicker>(FindObjectsInactive.Include).
                  transform.parent.GetComponentsInChildren<UICharacterColorPicker>(true)
                  .Select(x => x.transform.GetChild(0).GetComponent<Image>().color).ToList();
        // Every color widget under parentGroup is collected once so each generated color can be
        // broadcast to all of them.
        List<UICharacterColorCustomization> uiColor = parentGroup.GetComponentsInChildren<UICharacterColorCustomization>(true).ToList();


        foreach (var parts in characterParts)
        { 
            // Parts are compared by their enum names; the single | operators evaluate all three
            // comparisons, and the result is the same as a logical or.
            string enumName = parts.ToString();

            //exclude head and skin
            if (enumName == PlayerManager.PlayerBodyType.None.ToString()      | 
                enumName == PlayerManager.PlayerBodyType.Male.ToString()      |
                enumName == PlayerManager.PlayerBodyType.Female.ToString())
            {
                // None, Male and Female are skipped, so they get neither a name, a color, nor a
                // widget update.
                continue;
            }

            // This reads race 0's entry if present; an unpopulated dictionary is tolerated.
            characterCustomization.dictOfCharacterCustomSet.TryGetValue(0, out _);
            // Random.Range with integer bounds excludes the upper bound, so with five palette
            // colors the index is 0 to 4.
            Color color = workedColor[UnityEngine.Random.Range(0, workedColor.Count)];

            // Each enum value is visited once, so Add never meets a duplicate key; part types with
            // no case in ReturnStringBodyPartName get an empty item name.
            charCustoTmp.Add((PlayerManager.PlayerBodyType)parts, new PlayerManager.Customization()
            {
                color = new SerializableVector3(color.ToVector3()),
                itemName = ReturnStringBodyPartName((PlayerManager.PlayerBodyType)parts, parentGroup)
            });


            // UpdateGeneratedColor is called on every widget with the part type, leaving each
            // widget to react to the parts it handles.
            for (int i = 0; i < uiColor.Count; i++)
                uiColor[i].UpdateGeneratedColor((PlayerManager.PlayerBodyType)parts, color);
        }
    }

    /// <summary>
    /// Return the name field object on the character selection panel (where the player writes down his name).
    /// </summary>
    /// <returns></returns>
    public TMPro.TMP_InputField ReturnNPCNameFieldInMainMenu()
    {
        // Looks up the name input by the tag TagsList returns for PlayerNameCreateGame; a missing
        // object or missing component both give null.
        GameObject obj = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame));

        TMPro.TMP_InputField field = obj != null ? obj.GetComponent<TMPro.TMP_InputField>() : null;

       if (field != null)
            return field;

        return null;
    }


    /// <summary>
    /// Update the body part randomly (ex: head, race, etc)
    /// Could be tied to each body part ButtonEvent.
    /// </summary>
    /// <param name="bodyType"></param>
    /// <param name="partName"></param>
    public void UpdateBodyPartOnCharacter(PlayerManager.PlayerBodyType bodyType, string partName)
    {
        // Each case searches the whole scene, inactive objects included, rather than a parent
        // group, so with several panels the first match found is the one updated. Scar, Skin and
        // any unlisted type do nothing.
        switch(bodyType)
        {
            case PlayerManager.PlayerBodyType.Head: FindAnyObjectByType<UICharacterSelectHead>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.Ears: FindAnyObjectByType<UICharacterSelectEars>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.Beard: FindAnyObjectByType<UICharacterSelectFacialHair>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.BodyPaint: FindAnyObjectByType<UICharacterSelectBodyPaint>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.Hair: FindAnyObjectByType<UICharacterSelectHair>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.EyeBrows: FindAnyObjectByType<UICharacterSelectEyeBrows>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.Eyes: FindAnyObjectByType<UICharacterSelectEyes>(FindObjectsInactive.Include).UpdatePartFromGeneration(partName); break;
            case PlayerManager.PlayerBodyType.Scar: break;
            case PlayerManager.PlayerBodyType.Skin: break;
        }
    }

    /// <summary>
    /// Return the body type string (as in the LOC) to generate the character randomly (not in editing).
    /// </summary>
    /// <param name="bodyType"></param>
    /// <param name="parentGroup"></param>
    /// <returns></returns>
    public string ReturnStringBodyPartName(PlayerManager.PlayerBodyType bodyType, Transform parentGroup)
    {
        // A null group yields an empty name instead of a search, so callers get a usable string in
        // every case.
        if (parentGroup == null)
            return string.Empty;


        // Searches are scoped to parentGroup with inactive children included; only the seven
        // listed face and body types produce a name, and equipment and every other type fall to
        // the default empty string.
        switch (bodyType)
        {
            case PlayerManager.PlayerBodyType.Head:     return parentGroup.GetComponentInChildren<UICharacterSelectHead>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.Ears:     return parentGroup.GetComponentInChildren<UICharacterSelectEars>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.Beard:    return parentGroup.GetComponentInChildren<UICharacterSelectFacialHair>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.BodyPaint: return parentGroup.GetComponentInChildren<UICharacterSelectBodyPaint>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.Hair:     return parentGroup.GetComponentInChildren<UICharacterSelectHair>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.EyeBrows: return parentGroup.GetComponentInChildren<UICharacterSelectEyeBrows>(true).ReturnAndSetRandomElement();
            case PlayerManager.PlayerBodyType.Eyes: return parentGroup.GetComponentInChildren<UICharacterSelectEyes>(true).ReturnAndSetRandomElement();

            default: return string.Empty;
        }
    }
}
