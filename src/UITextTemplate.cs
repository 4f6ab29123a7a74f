/*
 * Holds the localization key for the current location label, read through a static instance that
 * the first enabled copy claims.
 */
using UnityEngine;

public class UITextTemplate : MonoBehaviour
{
    public static UITextTemplate instance;

    void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    [Header("Default Localization's Names")]
    public string currentLocationBindingStone = "CurrentLocation";
}
