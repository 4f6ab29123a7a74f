/*
 * Builds a debug browser for sprite categories. At Start it clones one button per category from
 * GenerateThumbnails. Each button fills a shared panel with one icon group per sprite in that
 * category. tempIcons holds the groups from the last fill so the next fill can destroy them first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class DebugDisplayIcons : MonoBehaviour
{
    [SerializeField] Button debugSectionButton;
    [SerializeField] Transform buttonGroup;

    [SerializeField] GenerateThumbnails generation;
    [SerializeField] GameObject generalPanel;
    [SerializeField] Button panelDisplay;

    [SerializeField] Button buttonTemplate;
    [SerializeField] GameObject groupIcon;


    List<GameObject> tempIcons = new List<GameObject>();

    private void Start()
    {
        // Without the category source nothing is built, so Start logs a warning and returns before
        // wiring any buttons, including the two toggles below.
        if (generation == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "GenerateThumbnails script cannot be found in the scene!", 
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        // Populate the buttons
        for (int i = 0; i < generation.categories.Count; i++)
        {

            GameObject newButton = Instantiate(buttonTemplate.gameObject, buttonGroup);

            newButton.SetActive(true);

            // Copied into a per-iteration local so each click listener captures its own category
            // name instead of a shared loop variable.
            string categoryNameLocal = generation.categories[i].categoryName;
            newButton.name = categoryNameLocal;
            TextMeshProUGUI buttonText = newButton.GetComponentInChildren<TextMeshProUGUI>();
            buttonText.text = newButton.name;

            var button = newButton.GetComponent<Button>();

            button.onClick.AddListener(() => SpawnCategoryIcons(categoryNameLocal));
        }

        if (panelDisplay)
        {
            panelDisplay.onClick.AddListener(() => DisplayPanel());
        }

        if (debugSectionButton)
        {
            debugSectionButton.onClick.AddListener(() => EnablePanel());
        }
    }

    void EnablePanel()
    {
        buttonGroup.gameObject.SetActive(!buttonGroup.gameObject.activeSelf);
    }

    void DisplayPanel()
    {
        generalPanel.SetActive(!generalPanel.activeSelf);
    }

    void SpawnCategoryIcons(string catName)
    {
        // This acts as a toggle. With the panel open, any category click only closes it and
        // returns without rebuilding, so switching categories takes two clicks.
        if (generalPanel.activeSelf)
        {
            generalPanel.SetActive(false);
            return;
        }
        else
        {
            generalPanel.SetActive(true);
        }


        Sprite[] sprites = LoadAllSprites(catName);
        

        // Destroy existing icons
        for (int i = 0; i < tempIcons.Count; i++)
        {
            Destroy(tempIcons[i]);
        }

        // Clear the reference to temp icons
        tempIcons.Clear();

        for (int i = 0; i < sprites.Length; i++)
        {
            GameObject group = Instantiate(groupIcon, generalPanel.transform);
            tempIcons.Add(group);

            group.SetActive(true);

            // Searches the new group for children tagged as item icons, and only the first match
            // receives the sprite.
            Transform[] iconSprite = Utils.FindComponentsInChildrenWithTag<Transform>(group, TagsList.ReturnSelectedTag(TagsList.TagsLists.ItemIcon), true);

            // When no icon child is found, this sprite is skipped, but its group stays spawned and
            // tracked in tempIcons.
            if (iconSprite[0] == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No icon transform found!", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

                continue;
            }
            else
            {
                // Here we get refs. Everything inside is inside of a for loop
                Sprite spriteBuffer = sprites[i];
                Image imageBuffer = iconSprite[0].GetComponent<Image>();

                // Null entries in the asset list are logged and skipped, which leaves a spawned
                // group with no sprite assigned.
                if (spriteBuffer == null)
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Sprite is null, please check the asset manager sprite list!", Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

                    continue;
                }

                string nameBuffer = spriteBuffer.name;

                imageBuffer.sprite = spriteBuffer;

                // The group, the icon and the icon's parent all take the sprite's name, so each
                // shows up by that name in the hierarchy.
                group.name = nameBuffer;

                iconSprite[0].name = nameBuffer;
                iconSprite[0].parent.name = nameBuffer;
            }
        }
    }

    Sprite[] LoadAllSprites(string catName)
    {
        // Fetches this category's sprites from the AssetsManager singleton's sprite assets as an
        // array, and the panel shows one group per entry.
        return AssetsManager.Instance.ReturnSpriteList(catName, AssetsManager.Instance.mySpriteAssets).ToArray();
    }
}
