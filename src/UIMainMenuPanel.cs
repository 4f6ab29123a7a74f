/*
 * Sets UIMainWindow's character-menu flag while this panel is enabled and clears it on disable,
 * whenever a UIMainWindow instance exists.
 */
using UnityEngine;

public class UIMainMenuPanel : MonoBehaviour
{
    #region LIFE CYCLE

    void OnEnable()
    {
        if (UIMainWindow.instance)
            UIMainWindow.instance.IsCharacterMenuOpened = true;
    }

    void OnDisable()
    {
        if (UIMainWindow.instance)
            UIMainWindow.instance.IsCharacterMenuOpened = false;
    }

    #endregion
}
