/*
 * On enable, walks this object's direct child transforms in list order and moves the cinematic
 * camera to the first one within maxDistance of the player. If that camera has a CameraCinematic
 * anywhere beneath it, inactive ones included, that component also gets the chosen transform. Only
 * the first match is used, and nothing moves if no child is close enough.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraCinematicInitPosition : MonoBehaviour
{
    [Tooltip("Max distance between the player and the point to move the camera")]
    [SerializeField] private float maxDistance = 3f;
    [Tooltip("Camera that is replaced when we enable the setup based on the player's position")]
    [SerializeField] private Camera cinematicCamera;

    private void OnEnable()
    {
        if (cinematicCamera == null)
        {
            Utils.DebugCustomDisplay(true,
                gameObject,
                Utils.DebugCode.Error, "No cinematicCamera found!");
        }

        List<Transform> allPos = Utils.ReturnAllDirectTransformChildren(transform);

        for (int i = 0; i < allPos.Count; i++)
        {
            // Inclusive test: a child exactly maxDistance away (3 by default) still counts.
            if (Vector3.Distance(allPos[i].position, PlayerMovement.Instance.playerTr.position) <= maxDistance)
            {
                cinematicCamera.transform.position = allPos[i].position;

                if (!cinematicCamera.GetComponentInChildren<CameraCinematic>(true)) break;

                cinematicCamera.GetComponentInChildren<CameraCinematic>(true).OverrideCameraPosition(allPos[i]);

                break;
            }
        }
    }
}
