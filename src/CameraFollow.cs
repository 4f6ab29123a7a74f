/*
 * Top-down follow camera: Awake tilts it to rotX and places it offsetPosZ along Z from the player
 * at its own height. LateUpdate repeats that placement after the player has moved, then turns the
 * camera toward the player with the direction's X component removed.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
  [SerializeField] private int offsetPosZ = -35;
  [SerializeField] private int rotX = 60;

  private Transform trans;

  private GameObject Player {get;set;}
  private Vector3 oldPos;

  void Awake ()
  {
    trans = transform;

    Player = GameObject.FindGameObjectWithTag(TagsList.ReturnPlayerTag());

    trans.eulerAngles = new Vector3(rotX, trans.eulerAngles.y, trans.eulerAngles.z);

    if (Player)
    {
      trans.position = new Vector3(Player.transform.position.x, trans.position.y, Player.transform.position.z +offsetPosZ);
    }
  }

  private void Update()
  {
    oldPos = trans.position;
  }

  void LateUpdate ()
  {
    if (!Player)
      return;

    // Camera height stays whatever it was; only X and Z follow the player.
    trans.position = new Vector3(Player.transform.position.x, trans.position.y, Player.transform.position.z +offsetPosZ);

    Vector3 targetDirection = Player.transform.position - trans.position;

    targetDirection.x = 0;

    // The maximum step in degrees equals Time.time, so the turn is gradual only early on and soon
    // snaps.
    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetDirection), Time.time * 1f);
  }
}
