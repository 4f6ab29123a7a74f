using UnityEngine;

public class IllusionaryWallTrigger : MonoBehaviour
{
    [SerializeField, Tooltip("If the player is activating the illusionary wall, or if it's a custom event triggering it.")]
   bool isPlayerActivatingIllusionaryWall = true;
    [SerializeField]
    IllusionaryWall illusionaryWall;

    /// <summary>
    /// The handler is removed on disable so a static event never calls into a disabled trigger.
    /// </summary>
    private void OnDisable()
    {
        PlayerUseWeapon.PlayerSwingsWeapon -= PlayerUseWeapon_PlayerSwingsWeapon;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            // Removing the handler before adding it keeps exactly one subscription when the
            // trigger is entered again.
            PlayerUseWeapon.PlayerSwingsWeapon -= PlayerUseWeapon_PlayerSwingsWeapon;
            PlayerUseWeapon.PlayerSwingsWeapon += PlayerUseWeapon_PlayerSwingsWeapon;

        }
    }



    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            PlayerUseWeapon.PlayerSwingsWeapon -= PlayerUseWeapon_PlayerSwingsWeapon;
        }
    }
    /// <summary>
    /// Listens to event when player uses weapon. 
    /// 
    /// If the player attacks forwardly, with the Illusionary Wall Trigger in front of them, they win
    /// </summary>
    void PlayerUseWeapon_PlayerSwingsWeapon()
    {
        // A swing counts only while the player faces along this trigger's forward axis. Triggers
        // driven by custom events ignore swings.
        if (Utils.NearSameAxis(transform.TransformDirection(Vector3.forward), PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward)) && isPlayerActivatingIllusionaryWall)
        {
            IsSuccess();
        }
    }

    /// <summary>
    /// calls the illusionary wall and updates the behaviour state to the next step
    /// </summary>
    void IsSuccess()
    {

        illusionaryWall.UpdateBehaviour();

    }
}
