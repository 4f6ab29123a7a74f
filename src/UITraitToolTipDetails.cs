/*
 * Fills a tooltip line with a trait's localized bonus description followed by its signed bonus
 * values. The line is hidden when the trait, its description or its bonuses are missing.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class UITraitToolTipDetails : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI prequerisite;

    private void Start()
    {
        // The trait is looked up by this object's name.
        Traits trait = TraitsManager.instance.ReturnTraitDesc(name);

        if (trait == null)
        {
            prequerisite.gameObject.SetActive(false);
            return;
        }
        if (string.IsNullOrEmpty(trait.bonusDescTxt))
        {
            prequerisite.gameObject.SetActive(false);
            return;
        }

        prequerisite.text = LocalizationManager.GetTranslation("Traits/" + trait.bonusDescTxt);

        int entryNum = 0;
        foreach (int desc in trait.bonuses)
        {
            if (entryNum > 0)
            {
                prequerisite.text += ", ";
            }

            if (trait.bonusDesc[entryNum] != null)
            {
                // Positive values get a plus sign, while zero and negatives print as they are: 3
                // prints as +3, -1 as -1, and 0 as 0.
                string s = desc > 0 ? "+" : "";

                if (desc <= 0)
                {
                    s = desc.ToString();

                }
                else
                {
                    s += desc.ToString();
                }

                prequerisite.text += " " + s + trait.bonusDesc[entryNum];
            }
            entryNum++;
        }
        // A trait with no bonuses at all hides the line.
        if (entryNum < 1)
        {
            prequerisite.gameObject.SetActive(false);
        }
    }
}
