/*
 * Forwards outline requests to the OutlineScript on the main camera, using the OutlineEnum value
 * as the layer index. After every scene load it waits until Camera.main exists and reads its
 * OutlineScript again, and ChangeCameraScript lets other code swap the script. Requests are
 * dropped while no script is known or when the object is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OutlineManager : MonoBehaviour
{
    public static OutlineManager instance;

    public enum OutlineEnum
    {
        TownOutline,
        PlayerOutline,
        InteractableOutline
    }

    [HideInInspector]
    public GameObject playerBodyToOutline; // Reference to the ai body prefab in which the renderers to outline are attached

    private OutlineScript outlineScript;

    private void OnEnable()
    {
        // Accepting instance == this lets the same object be disabled and enabled again without
        // destroying itself.
        if (instance == null || instance == this)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void ChangeCameraScript(OutlineScript newOutlineScript)
    {
        if (outlineScript != newOutlineScript)
        {
            outlineScript = newOutlineScript;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(SetOutlineScript());
    }

    private IEnumerator SetOutlineScript()
    {
        // Polls once per frame, because Camera.main stays null until a camera tagged MainCamera is
        // active.
        while (Camera.main == null)
        {
            yield return null;
        }

        outlineScript = Camera.main.GetComponent<OutlineScript>();
        if (outlineScript == null)
        {
            Debug.LogError("Can't find OutlineScript on current main camera.");
        }
        yield return null;
    }

    public void AddObjectOutline(GameObject obj, OutlineEnum layer)
    {
        if (obj != null && outlineScript != null)
        {
            outlineScript.AddObjectOutline(obj, (int)layer);
        }
    }

    public void RemoveObjectOutline(GameObject obj, OutlineEnum layer)
    {
        if (obj != null && outlineScript != null)
        {
            outlineScript.RemoveObjectOutline(obj, (int)layer);
        }
    }
}
