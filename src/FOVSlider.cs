/*
 * Binds a UI slider to the main camera's field of view and mirrors the value in a label. Every
 * loaded scene except BaseLevel and MainMenu starts a coroutine. It waits for ScenesManager's
 * container and for PlayerMovement, then confirms the player's level is the loaded scene. It then
 * replaces the slider listener and caches Camera.main. RefreshFOVSlider copies the camera's value
 * back into the slider.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FOVSlider : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI valueFOV;
    [SerializeField] private Slider sliderFOV;
    private Camera Cam;

    private void OnEnable()
    {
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
        // Stops unless the loaded scene is the level at the player's position.
        if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position)
                .ToString() != scene.name) yield break;

        StartCoroutine(SceneIsLoaded());
    }

    private IEnumerator SceneIsLoaded()
    {
        // Clearing first leaves one listener after repeated loads.
        sliderFOV.onValueChanged.RemoveAllListeners();
        while (PlayerMovement.Instance == null) yield return null;

        sliderFOV.onValueChanged.AddListener(a => { ValueChangeUpdateFOV(); });
        Cam = Camera.main;
    }

    private void ValueChangeUpdateFOV()
    {
        // The slider value is used directly as degrees, so the slider's range is the allowed
        // field-of-view range.
        Cam.fieldOfView = sliderFOV.value;
        valueFOV.text = sliderFOV.value.ToString();
    }

    public void RefreshFOVSlider()
    {
        // Without notify, ValueChangeUpdateFOV does not fire; Cam must already be cached.
        sliderFOV.SetValueWithoutNotify(Cam.fieldOfView);
        valueFOV.text = sliderFOV.value.ToString();
    }
}
