using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Used for Toggle only atm
/// </summary>
public class UISetToggleOnEvent : MonoBehaviour
{
    [SerializeField]
    public List<Toggle> togglesToReset = new();

    [SerializeField]
    private bool resetGraphic = true;

    [SerializeField]
    [Tooltip("Switch the image sprite from the toggle gameobject")]
    private Sprite resetSpriteToUse;

    [Tooltip("Switch the image sprite from the toggle gameobject")]
    [SerializeField]
    [Header("Set Toggle Section")]
    private Sprite setSprite;

    [SerializeField]
    [Tooltip("Switch the image sprite from the toggle gameobject")]
    private Sprite resetSprite;

    /// <summary>
    /// From Button Events: used with keyboard/controller for the discord button toggle
    /// </summary>
    /// <param name="toggle"></param>
    public void ResetToggleOnEvent(Toggle toggle)
    {
        // Setting isOn fires onValueChanged, unlike SetIsOnWithoutNotify used in the list reset.
        toggle.isOn = false;

        // A zero duration makes the fade instant, and ignoreTimeScale true lets it apply while
        // paused.
        if (resetGraphic)
            toggle.graphic.CrossFadeAlpha(0f, 0f, true);
    }

    /// <summary>
    /// From Button Events: used with keyboard/controller for the discord button toggle
    /// </summary>
    /// <param name="toggle"></param>
    public void EnableToggleGraphicOnEvent(Toggle toggle)
    {
        StartCoroutine(WaitAFrame(toggle));
    }

    private IEnumerator WaitAFrame(Toggle toggle)
    {
        // Waiting until end of frame shows the graphic after the rest of this frame's changes.
        yield return new WaitForEndOfFrame();

        toggle.graphic.CrossFadeAlpha(1f, 0f, true);
        SelectGameObject(toggle.gameObject, true);
    }

    /// <summary>
    /// From Button Events "On Driscord Window Closed", will call this: this used the list of togglesToReset
    /// itsImageSprite is used to reset the image to the disable image
    /// </summary>
    public void ResetAllToggleImageSpritesFromList()
    {
        for (int _index = 0; _index < togglesToReset.Count; _index++)
        {
            // Each toggle needs an Image on the same object. Listeners are not notified of the
            // change to off.
            togglesToReset[_index].GetComponent<Image>().sprite = resetSpriteToUse;
            togglesToReset[_index].SetIsOnWithoutNotify(false);
            SelectGameObject(togglesToReset[_index].gameObject);
        }
    }

    /// <summary>
    /// On Button events, this will reset the image sprite to it disabled source.
    /// </summary>
    /// <param name="image"></param>
    public void ResetImageSprite(Image image)
    {
        image.sprite = resetSprite;
        SelectGameObject(image.gameObject);
    }

    /// <summary>
    /// Will select or not on click
    /// </summary>
    /// <param name="gameObject"></param>
    private void SelectGameObject(GameObject gameObject, bool isSelect = false)
    {
        // Acts only when this object is already selected: it stays selected if isSelect is true,
        // otherwise selection is cleared. Other selections are left alone.
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            EventSystem.current.SetSelectedGameObject(isSelect ? gameObject : null);
        }
    }

    /// <summary>
    /// On Button events, this will set the image sprite.
    /// </summary>
    /// <param name="image"></param>
    public void SetImageSprite(Image image)
    {
        image.sprite = setSprite;
    }
}
