using UnityEngine;

public class FireCampNPCPosition : MonoBehaviour
{
    [Tooltip("The Transform position where the npc will spawn")]
    public Transform npcPosition;

    [Tooltip("The index position that we will use to add the character when in Fire Camp Rest Mode")]
    public int npcIndexPosition;

    [Tooltip("The FireCamp transform parent to set the orientation of the characters")]
    [SerializeField]
    private Transform fireCampTr;

    /// <summary>
    /// Turns to face the campfire first, then moves to the npc spot. The facing direction is taken
    /// from where the object started.
    /// </summary>
    private void Start()
    {
        transform.LookAt(fireCampTr);
        transform.position = npcPosition.position;
    }
}
