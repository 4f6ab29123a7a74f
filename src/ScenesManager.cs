using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps registered level containers and answers which zone a world position falls in.
/// </summary>
public class ScenesManager : MonoBehaviour
{
    public static ScenesManager Instance { get; set; }
    
    [SerializeField]
    public List<Container> myContainers = new List<Container>();

    /// <summary>
    /// Static event, so subscribers do not need the manager instance.
    /// </summary>
    public static event OnInvokeChangedContainer InvokeChangedContainer;
    public delegate void OnInvokeChangedContainer(Container container);

    [System.Serializable]
    public class Container
    {
        public SceneContainer sceneContainer = null;
        public LevelManager.AllLevels allLevels;
        public List<ContainerProperties> containerProperties = new List<ContainerProperties>();
    }
    
    [System.Serializable]
    public class ContainerProperties
    {
        public Bounds bounds;
        public BoxCollider collider;
    }
    
    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    
    /// <summary>
    /// Invoke event when the player container changed
    /// </summary>
    /// <param name="container"></param>
    public void PlayerChangedContainer(Container container)
    {
        InvokeChangedContainer?.Invoke(container);
    }
    
    /// <summary>
    /// Remove container from managers
    /// </summary>
    /// <param name="sceneContainer"></param>
    public void RemoveLevelContainerToManager(SceneContainer sceneContainer)
    {
        // Removes only the first match.
        for (int i = 0; i < myContainers.Count; i++)
        {
            if (myContainers[i].sceneContainer == sceneContainer)
            {
                myContainers.RemoveAt(i);
                return;
            }
        }
    }
    
    /// <summary>
    /// Add level/container to mananger
    /// </summary>
    /// <param name="container"></param>
    public void AddLevelContainerToManager(Container container, out bool isAlreadyAdded)
    {
        isAlreadyAdded = false;
        
        // Checks by reference, not by level or scene container.
        for (int i = 0; i < myContainers.Count; i++)
        {
            if (myContainers[i] == container)
            {
                isAlreadyAdded = true;
            }
        }

        if (!isAlreadyAdded)
        {
            myContainers.Add(container);
        }
    }

    /// <summary>
    /// Take a position from an asset and check in what container it is
    /// </summary>
    /// <param name="assetPos"></param>
    public LevelManager.AllLevels ReturnCurrentLevelFromAssetPosition(Vector3 assetPos)
    {
        // Containers can overlap; the first registered match wins and None means no hit.
        for (int i = 0; i < myContainers.Count; i++)
        {
            for (int j = 0; j < myContainers[i].containerProperties.Count; j++)
            {
                if (myContainers[i].containerProperties[j].bounds.Contains(assetPos))
                {
                    return myContainers[i].allLevels;
                }
            }
        }

        return LevelManager.AllLevels.None;
    }
    
    /// <summary>
    /// Take a position from an asset and check in what container it is
    /// </summary>
    /// <param name="assetPos"></param>
    /// <returns>The container holding the position, or null</returns>
    public Container ReturnContainerFromAssetPosition(Vector3 assetPos)
    {
        for (int i = 0; i < myContainers.Count; i++)
        {
            for (int j = 0; j < myContainers[i].containerProperties.Count; j++)
            {
                if (myContainers[i].containerProperties[j].bounds.Contains(assetPos))
                {
                    return myContainers[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Take an asset position and check if the player is within the same
    /// container as the asset
    /// </summary>
    /// <param name="assetPos"></param>
    /// <returns>If the asset is within the same container as the player</returns>
    public bool ReturnIfSameContainerThanPlayer(Vector3 assetPos, Container container = null)
    {
        // If player instance is not initialized or we don't have a move controller
        if (PlayerMovement.Instance == null || PlayerMovement.Instance.playerTr == null)
        {
            return false;
        }
        
        for (int i = 0; i < myContainers.Count; i++)
        {
            if (container == null || container == myContainers[i])
            {
                int containerPropertiesAssetCounter = 0;
                int containerPropertiesPlayerCounter = 0;

                for (int j = 0; j < myContainers[i].containerProperties.Count; j++)
                {
                    if (myContainers[i].containerProperties[j].bounds.Contains(assetPos))
                    {
                        containerPropertiesAssetCounter++;
                    }

                    if (container == null && myContainers[i].containerProperties[j].bounds.Contains(
                            PlayerMovement.Instance.playerTr.position))
                    {
                        containerPropertiesPlayerCounter++;
                    }
                }

                if (container != null)
                {
                    for (int j = 0; j < container.containerProperties.Count; j++)
                    {
                        if (container.containerProperties[j].bounds.Contains(PlayerMovement.Instance.playerTr.position))
                        {
                            containerPropertiesPlayerCounter++;
                        }
                    }
                }
                
                if (containerPropertiesAssetCounter > 0 && containerPropertiesPlayerCounter > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public LevelManager.AllLevels ReturnPlayerCurrentLevel()
    {
        // Throws if the player or its transform is missing, unlike
        // ReturnIfSameContainerThanPlayer.
        Vector3 assetPos = PlayerMovement.Instance.playerTr.position;
        for (int i = 0; i < myContainers.Count; i++)
        {
            for (int j = 0; j < myContainers[i].containerProperties.Count; j++)
            {
                if (myContainers[i].containerProperties[j].bounds.Contains(assetPos))
                {
                    return myContainers[i].allLevels;
                }
            }
        }

        return LevelManager.AllLevels.None;
    }

    public bool IsPlayerInSameContainerAsTransform(Transform transformPosition)
    {
        // Compares levels, so two separate containers with the same level count as the same, and
        // both being outside every container also gives true.
        return ReturnCurrentLevelFromAssetPosition(transformPosition.position) ==
               ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position);
    }
    
    public IEnumerator ReturnWhenContainerIsNotEmpty()
    {
        // Wait to get all container information
        while (myContainers.Count < 1)
        {
            yield return null;
        }
        
        // Have a delay before getting the current level name
        yield return new WaitForEndOfFrame();
        yield return null;
    }
}
