/*
 * Appends a plain-text record of a newly made character to a file chosen by body type, for later
 * study. Both methods find the name input field by tag and pick the female or male file. They then
 * write a header, the customization item names and colors as two tab-separated rows, the five
 * stats with the class, and a closing banner. SaveCurrentCharacterInfo reads the customization and
 * body type from the PlayerManager and UICharacterCustomization singletons.
 * SaveGeneratedCharacterInfo takes them as arguments and returns an ID built from a random number
 * and the file name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// This class is for gathering data about new characters we create.
// We can then show player examples of different custo that don't clip too much.
public class DebugSaveCharacterCusto : MonoBehaviour
{
    // ================================================================ VARIABLES
    private const string folder = "D:\\";
    private const string fileName = "Customization.txt";
    private const string fileNameMale = "Male_Customization.txt";
    private const string fileNameFemale = "Female_Customization.txt";

    // ================================================================ FUNCTIONS
    // Appends all equipped items + colors on char to a file.
    public static void SaveCurrentCharacterInfo()
    {
        // Grab player name.
        GameObject playerName = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame));
        // If the tagged object has no TMP_InputField, the name in the header line falls back to an
        // empty string.
        TMPro.TMP_InputField inputField = playerName.GetComponent<TMPro.TMP_InputField>();
        string playerNameStr = (inputField != null) ? inputField.text : "";

        // Get body type.
        int bodyType = UICharacterCustomization.Instance.CurrentSelectedRaceIndex;

        // Race index 1 selects the female file, and every other index, including 0, selects the
        // male one. The path is relative, so the file resolves against the process's working
        // directory.
        string docPath = bodyType == 1 ? fileNameFemale : fileNameMale;

        // AppendText creates the file when it is absent and otherwise writes at its end, so
        // records from successive calls pile up in one file. The using block closes the writer
        // even if a later step throws.
        using (StreamWriter outputFile = File.AppendText(docPath))
        {
            outputFile.WriteLine("------------ New Generated Character: " + playerNameStr + " (" + bodyType.ToString() + ") ------------ \t");
            outputFile.WriteLine("Character Name: " + playerName.GetComponent<TMPro.TMP_InputField>().text);

            // Store all styles and iterate.
            string styleResults = "";
            string colorResults = "";

            // There is one column per customization entry, in the dictionary's enumeration order,
            // so the item row and the color row line up column by column.
            foreach (KeyValuePair<PlayerManager.PlayerBodyType, PlayerManager.Customization> tmpCustomization in PlayerManager.Instance.CharacterCustoTmp)
            {
                string colorStr = tmpCustomization.Value.color.ToVector3().ToString();
                styleResults += tmpCustomization.Value.itemName + "\t";
                // The vector's string form loses its parentheses, so each color becomes one cell
                // of comma-separated components, e.g. "(1.0, 0.5, 0.0)" becomes "1.0, 0.5, 0.0".
                colorResults += colorStr.Replace("(", "").Replace(")", "") + "\t";
            }

            outputFile.WriteLine(styleResults);
            outputFile.WriteLine(colorResults);

            // Write down char stats and other misc info.
            UICharacterPointsManager.Instance.ReturnStatsForNewlyCreatedCharacter
            (
                out int str,
                out int dex,
                out int cons,
                out int luc,
                out int wis,
                out playerNameStr,
                out int skillPointsBonus,
                out string charClass
            );

            // The stats call above overwrites playerNameStr through its out argument, so the later
            // Character Name line prints the name the points manager returns, not the input field
            // text. The values follow the header's str, dex, wis, cons, luc order, not the order
            // of the out arguments.
            outputFile.WriteLine("str, dex, wis, cons, luc");
            outputFile.WriteLine(
                str.ToString() + "," +
                dex.ToString() + "," +
                wis.ToString() + "," +
                cons.ToString() + "," +
                luc.ToString());

            outputFile.WriteLine("Character Name: " + playerNameStr);
            outputFile.WriteLine("Character Class: " + charClass);

            // The closing banner and the two tab-only lines separate this record from the next
            // appended one.
            outputFile.WriteLine("------------ End of new created character ------------ \t");
            outputFile.WriteLine("\t");
            outputFile.WriteLine("\t");
        }
    }

    // Saves generated character (in menu) in a file and saveData ID.
    public static string SaveGeneratedCharacterInfo(Dictionary<PlayerManager.PlayerBodyType, PlayerManager.Customization> characterCustoTmp, string bodyType)
    {
        // Random.Range with int bounds excludes the upper bound, so the prefix runs from 0 to
        // 99999 followed by an underscore, e.g. "4821_".
        string saveID = Random.Range(0, 100000).ToString() + "_";

        GameObject playerName = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerNameCreateGame));
        TMPro.TMP_InputField inputField = playerName.GetComponent<TMPro.TMP_InputField>();
        string playerNameStr = (inputField != null) ? inputField.text : "";
        // Any body-type string containing "Female" selects the female file; everything else,
        // including "Male", goes to the male file.
        string docPath = bodyType.Contains("Female") ? fileNameFemale : fileNameMale;

        using (StreamWriter outputFile = File.AppendText(docPath))
        {
            outputFile.WriteLine("------------ New Generated Character: " + playerNameStr + " " + saveID + " (" + bodyType + ") ------------ \t");
            outputFile.WriteLine("Character Name: " + playerNameStr);

            // Store all styles and iterate.
            string styleResults = "";
            string colorResults = "";

            // Uses the same row layout as SaveCurrentCharacterInfo, but iterates the dictionary
            // the caller passes in.
            foreach (KeyValuePair<PlayerManager.PlayerBodyType, PlayerManager.Customization> tmpCustomization in characterCustoTmp)
            {
                string colorStr = tmpCustomization.Value.color.ToVector3().ToString();
                // Removes the "(UnityEngine.GameObject)" text from the item name, so only the bare
                // name lands in the cell.
                styleResults += tmpCustomization.Value.itemName.Replace("(UnityEngine.GameObject)", "") + "\t";
                colorResults += colorStr.Replace("(", "").Replace(")", "") + "\t";
            }

            outputFile.WriteLine(styleResults);
            outputFile.WriteLine(colorResults);

            // Write down char stats and other misc info.
            if (UICharacterPointsManager.Instance)
            {
                // The stats block is written only when the points manager instance evaluates true.
                // Otherwise the record goes straight from the color row to the closing banner.
                UICharacterPointsManager.Instance.ReturnStatsForNewlyCreatedCharacter
                (
                    out int str,
                    out int dex,
                    out int cons,
                    out int luc,
                    out int wis,
                    out string characterName,
                    out int skillPointsBonus,
                    out string charClass
                );

                outputFile.WriteLine("str, dex, wis, cons, luc");
                outputFile.WriteLine(
                    str.ToString() + "," +
                    dex.ToString() + "," +
                    wis.ToString() + "," +
                    cons.ToString() + "," +
                    luc.ToString());

                // The name here still comes from the input field, because the stats call writes
                // its name into a separate variable.
                outputFile.WriteLine("Character Name: " + playerNameStr);
                outputFile.WriteLine("Character Class: " + charClass);
            }

            outputFile.WriteLine("------------ End of new created character ------------ \t");
            outputFile.WriteLine("\t");
            outputFile.WriteLine("\t");
        }

        // The returned ID joins the random prefix and the file name, e.g.
        // "4821_Female_Customization.txt". It names no file on disk by itself.
        return saveID + docPath;
    }
}
