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

    private void Start()
    {
        posOffset = transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        tempPos = posOffset;
        // Offset is added to the rest position captured at start, so the motion swings about a
        // fixed rest point; uses fixedTime, not time.
        tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequencyPos) * amplitudePos;
        transform.position = tempPos;
    }
}
