/*
 * Debug switch for main-menu scenery. Each press of switchButton hides the starting environment
 * and shows one entry of listOfEnvironment, cycling through them in order. The listener is added
 * on enable and removed on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuDebug : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] List<GameObject> listOfEnvironment = new List<GameObject>();
    [SerializeField] GameObject startingEnvironmentSetup;
    [SerializeField] Button switchButton;

    /// <summary>
    /// Index shown by the next press. Example with 3 entries: presses show 0, 1, 2, then 0 again.
    /// </summary>
    int currentDebugEnviro;

    #endregion

    #region LIFE CYCLE

    void OnEnable()
    {
        switchButton.onClick.AddListener(() => { SwitchEnviro(); });
    }

    void OnDisable()
    {
        // Removes every runtime listener on the button, not only the one added in OnEnable.
        switchButton.onClick.RemoveAllListeners();
    }

    #endregion

    #region PRIVATE METHODS

    void SwitchEnviro()
    {
        for (int i = 0; i < listOfEnvironment.Count; i++)
        {
            if (startingEnvironmentSetup.activeSelf)
            {
                startingEnvironmentSetup.SetActive(false);
            }

            if (i == currentDebugEnviro)
            {
                listOfEnvironment[i].SetActive(true);
            }
            else
            {
                listOfEnvironment[i].SetActive(false);
            }
        }

        // With an empty list the loop never runs and the counter goes 1, then back to 0, so
        // nothing changes.
        currentDebugEnviro++;
        if (currentDebugEnviro >= listOfEnvironment.Count)
        {
            currentDebugEnviro = 0;
        }
    }

    #endregion

}
