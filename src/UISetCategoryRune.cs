/*
 * Fills this object with one entry per rune reference whose type matches currentRuneCategory and
 * shows each entry only when the player has learnt that rune. Start waits until ResourceManager
 * exists and has built its dictionaries, then spawns the entries. Rune-consumed events reveal
 * newly learnt runes. Characters joining the group trigger a full recheck that can also hide
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISetCategoryRune : MonoBehaviour
{

    /// <summary>
    /// Used as flags. HasFlag is true when every bit of a rune's type is set here, and it is also
    /// true for a rune type of zero.
    /// </summary>
    public ResourcesEnum.RuneType currentRuneCategory = ResourcesEnum.RuneType.PowerRune;

    [SerializeField]
    private GameObject runeTemplate;

    private List<GameObject> myListOfRunes = new List<GameObject>();

    private void OnEnable()
    {
        // The list is empty until Start finishes, so the first enable skips this refresh.
        if (myListOfRunes.Count > 0)
        {
            UpdateRuneVisibility();
        }
        PlayerManager.RuneIsConsummed -= UpdateRuneVisibility;
        PlayerManager.RuneIsConsummed += UpdateRuneVisibility;
        PlayerManager.CharacterGroupChange -= CharacterGroupChange;
        PlayerManager.CharacterGroupChange += CharacterGroupChange;
    }

    private void OnDisable()
    {
        PlayerManager.RuneIsConsummed -= UpdateRuneVisibility;
        PlayerManager.CharacterGroupChange -= CharacterGroupChange;
    }

    /// <summary>
    /// Start as a coroutine spreads the waits across frames, so entries appear only after the
    /// resource dictionaries are ready.
    /// </summary>
    private IEnumerator Start()
    {
        while (ResourceManager.Instance == null)
        {
            yield return null;
        }
        while (ResourceManager.Instance.IsDictOfResourcesBuilt == false)
        {
            yield return null;
        }

        foreach (KeyValuePair<string, ResourcesItem> item in ResourceManager.Instance.DictOfRunesRef)
        {
            if (currentRuneCategory.HasFlag(item.Value.runeTypeEnum))
            {
                GameObject go = Instantiate(runeTemplate, transform);
                go.name = item.Value.itemName;
                if (myListOfRunes.Contains(go) == false)
                {
                    myListOfRunes.Add(go);
                    // The object's name is the rune name, which later learnt checks use as the
                    // lookup key.
                    go.SetActive(PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(go.name));
                }
            }
        }
    }

    private void CharacterGroupChange(bool isRemoved, PlayerManager.Player player)
    {
        // Removal events are ignored, so entries stay as they were when a character leaves.
        if (!isRemoved)
        {
            RefreshRuneVisibility();
        }
    }

    private void RefreshRuneVisibility()
    {
        for (int i = 0; i < myListOfRunes.Count; i++)
        {
            myListOfRunes[i].SetActive(PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(myListOfRunes[i].name));
        }
    }


    /// <summary>
    /// Activate the UI of the hidden runes the player has learnt
    /// </summary>
    private void UpdateRuneVisibility()
    {
        // Only hidden entries are rechecked, so an entry already shown is never hidden here.
        // RefreshRuneVisibility resets every entry.
        for (int i = 0; i < myListOfRunes.Count; i++)
        {
            if (!myListOfRunes[i].activeSelf)
            {
                myListOfRunes[i].SetActive(PlayerManager.Instance.ReturnIfPlayerLearntRuneSpell(myListOfRunes[i].name));
            }
        }
    }

}
