/*
 * Stores map notes per map group and runs the popups that create and delete them. Notes are kept
 * in a dictionary keyed by MapGenerator's current map group, and each add or removal also updates
 * TileMapManager's note tile at that cell. Opening either popup sets
 * PlayerMovement.IsInNoteCreation, which pauses zooming in TileMapScale, and the cancel, create
 * and delete paths all clear it. After each enable and each level load, a coroutine waits for
 * serialization and the world map reload, then has TileMapManager refresh its tiles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Newtonsoft.Json;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public class UIMapNotesManager : MonoBehaviour
{
    /// <summary>
    /// Only the first manager enabled becomes Instance, and later ones never replace it.
    /// </summary>
    public static UIMapNotesManager Instance;
    public GameObject popupConfirmation;
    public GameObject popupCreateNote;

    public UIPopupCreateNote UIPopupCreateNote { get; set; }

    public UIPopup UIPopup { get; set; }

    /// <summary>
    /// Protobuf identifies each field by its ProtoMember number, so renumbering them changes how
    /// already serialized notes are read.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class Notes
    {
        [ProtoMember(1)]
        public Vector3Int notePos;

        [ProtoMember(2)]
        public string noteMessage;

        [ProtoMember(3)]
        public string spriteName;
    }

    /// <summary>
    /// Keyed by map group number. Positions are not checked for duplicates, and lookups return the
    /// first note that matches.
    /// </summary>
    public Dictionary<int, List<Notes>> notesDictPerMapSection = new Dictionary<int, List<Notes>>();

    private void OnEnable()
    {
        LevelManager.LevelIsLoaded -= LevelManager_LevelIsLoaded;
        LevelManager.LevelIsLoaded += LevelManager_LevelIsLoaded;

        if (Instance == null)
        {
            Instance = this;
        }

        StartCoroutine(WaitForSave());
    }

    private void OnDisable()
    {
        LevelManager.LevelIsLoaded -= LevelManager_LevelIsLoaded;
    }

    private void LevelManager_LevelIsLoaded()
    {
        StartCoroutine(WaitForSave());
    }

    /// <summary>
    /// Serialization must finish before the world map reload is checked. The final end-of-frame
    /// wait lets that frame complete before the tiles are refreshed.
    /// </summary>
    private IEnumerator WaitForSave()
    {
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        while (!WorldMapManager.Instance.IsWorldMapReloaded)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        TileMapManager.Instance.UpdateTileMapOnReload();
    }

    /// <summary>
    /// The listeners capture notePos, and confirming passes the popup's current input fields to
    /// AddNote.
    /// </summary>
    public void PopupCreateNote(Vector3Int notePos)
    {
        PlayerMovement.Instance.IsInNoteCreation = true;

        var go = UnityEngine.Object.Instantiate(popupCreateNote, transform);
        go.transform.SetAsLastSibling();
        UIPopupCreateNote = go.GetComponent<UIPopupCreateNote>();
        UIPopup = go.GetComponent<UIPopup>();

        UIPopupCreateNote.buttonConfirmation.onClick.AddListener(() => AddNote(
            UIPopupCreateNote.inputFieldDesc,
            UIPopupCreateNote.inputFieldLegendIndex,
            UIPopupCreateNote.toggleGroup,
            notePos));

        UIPopupCreateNote.buttonCancel.onClick.AddListener(() => CancelUICreateNote());
    }

    /// <summary>
    /// Adds the note to the current group's list, creating the list if needed; for example, the
    /// first note in group 3 creates a one-item list. It then sets the tile sprite and closes the
    /// popup.
    /// </summary>
    public void CreateNote(Notes note)
    {
        var currentGroupMap = MapGenerator.instance.CurrentMapGroupInt;
        if (notesDictPerMapSection.ContainsKey(currentGroupMap))
        {
            notesDictPerMapSection[currentGroupMap].Add(note);
        }
        else
        {
            notesDictPerMapSection.Add(currentGroupMap, new List<Notes>() { note });
        }

        TileMapManager.Instance.UpdateTileMapNote(note.notePos, note.spriteName);
        CancelUICreateNote();
    }

    /// <summary>
    /// Returns null when the group has no entry or no note at that position.
    /// </summary>
    public Notes ReturnIfNoteExists(int currentGroupMap, Vector3Int notePos)
    {
        if (notesDictPerMapSection.ContainsKey(currentGroupMap))
        {
            for (int k = 0; k < notesDictPerMapSection[currentGroupMap].Count; k++)
            {
                if (notesDictPerMapSection[currentGroupMap][k].notePos == notePos)
                {
                    return notesDictPerMapSection[currentGroupMap][k];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Takes the first active toggle and, among its child images, the first one tagged with the
    /// selected NoteLegend tag; that image's sprite name becomes the note icon. If there is no
    /// active toggle or no tagged image, the [0] indexing throws. The legend index text is read and
    /// discarded.
    /// </summary>
    public void AddNote(
        TMPro.TMP_InputField tmp_InputField,
        TMPro.TMP_InputField tmp_InputFieldLegendIndex,
        ToggleGroup toggleGroup,
        Vector3Int notePos)
    {
        _ = tmp_InputFieldLegendIndex.text;
        var textInputField = tmp_InputField.text;
        var toggleObjectsList = toggleGroup.ActiveToggles().ToList();
        var imgIconList = toggleObjectsList[0].GetComponentsInChildren<Image>().ToList();

        var selectedList = imgIconList.Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.NoteLegend)))
            .ToList();

        UIAudioManager.Instance.AddNoteToMap();
        CreateNote(new Notes()
        {
            spriteName = selectedList[0].sprite.name,
            notePos = notePos,
            noteMessage = textInputField,
        });
    }

    public void DisplayRemoveNoteUI(Vector3Int notePos)
    {
        PlayerMovement.Instance.IsInNoteCreation = true;

        var go = UnityEngine.Object.Instantiate(popupConfirmation, transform);
        go.transform.SetAsLastSibling();
        UIPopup = go.GetComponent<UIPopup>();

        UIPopup.buttonConfirmation.onClick.AddListener(() => DestroyNote(notePos));
        UIPopup.buttonCancel.onClick.AddListener(() => CancelUICreateNote());
    }

    /// <summary>
    /// Listeners are removed before the popup is destroyed. In the create flow UIPopup and
    /// UIPopupCreateNote come from the same instantiated object.
    /// </summary>
    public void CancelUICreateNote()
    {
        if (UIPopup != null)
        {
            UIPopup.buttonConfirmation.onClick.RemoveAllListeners();
            UIPopup.buttonCancel.onClick.RemoveAllListeners();

            Destroy(UIPopup.gameObject);
        }

        if (UIPopupCreateNote != null)
        {
            Destroy(UIPopupCreateNote.gameObject);
        }

        PlayerMovement.Instance.IsInNoteCreation = false;
    }

    /// <summary>
    /// Removes only the first note at notePos in the current group, and the break stops the loop
    /// right after the removal. A null sprite name is passed to clear the tile.
    /// </summary>
    private void DestroyNote(Vector3Int notePos)
    {
        var currentGroupMap = MapGenerator.instance.CurrentMapGroupInt;
        if (notesDictPerMapSection.ContainsKey(currentGroupMap))
        {
            for (int k = 0; k < notesDictPerMapSection[currentGroupMap].Count; k++)
            {
                if (notesDictPerMapSection[currentGroupMap][k].notePos == notePos)
                {
                    notesDictPerMapSection[currentGroupMap].Remove(notesDictPerMapSection[currentGroupMap][k]);
                    TileMapManager.Instance.UpdateTileMapNote(notePos, null);
                    break;
                }
            }
        }

        UIPopup.buttonCancel.onClick.RemoveAllListeners();
        UIPopup.buttonConfirmation.onClick.RemoveAllListeners();
        Destroy(UIPopup.gameObject);
        if (UIPopupCreateNote)
        {
            Destroy(UIPopupCreateNote.gameObject);
        }

        PlayerMovement.Instance.IsInNoteCreation = false;
    }
}
