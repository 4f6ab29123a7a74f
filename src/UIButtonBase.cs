/*
 * Caches the Button on this object and hooks ButtonClicked to its click while enabled, unhooking
 * it on disable. It then calls the After hooks that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonBase : MonoBehaviour
{
    #region CLASS PROPERTIES METHODS
    protected Button MyButton { get; set; }
    protected string MyName { get; set; }
    #endregion

    private void Start()
    {
        // MyName is set in Start, so it is still null during the first OnEnable.
        MyName = gameObject.name;
    }

    void OnEnable()
    {
        if (MyButton == null) 
            MyButton = GetComponent<Button>();

        if(MyButton)
            MyButton.onClick.AddListener(ButtonClicked);

        AfterOnEnable();
    }

    void OnDisable()
    {
        if(MyButton)
            MyButton.onClick.RemoveListener(ButtonClicked);

        AfterOnDisable();
    }

    public virtual void AfterOnEnable() { }
    public virtual void AfterOnDisable() { }
    public virtual void ButtonClicked() { }
    public virtual void CloseMenu() { }
}
