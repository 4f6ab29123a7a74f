using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls whether the rest button appears for this campfire, based on whether the player is
/// facing it once movement ends.
/// </summary>
public class UIShowFireCampButton : MonoBehaviour
{
    //*****[ MONODEVELOP ]*****
    [Tooltip("If TRUE, the campfire checks if the player if facing the camp.")]
    [SerializeField]
    private bool mustFaceCampFire = false;

    [SerializeField]
    [Tooltip("When checking distance between player and campfire, we use this minimal distance as value of 0.0f is not always true.")]
    private float minDistanceCheck = 0.25f;

    [SerializeField]
    private FireCamp myFireCamp = null;

    private bool isButtonRestEnabled = false;
    private bool isPlayerFacingButton = false;

    [Tooltip("Raycast distance to check if the player is facing the campfire.")]
    [SerializeField]
    private Vector3 yOffsetRayCheck = new Vector3(0f, 1.5f, 0f);

    [SerializeField]
    private float maxRayDistanceForwardCheck = 3f;

    [SerializeField]
    private TagsList.TagsLists tagToCheckAgainstRay = TagsList.TagsLists.Environment;

    [SerializeField]
    [Header("Tutorials sequences to display based on the selection")]
    public List<TutorialManager.TutorialSection> tutorialToDisplay = new List<TutorialManager.TutorialSection>();

    [SerializeField]
    [Tooltip("Set the delay value if you want the tutorial toast to be displayed after a certain amount of time.")]
    private float delayDisplayTutorial = 0.0f;

    //*****[ UNITY METHODS ]*****
    private void OnDisable()
    {
        PlayerMovement.PlayerIsMoving -= PlayerIsMoving;
    }

    //*****[ METHODS ]*****
    private void PlayerIsMoving()
    {
        StartCoroutine(WaitForEndMove());
    }

    //    Feature Behaviour:  This is a light version that checks, once the player stops moving, if the button should be visible.
    //                        This method displays the campfire rest button if the player facing the campfire.
    public void ShowRestButton(bool isVisible)
    {
        isButtonRestEnabled = isVisible;

        if (isVisible)
        {
            if (mustFaceCampFire)
            {
                PlayerMovement.PlayerIsMoving -= PlayerIsMoving;
                // Removing before adding keeps the movement handler from being subscribed twice.
                PlayerMovement.PlayerIsMoving += PlayerIsMoving;
            }

            StartCoroutine(WaitForEndMove());
        }
        else
        {
            // Hiding the button clears the selected campfire and unsubscribes from movement.
            SetFireCampReference();
        }
    }

    public IEnumerator WaitForEndMove()
    {
        if (mustFaceCampFire && isButtonRestEnabled)
        {
            //-> Wait until movement is completed.
            while (PlayerMovement.Instance.IsMoving)
            {
                yield return null;
            }

            //-> Check if the tile in front of the player is the campfire position.
            isPlayerFacingButton = Utils.ArePositionsAlmostEqual(PlayerMovement.Instance.playerTr.position + (PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * PlayerMovement.Instance.gridSize), myFireCamp.transform.position, minDistanceCheck);

            //-> Send a raycast to determine if the player is rightfully facing the campfire.
            if (isPlayerFacingButton && Physics.Raycast(PlayerMovement.Instance.playerTr.position + yOffsetRayCheck, PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRayDistanceForwardCheck))
            {
                //-> We check throw collider.
                if (hit.collider.GetComponent<ThrowCollider>() != null)
                {
                    // A throw collider counts as facing only when it belongs to a campfire.
                    isPlayerFacingButton = hit.collider.GetComponent<ThrowCollider>().IsThrowColliderForCampFire;
                }
                else
                {
                    //-> Check for the tag element corresponding to the selected enum state. This is to check enemies, items, or environment combinations.
                    isPlayerFacingButton = !hit.collider.CompareTag(TagsList.ReturnSelectedTag(tagToCheckAgainstRay)); //<- OVERRIDE BOOLEAN TO FALSE IF AN ENVIRONMENT OBJECT IS IN THE WAY. 
                }
            }

            SetFireCampReference();
        }
        else
        {
            // When facing is not required, or the button is disabled, facing is treated as true.
            isPlayerFacingButton = true;
            SetFireCampReference();
        }
    }

    //    Button Gets Refreshed By Script:  Check distance with player and assign/enable fire camp object.
    private void SetFireCampReference()
    {
        //    WARNING: Never remove the rest panel if we are in nightmare mode.
        if (NightmareManager.Instance.IsPlayerInNightmareMode && !isButtonRestEnabled)
        {
            // In nightmare mode a hide request returns early, so the button and its selection stay
            // as they are.
            return;
        }

        //-> Assign the selected gameobject to the button press listener.
        UICraftingBuilding.Instance.SelectedFireCamp = isButtonRestEnabled && isPlayerFacingButton ? myFireCamp : null;

        // Shown only when enabled and facing; otherwise the selected campfire is null.
        UICanvasManager.instance.ShowFireCampRestButton(isButtonRestEnabled && isPlayerFacingButton);

        // The tutorial can also start when the button is disabled, because facing is forced true
        // in that case.
        if (isPlayerFacingButton)
        {
            //-> Check state of tutorial.
            StartCoroutine(ShowTutorial());
        }

        if (!isButtonRestEnabled)
        {
            PlayerMovement.PlayerIsMoving -= PlayerIsMoving;
        }
    }

    private IEnumerator ShowTutorial()
    {
        yield return new WaitForSeconds(delayDisplayTutorial);
        TutorialManager.Instance.TriggerTutorialEvent(tutorialToDisplay);
    }
}
