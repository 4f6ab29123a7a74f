using UnityEngine;

/// <summary>
/// A Manager handling how many listed characters the game need to display on UI (group the charactersInfo and show those that are not in team or not dead)
/// </summary>
public class UICharactersInWorld : MonoBehaviour
{
    /// <summary>
    /// The first instance to be enabled keeps this static; later ones do not replace it.
    /// </summary>
    public static UICharactersInWorld   Instance;

    [SerializeField] private GameObject                     characterPrefab;
    [SerializeField] private UICharacterIconCreation        UICharacterIconCreation;
    [SerializeField] private GameObject                     defaultText;

    public bool                                             HasCharacterChanged { get; set; }

    private void Start()
    {
        // Subscribed in Start and removed only in OnDestroy, so the list keeps rebuilding on group
        // changes while it is hidden.
        PlayerManager.CharacterGroupChange -= new PlayerManager.OnCharacterGroupChange(CharacterGroupChanged);
        PlayerManager.CharacterGroupChange += new PlayerManager.OnCharacterGroupChange(CharacterGroupChanged);
    }

    private void OnDestroy()
    {
        PlayerManager.CharacterGroupChange -= new PlayerManager.OnCharacterGroupChange(CharacterGroupChanged);
    }

    private void OnEnable()
    {
        if (Instance == null)
        { 
            Instance = this;
        }
        if(UICharacterIconCreation == null)
        {
            UICharacterIconCreation = UICanvasManager.instance.Canvas.GetComponentInChildren<UICharacterIconCreation>(true);
        }

        HasCharacterChanged = false;
        UpdateCharacterList();
    }

    private void OnDisable()
    {
        // When the panel closes after a character was swapped, the inventory's current character
        // is reset.
        if(HasCharacterChanged)
        {
            UICharacterIconCreation.ResetCurrentCharacter();
        }
        HasCharacterChanged = false;
    }

    private void CharacterGroupChanged(bool isRemoved, PlayerManager.Player player)
    {
        UpdateCharacterList();
    }

    private void UpdateCharacterList()
    {
        bool foundCharsToDisplay = false;
        if(PlayerManager.Instance == null) { return; }

        //Destroy the whole list
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy runs at the end of the frame, so the child count does not shrink inside this
            // loop; the old entries stay until then while the new ones are added.
            Destroy(transform.GetChild(i).gameObject);
        }

        //Create a new list with those characters
        for (int i = 0; i < PlayerManager.Instance.charactersInfo.Count; i++)
        {
            // A character is listed if it was found and is not in the team, or if it is dead,
            // whether in the team or not.
            if(PlayerManager.Instance.charactersInfo[i].attributes.isNPCFound || PlayerManager.Instance.charactersInfo[i].IsPlayerDead)
            { 

                if(!PlayerManager.Instance.charactersInfo[i].attributes.isInTeam || PlayerManager.Instance.charactersInfo[i].IsPlayerDead)
                {
                    foundCharsToDisplay = true;
                    GameObject clone = Instantiate(characterPrefab, this.transform);
                    clone.GetComponent<UICharacterInWorldAssignPlayer>().SetCharacterToUI(PlayerManager.Instance.charactersInfo[i], UICharacterIconCreation);
                }
            }

        }
        // With nothing to list, the default text is shown instead.
        SetDefaultMsg(foundCharsToDisplay);
    }

    private void SetDefaultMsg(bool areCharactersFound)
    {
        defaultText.SetActive(!areCharactersFound);
    }
}
