/*
 * Spawns a tooltip that shows the message of a map note. DisplayToolTip asks UIMapNotesManager for
 * the note at the given level and cell, and returns silently if there is none. Otherwise it
 * instantiates the prefab under the UI canvas and names it after the note position. It then passes
 * the cell's screen position and size to UINoteToolTipUpdate, which places the tooltip and later
 * destroys it, and finally fills in the note text.
 */
using UnityEngine;

public class UIMapNoteToolTip : MonoBehaviour
{
    [SerializeField]
    private GameObject toolTip;

    private GameObject InstanceGO { get; set; }

    /// <summary>
    /// UINoteToolTipUpdate sets this flag when a tooltip starts and clears it when the tooltip is
    /// destroyed.
    /// </summary>
    public static bool IsToolTipNoteEnabled { get; set; } = false;

    [Tooltip("Offset the position in Y and Z for the tooltip")]
    public Vector3 offsetPosition = new Vector3(0, 5, 0);

    private const int cornerPos = 1;

    public void DisplayToolTip(
        int currentLevel,
        Vector3Int notePosInDict,
        Vector3 cellPosInScreen,
        Vector2 cellSize)
    {
        if (toolTip)
        {
            var noteExists = UIMapNotesManager.Instance.ReturnIfNoteExists(currentLevel, notePosInDict);
            if (noteExists == null)
            {
                return;
            }

            // UIUtils adjusts only the x and y, and the z is kept from offsetPosition.
            var adjustedPosition = UIUtils.ReturnAdjustedUIOffsetPosition(offsetPosition);
            var position = new Vector3(adjustedPosition.x, adjustedPosition.y, offsetPosition.z);

            InstanceGO = UnityEngine.Object.Instantiate(
                    toolTip,
                    position,
                    Quaternion.identity,
                    UICanvasManager.instance.Canvas.transform);

            InstanceGO.name = noteExists.notePos.ToString();

            var uiToolTipUpdate = InstanceGO.GetComponent<UINoteToolTipUpdate>();
            uiToolTipUpdate.CellPosInScreen = cellPosInScreen;
            uiToolTipUpdate.GridSize = cellSize;
            // Making it the last sibling draws it above the other canvas children.
            InstanceGO.transform.SetAsLastSibling();

            InstanceGO.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = noteExists == null ? "" : noteExists.noteMessage;
        }
        else
        {
            Debug.LogError("toolTip hasn't been assigned!");
        }
    }
}
