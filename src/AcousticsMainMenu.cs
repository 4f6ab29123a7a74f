/*
 * Each time it is enabled, waits until end of frame, then polls every frame until an
 * AcousticsManager instance exists, and gives that instance the main menu ACE asset.
 */
using Microsoft.Acoustics;
using System.Collections;
using UnityEngine;

public class AcousticsMainMenu : MonoBehaviour
{
    public TextAsset aceDataMainMenu;

    #region Functions
    private void OnEnable()
    {
        StartCoroutine(WaitAFrame());
    }
    private IEnumerator WaitAFrame()
    {
        yield return new WaitForEndOfFrame();
        while (AcousticsManager.Instance == null)
        {
            yield return null;
        }
        AcousticsManager.Instance.AceFile = aceDataMainMenu;

    }
    #endregion Functions
}
