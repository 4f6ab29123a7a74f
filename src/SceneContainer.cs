/*
 * Registers the child box colliders as one container in ScenesManager, tagged with currentLevel,
 * so that positions can be resolved to a level by their bounds. The container is removed again on
 * disable. If the manager doesn't exist yet, registration waits one frame at a time until it does.
 * SendEventToSceneManager waits until the player exists and has stopped moving, then reports this
 * container to the manager's subscribers.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class SceneContainer : MonoBehaviour
{
    public LevelManager.AllLevels currentLevel = LevelManager.AllLevels.None;
    [Tooltip("Collider we use to check the boundaries to see if the player / item is inside")]
    public BoxCollider boxCollider = null;

    private ScenesManager.Container container;

    void OnEnable()
    {
        if (ScenesManager.Instance != null)
        {
            AddContainerToManager();
        }
        else
        {
            StartCoroutine(WaitForManager());
        }
    }

    IEnumerator WaitForManager()
    {
        while (ScenesManager.Instance == null)
        {
            yield return null;
        }
        
        AddContainerToManager();
    }
    
    /// <summary>
    /// Send to the scene manager the container we are currently at
    /// </summary>
    public void SendEventToSceneManager()
    {
        // This cancels an earlier pending wait so that only the latest request reports. It also
        // stops a WaitForManager that is still running.
        StopAllCoroutines();
        StartCoroutine(WaitForPlayerEndMove());
    }

    IEnumerator WaitForPlayerEndMove()
    {
        // Wait for player instance
        while (PlayerMovement.Instance == null)
        {
            yield return null;
        }
        
        // Wait for player to be not moving
        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }

        // The container is null if registration found no child colliders or hasn't run yet.
        ScenesManager.Instance.PlayerChangedContainer(container);
    }

    private void AddContainerToManager()
    {
        // GetComponentsInChildren includes this object itself, so colliders whose GameObject
        // shares this object's name are filtered out. With none left, no container is registered.
        List<BoxCollider> myBoxColliders = GetComponentsInChildren<BoxCollider>().Where(x => x.name != name).ToList();
        
        if (myBoxColliders.Count > 0)
        {
            container = new ScenesManager.Container()
            {
                allLevels = currentLevel,
                sceneContainer = this,
                containerProperties = new List<ScenesManager.ContainerProperties>()
            };

            foreach (BoxCollider myCollider in myBoxColliders)
            {
                // Bounds is a struct, so it is copied here, and later moves or resizes of the
                // collider don't change the containment checks.
                container.containerProperties.Add(new ScenesManager.ContainerProperties() {collider = myCollider, bounds = myCollider.bounds});
            }

            // The manager's duplicate check compares references, and each enable builds a new
            // Container, so OnDisable must remove the previous one.
            ScenesManager.Instance.AddLevelContainerToManager(container, out bool isAlreadyInstantiate);
        }
    }

    private void OnDisable()
    {
        ScenesManager.Instance.RemoveLevelContainerToManager(this);
    }
}
