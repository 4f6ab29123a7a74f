/*
 * Parents the ambiance manager under this object while enabled. On disable it detaches the manager
 * and moves it into any loaded scene named after BaseLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AmbianceManagerSetParent : MonoBehaviour
{
    [SerializeField] private GameObject ambianceManager;

    #region Functions
    private void OnEnable()
    {
        ambianceManager.transform.parent = transform;
    }
    private void OnDisable()
    {
        // MoveGameObjectToScene accepts only root objects, so the parent is cleared first.
        ambianceManager.transform.parent = null;
        MoveToBaseLevel();

    }
    private void MoveToBaseLevel()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == LevelManager.AllLevels.BaseLevel.ToString())
                SceneManager.MoveGameObjectToScene(ambianceManager, SceneManager.GetSceneAt(i));
        }
    }
    #endregion Functions
}
