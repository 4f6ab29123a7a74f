/*
 * Keeps one instance that sets the system cursor from the cursors list and treats cursorLists as a
 * stack of chat, interact and read modes, newest at index 0, so ResetCursor returns to the
 * previous mode. Push, pull and rotate only change the picture and are not recorded. Example: chat
 * then read gives [read, chat]; a reset removes read and shows chat, and another removes chat and
 * shows cursors[0].
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to change the 2d cursor while in Dravivan (like chatting, rotating, pushing or pulling)
/// </summary>
public class CustomCursorMode : MonoBehaviour
{
  
    /// <summary>
    /// Indexed by CursorList values cast to int, so textures must follow the enum order, with the
    /// normal cursor first.
    /// </summary>
    public List<Texture2D> cursors = new List<Texture2D>();
    private CursorMode cursorMode = CursorMode.Auto;
    private Vector2 hotSpot = Vector2.zero;
    public static CustomCursorMode Instance { get; set; }
    public enum CursorList { normal, chat, push, pull, rotate, interact, read }
    public List<CursorList> cursorLists = new List<CursorList>();

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(this.gameObject);

    }

    private void Awake()
    {
        cursorLists.Clear();
        Cursor.SetCursor(cursors[0], hotSpot, cursorMode);
    }

    private void OnDisable()
    {
        cursorLists.Clear();
        Cursor.SetCursor(cursors[0], hotSpot, cursorMode);
    }

    private void SetDefaultCursorOnDequeue()
    {
        if (cursorLists.Count > 0)
            cursorLists.RemoveAt(0);

        if (cursorLists.Count < 1)
            Cursor.SetCursor(cursors[0], hotSpot, cursorMode);
        else
            Cursor.SetCursor(cursors[(int)cursorLists[0]], hotSpot, cursorMode);
    }

    public void ResetCursor()
    {
        SetDefaultCursorOnDequeue();
    }

    public void SetCursorChat()
    {
        // A mode already in the list is not moved to the front, so the next reset removes whatever
        // sits at index 0.
        if (!cursorLists.Contains(CursorList.chat))
            cursorLists.Insert(0, CursorList.chat);

        Cursor.SetCursor(cursors[1], hotSpot, cursorMode);
    }

    public void SetCursorRotate()
    {
        Cursor.SetCursor(cursors[4], hotSpot, cursorMode);
    }

    public void SetCursorPush()
    {
        Cursor.SetCursor(cursors[2], hotSpot, cursorMode);
    }

    public void SetCursorPull()
    {
        Cursor.SetCursor(cursors[3], hotSpot, cursorMode);
    }

    public void SetCursorInteract()
    {
        if (!cursorLists.Contains(CursorList.interact))
            cursorLists.Insert(0, CursorList.interact);

        Cursor.SetCursor(cursors[5], hotSpot, cursorMode);
    }

    public void SetCursorRead()
    {
        if (!cursorLists.Contains(CursorList.read))
            cursorLists.Insert(0, CursorList.read);

        Cursor.SetCursor(cursors[6], hotSpot, cursorMode);
    }
}
