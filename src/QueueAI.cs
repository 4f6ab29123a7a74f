/*
 * Holds a hidden list of positions, which is emptied in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueueAI : MonoBehaviour
{
    [HideInInspector] public List<Vector3> creatureQueueList = new List<Vector3>();

    private void Awake()
    {
        creatureQueueList.Clear();
    }
}
