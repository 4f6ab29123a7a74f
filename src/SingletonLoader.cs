/*
 * On enable, instantiates each manager prefab only when its static instance is still null, so an
 * existing manager is not duplicated.
 */
using UnityEngine;

public class SingletonLoader : MonoBehaviour
{
    [SerializeField] GameObject playerManager;
    [SerializeField] GameObject gameManager;

    private void OnEnable()
    {
        if (PlayerPositionManager.Instance == null)
        {
            Instantiate(playerManager);
        }
        if (GameManager.instance == null)
        {
            Instantiate(gameManager);
        }
    }
}
