/*
 * Start and Update have empty bodies, so the component adds no behaviour.
 */
using UnityEngine;

public class ProjectileDropGround : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
