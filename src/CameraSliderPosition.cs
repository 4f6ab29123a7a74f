/*
 * Lets two UI sliders offset the main camera's local position along Y and Z from a remembered
 * default position, and shows the rounded values in text labels. Every loaded scene except
 * BaseLevel and MainMenu starts a coroutine. It waits until ScenesManager's container is not empty
 * and a PlayerMovement exists, then checks that the loaded scene is the level at the player's
 * position. Only then does it rewire the slider listeners and cache Camera.main. The default
 * position is captured on the first wiring and is replaced only by UpdateSliderPosition.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CameraSliderPosition : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI valueCameraZ;
    [SerializeField] private Slider sliderZPos;
    [SerializeField] private TextMeshProUGUI valueCameraY;
    [SerializeField] private Slider sliderYPos;
    private Camera Cam { get; set; }
    private Vector3? DefaultCameraPosition { get; set; }

    private void OnEnable()
    {
        // Unsubscribing first means repeated enables never leave the handler registered twice.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        //Special check for MainMenu and BaseLevel for now
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() ||
            scene.name == LevelManager.AllLevels.MainMenu.ToString())
        {
            return;
        }

        StartCoroutine(SceneIsLoaded(scene));
    }

    private IEnumerator SceneIsLoaded(Scene scene)
    {
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());
        while (PlayerMovement.Instance == null) yield return null;
        // The scene name is compared with the level found from the player's position, so a load of
        // any other scene stops here without rewiring.
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position)
                .ToString() != scene.name) yield break;

        StartCoroutine(SceneIsLoaded());
    }

    private IEnumerator SceneIsLoaded()
    {
        // Clearing the runtime listeners first keeps repeated scene loads from stacking duplicate
        // callbacks.
        sliderYPos.onValueChanged.RemoveAllListeners();
        sliderZPos.onValueChanged.RemoveAllListeners();
        while (PlayerMovement.Instance == null) yield return null;

        sliderYPos.onValueChanged.AddListener(a => { ValueChangeFOVCheck(); });
        sliderZPos.onValueChanged.AddListener(a => { ValueChangeFOVCheck(); });
        Cam = Camera.main;

        // The default is set once, so later scene loads keep measuring the offsets from the first
        // captured position.
        if (!DefaultCameraPosition.HasValue) DefaultCameraPosition = Cam!.transform.localPosition;
    }

    private void ValueChangeFOVCheck()
    {
        // Rounded to two decimals, so 0.4567 becomes 0.46 for both the offset and the label.
        var valueFromSliderZ = (float)System.Math.Round(sliderZPos.value, 2);
        var valueFromSliderY = (float)System.Math.Round(sliderYPos.value, 2);

        // If the labels already show both rounded values, the camera is left alone; a slider
        // moving from 0.461 to 0.462 still rounds to 0.46.
        if (float.Parse(valueCameraZ.text) == valueFromSliderZ &&
            float.Parse(valueCameraY.text) == valueFromSliderY) return;

        // The offsets are added to the default rather than the current position, so the sliders
        // are absolute: a Y slider at 1.5 with a default y of 3 gives y 4.5. X stays at the
        // default.
        Cam.transform.localPosition = new Vector3(DefaultCameraPosition!.Value.x,
            DefaultCameraPosition!.Value.y + valueFromSliderY,
            DefaultCameraPosition!.Value.z + valueFromSliderZ);

        valueCameraZ.text = valueFromSliderZ.ToString();
        valueCameraY.text = valueFromSliderY.ToString();
    }

    public void UpdateSliderPosition()
    {
        // Makes the current camera position the new baseline. SetValueWithoutNotify keeps
        // ValueChangeFOVCheck from moving the camera while the sliders reset. Cam must already be
        // cached by the wiring coroutine.
        DefaultCameraPosition = Cam.transform.localPosition;
        sliderZPos.SetValueWithoutNotify(0f);
        sliderYPos.SetValueWithoutNotify(0f);
        valueCameraZ.text = 0f.ToString();
        valueCameraY.text = 0f.ToString();
    }
}
