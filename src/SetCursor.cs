/*
 * Lets UI call cursor changes on CustomCursorMode.Instance and resets the cursor when UIMainWindow
 * reports a panel change or the world map opens; the instance must exist before any of these
 * calls.
 */
using UnityEngine;

/// <summary>
/// Set the cursor while in Dravivan (UI buttons)
/// </summary>
public class SetCursor : MonoBehaviour
{
    private void OnEnable()
    {
        // Removing before adding keeps a repeated OnEnable from subscribing twice.
        UIMainWindow.ExternalPanelHasChanged -= SetDefaultCursor;
        UIMainWindow.ExternalPanelHasChanged += SetDefaultCursor;
        WorldMapDisplay.WorldMapIsOpened -= SetDefaultCursor;
        WorldMapDisplay.WorldMapIsOpened += SetDefaultCursor;
    }

    private void OnDisable()
    {
        UIMainWindow.ExternalPanelHasChanged -= SetDefaultCursor;
        WorldMapDisplay.WorldMapIsOpened -= SetDefaultCursor;
    }

    private void SetDefaultCursor()
    {
        CustomCursorMode.Instance.ResetCursor();
    }

    /// <summary>
    /// Matches the panel event's signature; the panel type is not used.
    /// </summary>
    private void SetDefaultCursor(UIPanelButtonSwitch.PanelType panelType)
    {
        CustomCursorMode.Instance.ResetCursor();
    }

    public void SetRotateCursor()
    {
        CustomCursorMode.Instance.SetCursorRotate();
    }

    public void SetPushCursor()
    {
        CustomCursorMode.Instance.SetCursorPush();
    }

    public void SetPullCursor()
    {
        CustomCursorMode.Instance.SetCursorPull();
    }

    public void SetChatCursor()
    {
        CustomCursorMode.Instance.SetCursorChat();
    }

    public void ResetCursor()
    {
        CustomCursorMode.Instance.ResetCursor();
    }

    public void SetInteractCursor()
    {
        CustomCursorMode.Instance.SetCursorInteract();
    }

    public void SetReadCursor()
    {
        CustomCursorMode.Instance.SetCursorRead();
    }
}
