/*
 * An empty MonoBehaviour with no fields or methods, so it adds no behaviour.
 */
using UnityEngine;
namespace MyBox
{
	public class ColliderGizmo : MonoBehaviour
	{
	}
}
