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
    /// Moves to the npc spot first, then turns to face the campfire from there.
    /// </summary>
    private void Start()
    {
        transform.position = npcPosition.position;
        transform.LookAt(fireCampTr);
    }
}
