/*
 * Defines an empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
public class CreatureJump : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
