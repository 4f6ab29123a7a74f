/*
 * Base for toggles that react to their own change. On enable it fetches the Toggle once and
 * registers ToggleHasChanged on its value change; on disable it removes that listener. Subclasses
 * override ToggleHasChanged for the reaction and AfterOnEnable for setup, which runs on every
 * enable even without a Toggle.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIToggleBase : MonoBehaviour
{
    protected Toggle MyToggle { get; set; }
    /// <summary>
    /// My name in a string format
    /// </summary>
    protected string MyName { get; set; }
    private UnityAction<bool> UnityAction { get; set; }
    private void Start()
    {
        // Set in Start, so MyName is null during the first OnEnable.
        MyName = gameObject.name;
    }
    private void OnEnable()
    {
        if (MyToggle == null)
        {
            MyToggle = GetComponent<Toggle>();
        }
        if (MyToggle)
        {
            UnityAction = new UnityAction<bool>(ToggleHasChanged);
            UnityAction -= new UnityAction<bool>(ToggleHasChanged);
            UnityAction += new UnityAction<bool>(ToggleHasChanged);
            MyToggle.onValueChanged.AddListener(new UnityAction<bool>(ToggleHasChanged));
        }
        AfterOnEnable();
    }
    private void OnDisable()
    {
        if (MyToggle)
        {
            MyToggle.onValueChanged.RemoveListener(new UnityAction<bool>(ToggleHasChanged));
            UnityAction -= new UnityAction<bool>(ToggleHasChanged);
        }
    }

    public virtual void AfterOnEnable()
    {

    }

    /// <summary>
    /// Function called when the toggle changed
    /// </summary>
    /// <param name="isOn"></param>
    public virtual void ToggleHasChanged(bool isOn)
    {

    }
}
