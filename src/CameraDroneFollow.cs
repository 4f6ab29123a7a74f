/*
 * Each physics step, eases the camera toward a point behind the drone along its forward axis and
 * pins the camera height to the value recorded on enable. It then aims the camera at the drone,
 * taken at the drone's starting height.
 */
using UnityEngine;

public class CameraDroneFollow : MonoBehaviour
{
    public Transform droneTrans;
    [SerializeField] private float speed = 5f;
    [SerializeField] protected Vector3 camOffset;
    
    private Transform trans;
    private Vector3 initialPos;
    private Vector3 initialDronePos;
    
    private void OnEnable()
    {
        trans = transform;
        // Height baseline is the drone's height plus camOffset.y, fixed until the next enable.
        initialPos = droneTrans.position + camOffset;
        initialDronePos = droneTrans.position;
    }
    
    private void FixedUpdate()
    {
        // Target sits camOffset.z units back along the drone's forward axis, e.g. z = 4 places it
        // 4 units behind.
        trans.position = Vector3.Lerp(trans.position, droneTrans.position - droneTrans.forward * camOffset.z,
            Time.deltaTime * speed);
        Vector3 newTransPos = new Vector3(trans.position.x, initialPos.y , trans.position.z);
        trans.position = newTransPos;
        
        Vector3 newDroneTransPos = new Vector3(droneTrans.position.x, initialDronePos.y, droneTrans.position.z);
        trans.LookAt(newDroneTransPos);
    }
}
