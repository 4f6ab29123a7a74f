/*
 * Fills an NPC info panel from one name string. That name is used to fetch the NPC's player
 * record, which supplies the five attribute values, the name, the class and the level. The same
 * name builds the localization keys for the short and long descriptions and fetches the portrait
 * from the NPC manager.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.UI;

public class NPCInformation : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI strTxt;
    [SerializeField] private TextMeshProUGUI dextTxt;
    [SerializeField] private TextMeshProUGUI constTxt;
    [SerializeField] private TextMeshProUGUI wisdTxt;
    [SerializeField] private TextMeshProUGUI lucTxt;
    [SerializeField] private Image npcImage;
    [SerializeField] private TextMeshProUGUI npcNameTxt;
    [SerializeField] private TextMeshProUGUI npcShortDescTxt;
    [SerializeField] private TextMeshProUGUI npcLongDescTxt;
    // Extra var
    [SerializeField] private string shortDesc = "_ShortDesc";
    /// <summary>
    /// Both suffixes go after the NPC name in a localization key; with the defaults and a name
    /// Guard, the keys are Npcs/Guard_ShortDesc and Npcs/Guard_LongDesc.
    /// </summary>
    [SerializeField] private string longDesc = "_LongDesc";


    /// <summary>
    /// This function is called when we are right-clicking on the target.
    /// Used to update the Np description, attributes, picture, etc.
    /// </summary>
    /// <param name="npcName">Gameobject with the information of a certain NPC</param>
    public void SetNPCText(string npcName)
    {
        // Every attribute and the title line below come from this one record, looked up by the
        // same string later used for the text keys and the portrait.
        PlayerManager.Player player = PlayerManager.Instance.ReturnNPCPlayer(npcName);
        strTxt.text = player.attributes.strength.ToString();
        dextTxt.text = player.attributes.dexterity.ToString();
        constTxt.text = player.attributes.constitution.ToString();
        wisdTxt.text = player.attributes.wisdom.ToString();
        lucTxt.text = player.attributes.luck.ToString();        
        string reqClass = LocalizationManager.GetTranslation("Skills/" + player.attributes.playerClass.ToString());
        // The class key is Skills/ plus the enum name; for a record named Aria whose class
        // translates to Mage at level 3, the title reads Aria (Mage -> 3).
        npcNameTxt.text = player.attributes.name + " (" + reqClass + " -> " + player.attributes.currentLevel + ")";

        // Texts
        npcShortDescTxt.text = LocalizationManager.GetTranslation("Npcs/" + npcName + shortDesc);
        npcLongDescTxt.text = LocalizationManager.GetTranslation("Npcs/" + npcName + longDesc);

        //Picture
        npcImage.sprite = NpcManager.instance.ReturnNPCInstance(npcName).npcPicture;
    }
}
