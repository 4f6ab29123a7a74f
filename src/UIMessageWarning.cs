/*
 * Turns the assigned warning text object on or off for one notice.
 */
using UnityEngine;

public class UIMessageWarning : MonoBehaviour
{
    [SerializeField] private GameObject textWarning = null;
   
    public void EnableWarningText(bool shouldEnable)
    {
        textWarning.SetActive(shouldEnable);
    }
}
