/*
 * Component whose Start method is empty, so adding it has no effect.
 */
using I2.Loc;
using UnityEngine;

public class LocalizationForce : MonoBehaviour
{
    void Start()
    {
    }
}
