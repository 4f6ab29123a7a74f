/*
 * A component with empty Start and Update, so it does nothing at runtime.
 */
using UnityEngine;

public class NavigationBehaviour : MonoBehaviour
{



	void Start()
	{

	}

	void Update()
	{

	}
	
}
