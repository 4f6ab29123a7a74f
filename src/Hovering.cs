using UnityEngine;

/// <summary>
/// Hove the item by a factor
/// </summary>
public class Hovering : MonoBehaviour
{
    public float amplitudePos = 0.5f;
    public float frequencyPos = 1f;

    Vector3 posOffset;
    Vector3 tempPos;

    // Update is called once per frame
    private void Update()
    {
        posOffset = transform.position;
        tempPos = posOffset;
        // Offset is added to the current position every frame, so the motion accumulates rather
        // than swinging about a fixed rest point; uses fixedTime, not time.
        tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequencyPos) * amplitudePos;
        transform.position = tempPos;
    }
}
