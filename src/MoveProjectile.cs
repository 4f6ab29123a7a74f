/*
 * Moves its object each frame at a constant speed per second until StopMovement is called, after
 * which it stays still.
 */
using UnityEngine;

public class MoveProjectile : MonoBehaviour 
{
	public float translationSpeedX;
	public float translationSpeedY;
	public float translationSpeedZ = 20f;
	public bool local = true;

	private bool isMoving = true;
	
	public void StopMovement()
	{
	  isMoving = false;
	}
		
	// Update is called once per frame
	void Update () 
	{
	  if (isMoving)
	  {
	    // In local mode the object's own rotation orients the speed vector; otherwise the X, Y and
	    // Z speeds follow world axes.
	    if (local)
	    {
	      transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime);
	    }
	    else
	    {
	      transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime, Space.World);
	    }
	  }
	}
}
