/*
 * Logs this object's world position, its rotation as a quaternion and as Euler angles, and its
 * local scale once at Start.
 */
using UnityEngine;

public class DebugCustom : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Transform Position: " + transform.position, gameObject);
        Debug.Log("Transform Rotation: " + transform.rotation + " Euler Angles: " + transform.eulerAngles, gameObject);
        Debug.Log("Transform Scale: " + transform.localScale, gameObject);
    }

}
